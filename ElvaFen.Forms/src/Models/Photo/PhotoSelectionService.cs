/*
 * Holds one shared, app-wide photo selection: two observable photo collections and the chosen
 * layout category, all created empty or None when the single instance is first used. Check tests a
 * candidate photo on a pool thread, in this order: its side lengths, its aspect ratio when the
 * category is Seal, then the count held in TempSelectedPhotos. Views register callbacks through
 * AddListener, and NotifyAll passes one argument to each of them. ConfirmDeselectPhotos only shows
 * a yes/no alert and returns the answer.
 */
using System.Linq;
using System.Collections.ObjectModel;

using ElvaFen.Models.Common;
using ElvaFen.Models.PrintCapabilities;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Resources.Localize;
using System.Threading.Tasks;
using System;
using Xamarin.Forms;

namespace ElvaFen.Forms.Models.Photo
{
    public struct PhotoAlbum
    {
        public string Id { get; set; }
        public string DisplayTitle { get; set; }
        public IPhoto RecentlyThumbnail { get; set; }
    }

    public class PhotoSelectionService
    {
        /// <summary>
        /// NoError is 0, so a default CheckResult value reads as no error.
        /// </summary>
        public enum CheckResult {
            NoError = 0,
            MaxNumError,
            InvalidPhotoError,
        }

        private static object _instanceCreateLocker = new object();
        static PhotoSelectionService _instance;
        /// <summary>
        /// Upper bound on TempSelectedPhotos checked by Check; a photo already selected is still
        /// accepted at the limit.
        /// </summary>
        public const int MaxSelectableNum = 400;
        const int MaxAspect        = 3;
        const int MaxPhotoPixels   = 25000;
        const int MinPhotoPixels   = 64;
        MessagingManager<object, object> _messaging;

        public ObservableCollection<IPhoto> SelectedPhotos { get; set; }
        public ObservableCollection<IPhoto> TempSelectedPhotos { get; set; }

        /// <summary>
        /// 選択中のレイアウトカテゴリ。
        /// </summary>
        /// <value>The selected layout category.</value>
        public LayoutCategory SelectedLayoutCategory { get; set; }

        public static PhotoSelectionService Instance
        {
            get {
                // Creation happens inside the lock, so concurrent first calls still build only one
                // instance.
                lock (_instanceCreateLocker) {
                    if (_instance == null) {
                        _instance = new PhotoSelectionService();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// The category starts as None, so Check skips the aspect test until a caller sets it.
        /// </summary>
        private PhotoSelectionService()
        {
            this.SelectedPhotos = new ObservableCollection<IPhoto>();
            this.TempSelectedPhotos = new ObservableCollection<IPhoto>();
            this.SelectedLayoutCategory = LayoutCategory.None;

            _messaging = new MessagingManager<object, object>();
        }

        //
        // Messaging
        //
        public void AddListener(object view, Action<object> action)
        {
            _messaging.AddListener(view, action);
        }

        public void RemoveListener(object view)
        {
            _messaging.RemoveListener(view);
        }

        public void NotifyAll(object arg)
        {
            // The filter accepts every registered view, so every listener receives arg.
            _messaging.Notify(arg, (view) => {
                return true;
            });
        }

        /// <summary>
        /// Reports true when either dimension is zero or negative, or when reading the dimensions
        /// throws.
        /// </summary>
        public async Task<bool> IsEmptySize(IPhoto photo)
        {
            return await Task.Run(() => 
                {
                    try
                    {
                        if (photo.Width <= 0 || photo.Height <= 0) {
                            return true;
                        }
                        return false;
                    }
                    catch {
                        return true;
                    }
                });
        }

        /// <summary>
        /// Runs on a pool thread, so it reads SelectedLayoutCategory and TempSelectedPhotos off the
        /// caller's thread. Because the size tests come first, a bad photo reports
        /// InvalidPhotoError even when the limit is reached.
        /// </summary>
        public async Task<CheckResult> Check(IPhoto photo)
        {
            // I/Oなので、非同期
            return await Task.Run(() =>
                {
                    try
                    {
                        // The longer side must be at most MaxPhotoPixels and the shorter side at
                        // least MinPhotoPixels; e.g. 30000x500 and 1000x50 both fail.
                        if (photo.Width > photo.Height) 
                        {
                            if (photo.Height < MinPhotoPixels || photo.Width > MaxPhotoPixels) {
                                return CheckResult.InvalidPhotoError;
                            }
                        }
                        else
                        {
                            if (photo.Width < MinPhotoPixels || photo.Height > MaxPhotoPixels) {
                                return CheckResult.InvalidPhotoError;
                            }
                        }

                        // アスペクトチェック
                        if (this.SelectedLayoutCategory == LayoutCategory.Seal)
                        {
                            // Uses integer multiplication with MaxAspect 3. For example, 3000x1000
                            // and 1000x3000 pass, while 3001x1000 fails.
                            if (photo.Width > photo.Height*MaxAspect || photo.Width*MaxAspect < photo.Height) {
                                return CheckResult.InvalidPhotoError;
                            }
                        }

                        // 枚数チェック
                        if (this.TempSelectedPhotos.Count >= MaxSelectableNum)
                        {
                            // Matching is by Id, so a different object with the same Id counts as
                            // already selected.
                            if (this.TempSelectedPhotos.Any(i => i.Id == photo.Id)) { }
                            else
                            {
                                return CheckResult.MaxNumError;
                            }
                        }

                        return CheckResult.NoError;
                    }
                    catch {
                        // Any exception while reading the photo counts as invalid, never as a
                        // count error.
                        return CheckResult.InvalidPhotoError;
                    }
                })
            .ConfigureAwait(false);
        }

        /// <summary>
        /// Asks the user before clearing the selection; true means they agreed. Nothing is
        /// deselected here.
        /// </summary>
        public async Task<bool> ConfirmDeselectPhotos()
        {
            // This initial value is always replaced, because the alert's answer sets the result
            // either way.
            bool result = true;

            if (await NavigationService.Instance.DisplayAlertAsync(
                    LocalizeStrings.ms_Confirm_Deselect_All_Photos,
                    LocalizeStrings.gl_Yes,
                    LocalizeStrings.gl_No)) {
                result = true;
            }
            else {
                result = false;
            }

            return result;
        }
    }
}
