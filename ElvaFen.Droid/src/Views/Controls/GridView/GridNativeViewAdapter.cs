/*
 * Feeds a RecyclerView from a Forms GridView's ItemsSource, turning each item into a
 * GridNativeCellLayout cell whose thumbnail is loaded asynchronously with FFImageLoading.
 * OnCreateViewHolder builds a cell and a GridHolder that routes taps and long presses back to
 * ItemSelected and ItemLongPressed, which look the item up by position and raise the element's
 * events. OnBindViewHolder clears the recycled image, copies the element's Aspect and branches on
 * the item type. Photos load a micro thumbnail and are checked when they are in the temporary
 * selection, while history images load the full image, downsampled, and are never checked. A
 * failed load is logged and sets the item's Width and Height to -1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;

using FFImageLoading;
using FFImageLoading.Work;

using ElvaFen.Droid.Models.Photo;
using ElvaFen.Forms.Common;
using ElvaFen.Forms.Views.Controls.GridView;
using ElvaFen.Models.Log;

using IPhoto = ElvaFen.Forms.Models.Photo.IPhoto;

namespace ElvaFen.Droid.Views.Controls.GridView
{
    public class GridNativeViewAdapter : RecyclerView.Adapter
    {
        #region class OnClickListener

        /// <summary>
        /// Adapts a managed delegate to Android's click listener interface; deriving from
        /// Java.Lang.Object lets the instance be handed to the Java side.
        /// </summary>
        class OnClickListener : Java.Lang.Object, View.IOnClickListener
        {
            readonly Action<View> _clickDelegate;

            public OnClickListener(Action<View> clickDelegate)
            {
                _clickDelegate = clickDelegate;
            }

            public void OnClick(View view)
            {
                _clickDelegate?.Invoke(view);
            }
        }

        #endregion // class OnClickListener

        #region class OnLongClickListener

        class OnLongClickListener : Java.Lang.Object, View.IOnLongClickListener
        {
            readonly Action<View> _longClickDelegate;

            public OnLongClickListener(Action<View> longClickDelegate)
            {
                _longClickDelegate = longClickDelegate;
            }

            /// <summary>
            /// Returning true marks the long press as consumed, so Android does not also deliver a
            /// normal click when the finger lifts.
            /// </summary>
            public bool OnLongClick(View view)
            {
                _longClickDelegate?.Invoke(view);
                return true;
            }
        }

        #endregion // class OnLongClickListener

        #region class GridHolder

        /// <summary>
        /// Holds one cell and forwards its taps and long presses to the adapter together with the
        /// holder's current position.
        /// </summary>
        class GridHolder : RecyclerView.ViewHolder
        {
            Action<View, int> _clickDelegate;
            Action<View, int> _longClickDelegate;

            public GridHolder(View itemView, Action<View, int> clickDelegate, Action<View, int> longClickDelegate) : base(itemView)
            {
                _clickDelegate = clickDelegate;
                _longClickDelegate = longClickDelegate;

                itemView?.SetOnClickListener(new OnClickListener(OnClick));
                itemView?.SetOnLongClickListener(new OnLongClickListener(OnLongClick));
            }

            void OnClick(View view)
            {
                // AdapterPosition is read at tap time, not captured at bind time, so it follows
                // inserts and removals; it can be -1 for a cell being removed, which GetItem
                // rejects.
                _clickDelegate?.Invoke(view, AdapterPosition);
            }

            void OnLongClick(View view)
            {
                _longClickDelegate?.Invoke(view, AdapterPosition);
            }
        }

        #endregion // class GridHolder

        #region Properties

        public override int ItemCount
        {
            // Only sources that implement ICollection are counted; any other enumerable, or a null
            // element or source, gives 0 and the grid shows nothing.
            get => (_element?.ItemsSource as System.Collections.ICollection)?.Count ?? 0;
        }

        #endregion // Properties

        #region Member Variants

        Context _appContext;

        Forms.Views.Controls.GridView.GridView _element;

        bool _disposed;

        #endregion // Member Variants

        #region Constructor

        public GridNativeViewAdapter(Context appContext, Forms.Views.Controls.GridView.GridView element)
        {
            _appContext = appContext;
            _element = element;
        }

        #endregion // Constructor

        #region Override Methods

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return ExceptionUtils.Catch<RecyclerView.ViewHolder>(() =>
            {
                var layout = new GridNativeCellLayout(_appContext);
                var holder = new GridHolder(layout, ItemSelected, ItemLongPressed);
                return holder;
            });
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ExceptionUtils.Catch(() =>
            {
                // Positions outside the source return null and the cell is left unchanged.
                var item = GetItem(position);
                if (item == null)
                {
                    return;
                }

                if (holder is GridHolder gridHolder)
                {
                    if (gridHolder.ItemView is GridNativeCellLayout layout)
                    {
                        if (layout.ImageView != null)
                        {
                            // Clearing the drawable first keeps a recycled cell from showing the
                            // previous item's thumbnail while the new one loads.
                            layout.ImageView.SetImageDrawable(null);
                            layout.Aspect = _element.Aspect;

                            var result = false;
                            if (item is Photo photo)
                            {
                                result = UpdateViewFromPhoto(layout.ImageView, photo);
                            }
                            else if (item is Forms.Models.PrintHistory.HistoryImage history)
                            {
                                result = UpdateViewFromHistory(layout.ImageView, history);
                            }
                            // Only photos can come back true; history images and items of any
                            // other type leave the cell unchecked.
                            layout.Checked = result;
                        }
                    }
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;           

            base.Dispose(disposing);
        }

        #endregion // Override Methods

        #region Methods

        void ItemSelected(View view, int position)
        {
            var data = GetItem(position);
            if (data != null)
            {
                _element?.InvokeItemSelectedEvent(this, data, position);
            }
        }

        void ItemLongPressed(View view, int position)
        {
            var data = GetItem(position);
            if (data != null)
            {
                _element?.InvokeItemLongPressedEvent(this, data, position);
            }
        }

        /// <summary>
        /// Enumerates the source through Cast and ElementAt, so a lookup walks from the start up to
        /// the position; with 5 items, position 5 or -1 returns null before any enumeration.
        /// </summary>
        ElvaFen.Models.Common.IBaseImage GetItem(int position)
        {
            if (position < 0 || ItemCount <= position)
            {
                return null;
            }

            return _element?.ItemsSource?.Cast<ElvaFen.Models.Common.IBaseImage>().ElementAt(position);
        }

        bool UpdateViewFromPhoto(FFImageLoading.Views.ImageViewAsync imageView, Photo photo)
        {
            return ExceptionUtils.Catch<bool>(() =>
            {
                // The prefix differs from the one used in UpdateViewFromHistory.
                var key = Forms.Common.FFImageUtils.MakeImageCacheKey("PhotoThumbnail", photo);
                // The load is queued and not awaited. It retries up to 3 times 300 ms apart, shows
                // the bundled error image after the last failure, and the Error callback logs and
                // marks the photo.
                ImageService.Instance.LoadStream(token =>
                {
                    // The thumbnail is read on a thread-pool task, and FFImageLoading's token is
                    // passed on so that a cancelled load can stop the read; an exception here is
                    // logged and the stream stays null.
                    var task = Task.Run(() => 
                    {
                        Stream stream = null;
                        try
                        {
                            stream = photo.LoadThumbnail(Android.Provider.ThumbnailKind.MicroKind, true, token);
                        }
                        catch (Exception e)
                        {
                            DebugLog.Error(this, e);

                            // A Width and Height of -1 mark the photo as failed to load; the Error
                            // callback and the outer handler do the same marking.
                            photo.Width = -1;
                            photo.Height = -1;
                        }
                        return stream;
                    });

                    task.ConfigureAwait(false);
                    return task;
                })
                    .Retry(3, 300)
                    .ErrorPlaceholder("ic_common_tmb_loaderror.png", ImageSource.CompiledResource)
                    .Error(e =>
                    {
                        DebugLog.Error(this, e);

                        photo.Width = -1;
                        photo.Height = -1;
                    })
                    .CacheKey(key)
                    .Into(imageView);

                // Runs right after the load is queued, not after it finishes; the cell is checked
                // when an Id in TempSelectedPhotos matches this photo's Id.
                return Forms.Models.Photo.PhotoSelectionService.Instance.TempSelectedPhotos.Any(i => i.Id == photo.Id);
            },
            (ex, e) =>
            {
                // Given to ExceptionUtils.Catch alongside the body; it logs and marks the photo as
                // failed, like the other error paths.
                DebugLog.Error(this, e);

                photo.Width = -1;
                photo.Height = -1;
            });
        }

        /// <summary>
        /// Follows UpdateViewFromPhoto but loads the full image through LoadImage with no
        /// cancellation token, then downsamples it to 200 pixels wide; a height of 0 lets
        /// FFImageLoading keep the aspect ratio, and false forbids upscaling.
        /// </summary>
        bool UpdateViewFromHistory(FFImageLoading.Views.ImageViewAsync imageView, Forms.Models.PrintHistory.HistoryImage history)
        {
            return ExceptionUtils.Catch<bool>(() =>
            {
                var key = Forms.Common.FFImageUtils.MakeImageCacheKey("HistoryThumbnail", history);
                ImageService.Instance.LoadStream(token =>
                {
                    var task = Task.Run(() =>
                    {
                        Stream stream = null;
                        try
                        {
                            stream = history.LoadImage();
                        }
                        catch (Exception e)
                        {
                            DebugLog.Error(this, e);

                            history.Width = -1;
                            history.Height = -1;
                        }
                        return stream;
                    });

                    task.ConfigureAwait(false);
                    return task;
                })
                    .Retry(3, 300)
                    .ErrorPlaceholder("ic_common_tmb_loaderror.png", ImageSource.CompiledResource)
                    .Error(e =>
                    {
                        DebugLog.Error(this, e);

                        history.Width = -1;
                        history.Height = -1;
                    })
                    .CacheKey(key)
                    .DownSample(200, 0, false)
                    .Into(imageView);

                // History cells have no selection state, so they are never shown checked.
                return false;
            },
            (ex, e) =>
            {
                DebugLog.Error(this, e);

                history.Width = -1;
                history.Height = -1;
            });
        }

        #endregion // Methods
    }
}
