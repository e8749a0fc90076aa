/*
 * Android renderer that backs the Forms GridView with a GridNativeView fed by
 * GridNativeViewAdapter. OnElementChanged builds the native view and adapter once and applies
 * colour, spacing and padding. It then subscribes to the photo-selection or print-history service,
 * depending on the ItemsSource type, and can scroll to the last item. Property changes refresh the
 * adapter or recompute spacing and span count, and size changes recompute the span count. Dispose
 * unsubscribes from the service recorded at creation and disposes the adapter.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Support.V7.Widget;

using ElvaFen.Droid.Views.Controls.GridView;
using ElvaFen.Forms.Common;
using ElvaFen.Forms.Models.Photo;
using ElvaFen.Forms.Models.PrintHistory;
using ElvaFen.Forms.Views.Controls.GridView;
using ElvaFen.Models.Log;

using Xamarin.Forms.Platform.Android;

using Xamarin.Forms;

[assembly: ExportRenderer(typeof(ElvaFen.Forms.Views.Controls.GridView.GridView), typeof(ElvaFen.Droid.Views.Controls.GridView.GridViewRenderer))]

namespace ElvaFen.Droid.Views.Controls.GridView
{
    public class GridViewRenderer : ViewRenderer<Forms.Views.Controls.GridView.GridView, GridNativeView>
    {
        #region Member Variants

        /// <summary>
        /// Created with the native view and released in Dispose; callbacks use ?. on it because
        /// they can run after that.
        /// </summary>
        GridNativeViewAdapter _adapter;
        bool _disposed;
        /// <summary>
        /// The exact runtime type of ItemsSource at creation, kept so that Dispose unsubscribes
        /// from the same service.
        /// </summary>
        System.Type _listenerType;

        #endregion // Member Variants

        #region Constructor

        public GridViewRenderer(Android.Content.Context context) : base(context)
        {
        }

        #endregion // Constructor

        #region Methods for/from SuperClass/Interfaces

        protected override void OnElementChanged(ElementChangedEventArgs<Forms.Views.Controls.GridView.GridView> e)
        {
            base.OnElementChanged(e);
            ExceptionUtils.Catch(() =>
            {
                // native controlを作成する
                if (Control == null && Element != null)
                {
                    // The application context, not the renderer's own context, is given to both
                    // the adapter and the view.
                    var context = Context.ApplicationContext;

                    _adapter = new GridNativeViewAdapter(context, Element);

                    var nativeView = new GridNativeView(context);
                    nativeView.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
                    // Spacing is passed for both gaps, and the int casts truncate fractional
                    // values, so 7.9 becomes 7.
                    nativeView.SetRendererSpace((int)Element.Spacing, (int)Element.Spacing, (int)Element.Padding);
                    nativeView.SetAdapter(_adapter);

                    // AddListener
                    var type = _listenerType = Element.ItemsSource?.GetType();
                    if (type == typeof(System.Collections.ObjectModel.ObservableCollection<IPhoto>))
                    {
                        PhotoSelectionService.Instance.AddListener(this,
                            arg =>
                            {
                                // The refresh is posted to the main thread, where RecyclerView
                                // changes must happen, whatever thread the service calls back on.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    _adapter?.NotifyDataSetChanged();
                                });
                            });
                    }
                    else if (type == typeof(List<HistoryImage>))
                    {
                        PrintHistoryService.Instance.AddListener(this,
                            arg =>
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    _adapter?.NotifyDataSetChanged();
                                });
                            });
                    }

                    // Control is still null at this point, because SetNativeControl comes after,
                    // so the new view itself is scrolled.
                    if (Element.IsScrollToBottom)
                    {
                        // With 12 items the view scrolls to position 11; an empty source skips the
                        // scroll, since position -1 is not valid.
                        var count = _adapter.ItemCount;
                        if (count > 0)
                        {
                            nativeView.ScrollToPosition(count - 1);
                        }
                    }

                    // what substitute to onNativeControlUpdated
                    SetNativeControl(nativeView);
                }
            });
        }

        /// <summary>
        /// Listener removal repeats the type check done at registration, on the type seen then, so
        /// that the service that was subscribed gets unsubscribed even if ItemsSource has changed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // The services and the adapter are released only on an explicit dispose, not from a
            // finalizer.
            if (disposing)
            {
                // RemoveListener
                var type = _listenerType;
                if (type == typeof(System.Collections.ObjectModel.ObservableCollection<IPhoto>))
                {
                    PhotoSelectionService.Instance.RemoveListener(this);
                }
                else if (type == typeof(List<HistoryImage>))
                {
                    PrintHistoryService.Instance.RemoveListener(this);
                }

                if (_adapter != null)
                {
                    _adapter.Dispose();
                    _adapter = null;
                }
            }

            // Set even when disposing is false, so a later call returns at once.
            _disposed = true;
            base.Dispose(disposing);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            ExceptionUtils.Catch(() =>
            {
                if (e.PropertyName == Forms.Views.Controls.GridView.GridView.ItemsSourceProperty.PropertyName)
                {
                    // Posted to the main thread; by the time it runs the renderer may already be
                    // disposed, hence the null checks on the adapter, element and control.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _adapter?.NotifyDataSetChanged();
                        if (Element?.IsScrollToBottom == true)
                        {
                            var count = _adapter?.ItemCount ?? 0;
                            if (count > 0)
                            {
                                Control?.ScrollToPosition(count - 1);
                            }
                        }
                    });
                }
                else if (e.PropertyName == Forms.Views.Controls.GridView.GridView.MinimumItemSizeProperty.PropertyName)
                {
                    // Span count depends on element width, minimum item size and spacing, so it is
                    // recomputed whenever any of them changes; Invalidate requests a redraw.
                    Control?.SetRendererSpanCount(Context, Element.Width, Element.MinimumItemSize, (int)Element.Spacing);
                    Invalidate();
                }
                else if (e.PropertyName == Forms.Views.Controls.GridView.GridView.SpacingProperty.PropertyName ||
                    e.PropertyName == Forms.Views.Controls.GridView.GridView.PaddingProperty.PropertyName)
                {
                    // Spacing and padding change both the gaps and how many columns fit, so both
                    // are reapplied.
                    Control?.SetRendererSpace((int)Element.Spacing, (int)Element.Spacing, (int)Element.Padding);
                    Control?.SetRendererSpanCount(Context, Element.Width, Element.MinimumItemSize, (int)Element.Spacing);
                    Invalidate();
                }
            });
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            ExceptionUtils.Catch(() =>
            {
                if (Control == null || Element == null)
                {
                    return;
                }

                // Uses Element.Width in Forms units, not the pixel width w, and runs before
                // base.OnSizeChanged.
                DebugLog.Info(this, $"Element Width:{Element.Width}, MinimumItemSize:{Element.MinimumItemSize}, Spacing:{Element.Spacing}");
                Control?.SetRendererSpanCount(Context, Element.Width, Element.MinimumItemSize, (int)Element.Spacing);
                Invalidate();
            });

            base.OnSizeChanged(w, h, oldw, oldh);
        }

        #endregion // Methods for/from SuperClass/Interfaces
    }
}
