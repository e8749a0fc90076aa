/*
 * Lets the user pick local photos from one album or from all sources into a working selection,
 * then confirm or abandon it. Photos are queried through the platform photo provider on a
 * cancellable task, started on appearing and resume and cancelled on sleep and disappearing. Taps
 * toggle a photo by Id in PhotoSelectionService's TempSelectedPhotos after the service checks it,
 * which may download the photo and drive the busy indicator; a long press opens a preview whose
 * check mark goes through the same check and toggle. Confirming copies the working set into
 * SelectedPhotos before navigating back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ElvaFen.Forms.Models.Photo;
using ElvaFen.Models.Common;
using Xamarin.Forms;
using ElvaFen.Forms.Common.Binding;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Forms.ViewModels.Pages.Base;
using System.Windows.Input;
using ElvaFen.Forms.Common;
using ElvaFen.Forms.Models.NavigationItem;

namespace ElvaFen.Forms.ViewModels.Pages
{
    /// <summary>
    /// Placeholder image with only a settable Id: no path, a fixed 120 by 160 size, undefined
    /// orientation, and Exists reports true without looking at anything.
    /// </summary>
    public class TmpPhoto : IBaseImage
    {
        public string Id { get; set; }
        public string Path => null;
        public int Width => 120;
        public int Height => 160;
        public ExifOrientation Orientation => ExifOrientation.Undefined;
        public bool Exists() { return true; }
    }
    //コンテンツ（フォト）読み込み画面
    public class PhotoSelectViewModel : BaseViewModel
    {
        public const string PhotosPropertyName = "Photos";
        public const string IsDisplayNoPhotoLabelPropertyName = "IsDisplayNoPhotoLabel";
        public const string SelectedPhotosCountPropertyName = "SelectedPhotosCount";
        public const string SelectedPhotosCountTextPropertyName = "SelectedPhotosCountText";
        /// <summary>
        /// Starts as an empty collection so the grid binds to an empty list until the first query
        /// returns.
        /// </summary>
        IEnumerable<IPhoto> _photos = new ObservableCollection<IPhoto>();
        //Set which Source ALBUM or ALL.
        string _targetSource;

        bool _isDisplayNoPhotoLabel;
        ILocalPhotoProvider _photoProvider;
        /// <summary>
        /// Shared by OnAppearing and OnResume to run the query and by OnSleep and OnDisappearing to
        /// cancel it.
        /// </summary>
        AsyncTaskUtils<IEnumerable<IPhoto>> _taskUtils;
        int _selectedPhotosCount;
        string _selectedPhotosCountText;
        GridPreviewInfo _previewInfo;
        bool _previewSourceSelected;
        bool _isIndicatorVisible;
        ICommand _singleTappedItemCommand;
        ICommand _longPressedItemCommand;
        ICommand _confirmSelectionCommand;
        ICommand _previewCancelCommand;
        ICommand _previewCheckMarkCommand;

        public IEnumerable<IPhoto> Photos { get => _photos; set => SetProperty(ref _photos, value, PhotosPropertyName); }
        public bool IsDisplayNoPhotoLabel { get => _isDisplayNoPhotoLabel; set => SetProperty(ref _isDisplayNoPhotoLabel, value, IsDisplayNoPhotoLabelPropertyName); }
        public int SelectedPhotosCount
        {
            get => _selectedPhotosCount;
            set
            {
                SetProperty(ref _selectedPhotosCount, value, SelectedPhotosCountPropertyName);
                // Each set rebuilds the count text too; for example 3 selected with a limit of 10
                // fills the localized pattern with 3 and 10.
                SelectedPhotosCountText = string.Format(LocalizeStrings.gl_SelectPhoto_Count, _selectedPhotosCount, PhotoSelectionService.MaxSelectableNum);
            }
        }
        public string SelectedPhotosCountText { get => _selectedPhotosCountText; set => SetProperty(ref _selectedPhotosCountText, value, SelectedPhotosCountTextPropertyName); }
        public GridPreviewInfo PreviewInfo { get => _previewInfo; set => SetProperty(ref _previewInfo, value); }
        public bool PreviewSourceSelected { get => _previewSourceSelected; set => SetProperty(ref _previewSourceSelected, value); }
        public bool IsIndicatorVisible { get => _isIndicatorVisible; set => SetProperty(ref _isIndicatorVisible, value); }

        /// <summary>
        /// The commands below are created on first read and then reused, so the view keeps binding
        /// to one instance.
        /// </summary>
        public ICommand SingleTappedItemCommand
        {
            get
            {
                if (_singleTappedItemCommand == null)
                {
                    // The int argument is the tapped item's position in Photos.
                    _singleTappedItemCommand = new AsyncDelegateCommand<int>(OnSingleTappedItem);
                }
                return _singleTappedItemCommand;
            }
        }
        public ICommand LongPressedItemCommand
        {
            get
            {
                if (_longPressedItemCommand == null)
                {
                    _longPressedItemCommand = new AsyncDelegateCommand<int>(OnLongPressedItem);
                }
                return _longPressedItemCommand;
            }
        }
        public ICommand ConfirmSelectionCommand
        {
            get
            {
                if (_confirmSelectionCommand == null)
                {
                    _confirmSelectionCommand = new DelegateCommand(OnConfirmSelection);
                }
                return _confirmSelectionCommand;
            }
        }
        public ICommand PreviewViewTappedCommand { get; }
        public ICommand PreviewCancelCommand
        {
            get
            {
                if (_previewCancelCommand == null)
                {
                    _previewCancelCommand = new DelegateCommand(OnPreviewCancelTapped);
                }
                return _previewCancelCommand;
            }
        }
        public ICommand PreviewCheckMarkCommand
        {
            get
            {
                if (_previewCheckMarkCommand == null)
                {
                    _previewCheckMarkCommand = new DelegateCommand<IBaseImage>(OnPreviewCheckMarkTapped);
                }
                return _previewCheckMarkCommand;
            }
        }
        /// <summary>
        /// Nothing in this class sets it; when true, OnBackButtonPressed returns before touching
        /// PreviewInfo.
        /// </summary>
        public bool IsPreviewCreating { get; set; }
        public PhotoSelectViewModel()
        {
            Title = string.Format(LocalizeStrings.gl_SelectPhoto_Title, LocalizeStrings.gl_Preview_Select_Photos);
            // Only Android gets a cancel button on the left, and only Android reseeds the working
            // selection from the confirmed one below; elsewhere TempSelectedPhotos is used as the
            // service already holds it.
            if (Device.RuntimePlatform == Device.Android)
            {
                LeftBarButtonItem = new BarButtonItem()
                {
                    TitleText = LocalizeStrings.gl_Cancel,
                    Click = OnCancelSelection
                };
            }
            RightBarButtonItem = new BarButtonItem()
            {
                TitleText = LocalizeStrings.gl_SelectPhoto_DeselectAll,
                Click = OnAllDeselectItem
            };
            _photoProvider = DependencyService.Get<ILocalPhotoProvider>();
            _taskUtils = new AsyncTaskUtils<IEnumerable<IPhoto>>();

            if (Device.RuntimePlatform == Device.Android)
            {
                // A new collection is built so edits on this page leave SelectedPhotos untouched
                // until confirmation.
                PhotoSelectionService.Instance.TempSelectedPhotos = new ObservableCollection<IPhoto>(PhotoSelectionService.Instance.SelectedPhotos);
            }
            // The counter starts from what the working selection already holds, so earlier picks
            // show in the label at once.
            SelectedPhotosCount = PhotoSelectionService.Instance.TempSelectedPhotos.Count;
        }

        public override void Initialize(object param)
        {
            base.Initialize(param);

            // A null parameter keeps _targetSource null and the generic title; any other value
            // must be a PhotoAlbum, since the cast throws otherwise.
            if (param != null)
            {
                //Receive the photo album ID.
                var album = (PhotoAlbum)param;
                _targetSource = album.Id;
                Title = string.Format(LocalizeStrings.gl_SelectPhoto_Title, album.DisplayTitle);
            }
        }
        /// <summary>
        /// Being async void, the page does not wait for the load; Photos is assigned when the task
        /// finishes, while IsDisplayNoPhotoLabel is set from inside the task.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();

            //Retrieve the local photo list according to the source. Wait until it is read.
            try
            {
                Photos = await _taskUtils.RunTaskAsync((cancelToken) =>
                {
                    var photos = _photoProvider.Query(_targetSource, cancelToken);
                    // Count() enumerates the query result, and the returned sequence is enumerated
                    // again when it is bound; a cancelled or failed query gives null, and no photos.
                    IsDisplayNoPhotoLabel = ((photos?.Count() ?? 0) <= 0) ? true : false;
                    return photos;
                });
            }
            catch (OperationCanceledException)
            {
                // A load cancelled by OnSleep or OnDisappearing keeps the list as it was; OnResume loads it again.
            }
        }
        public override void OnDisappearing()
        {
            _taskUtils.CancelTask();
            base.OnDisappearing();
        }

        public override void OnBack()
        {
            base.OnBack();
        }

        /// <summary>
        /// Every path returns true; the only difference is that an open preview is closed first,
        /// unless IsPreviewCreating is set.
        /// </summary>
        public override bool? OnBackButtonPressed()
        {
            if(IsPreviewCreating)
            {
                return true;
            }
            if (PreviewInfo != null)
            {
                PreviewInfo = null;
                return true;
            }
            return true;
        }

        public override void OnSleep()
        {
            _taskUtils.CancelTask();
            base.OnSleep();
        }

        public override async void OnResume()
        {
            base.OnResume();
            try
            {
                // Same query and empty check as OnAppearing, run again because OnSleep cancelled
                // any load that was in progress.
                Photos = await _taskUtils.RunTaskAsync((cancelToken) =>
                {
                    var photos = _photoProvider.Query(_targetSource, cancelToken);
                    IsDisplayNoPhotoLabel = ((photos?.Count() ?? 0) <= 0) ? true : false;
                    return photos;
                });
            }
            catch (OperationCanceledException)
            {
                // A load cancelled by OnSleep or OnDisappearing keeps the list as it was; OnResume loads it again.
            }
        }

        private async Task OnSingleTappedItem(int position)
        {
            // ElementAt walks Photos to the tapped position, so the position must lie inside the
            // current list; the photo is toggled only if the service check accepts it.
            var photo = _photos.ElementAt(position);
            if (photo == null)
            {
                return;
            }
            var isCanTapItem = await CanSingleTappedItem(photo);
            if (isCanTapItem)
            {
                await OnSingleTappedItem(photo);
            }
        }
        private async Task OnSingleTappedItem(IPhoto photo)
        {
            if(photo == null)
            {
                return;
            }
            // The selection change runs on the UI thread, one tap after another, since the bound
            // properties and the shared collection are updated from there.
            await Device.InvokeOnMainThreadAsync(() =>
            {
                var tempSelectedPhotos = PhotoSelectionService.Instance.TempSelectedPhotos;
                // Photos are matched by Id rather than by reference, so an instance from a fresh
                // query still matches one picked earlier.
                if (tempSelectedPhotos.Any((i) => { return i.Id == photo.Id; }))
                {
                    // The loop stops right after removing the first match, because changing a
                    // collection while enumerating it usually throws; at most one entry per Id is
                    // removed per tap.
                    foreach (var selectedPhoto in tempSelectedPhotos)
                    {
                        if (selectedPhoto.Id == photo.Id)
                        {
                            tempSelectedPhotos.Remove(selectedPhoto);
                            break;
                        }
                    }
                }
                else
                {
                    tempSelectedPhotos.Add(photo);
                }
                PhotoSelectionService.Instance.TempSelectedPhotos = tempSelectedPhotos;

                // The count and NotifyAll(null) are refreshed after every toggle, whether a photo
                // was added or removed.
                SelectedPhotosCount = tempSelectedPhotos.Count();
                PhotoSelectionService.Instance.NotifyAll(null);

                // With a preview open, its check mark follows the new state: true after adding,
                // false after removing.
                if (PreviewInfo != null)
                {
                    PreviewSourceSelected = tempSelectedPhotos.Any((i) => { return i.Id == photo.Id; });
                }
            });
        }

        //photoが選択できるかを判定
        private async Task<bool> CanSingleTappedItem(IPhoto photo)
        {
            //nullなら駄目
            if (photo == null)
            {
                return false;
            }
            var result = PhotoSelectionService.CheckResult.NoError;
            try
            {
                // The download callbacks are attached only while Check runs, so a download it
                // starts shows the busy indicator and hides the bar buttons.
                photo.DownloadStartAction = OnDownloadStart;
                photo.DownloadCompleteAction = OnDownloadComplete;
                result = await PhotoSelectionService.Instance.Check(photo);
            }
            finally
            {
                // Runs even if Check throws, so the indicator is cleared and the bar buttons
                // return (unless a preview is open) before the callbacks are detached.
                OnDownloadComplete(photo);
                photo.DownloadStartAction = null;
                photo.DownloadCompleteAction = null;
            }
            //なんかおかしかったらアラートを表す
            if (result == PhotoSelectionService.CheckResult.MaxNumError)
            {
                await NavigationService.Instance.DisplayAlertAsync(string.Format(LocalizeStrings.ms_Max_Count_Photos, PhotoSelectionService.MaxSelectableNum), LocalizeStrings.gl_OK);
                return false;
            }
            else if (result == PhotoSelectionService.CheckResult.InvalidPhotoError)
            {
                await NavigationService.Instance.DisplayAlertAsync(LocalizeStrings.ms_Invalid_Photos, LocalizeStrings.gl_OK);
                return false;
            }
            return true;
        }

        //	プレビューを表示
        private async Task OnLongPressedItem(int position)
        {
            var photo = _photos.ElementAt(position);
            if (photo == null)
            {
                return;
            }
            // Starts true so no preview opens unless IsEmptySize returns false; an exception from
            // it still passes through the finally below.
            var isEmpty = true;
            try
            {
                photo.DownloadStartAction = OnDownloadStart;
                photo.DownloadCompleteAction = OnDownloadComplete;
                isEmpty = await PhotoSelectionService.Instance.IsEmptySize(photo);
            }
            finally
            {
                OnDownloadComplete(photo);
                photo.DownloadStartAction = null;
                photo.DownloadCompleteAction = null;
            }
            if (!isEmpty)
            {
                var tempSelectedPhotos = PhotoSelectionService.Instance.TempSelectedPhotos;
                // The preview's check mark starts checked when a photo with the same Id is already
                // in the working selection.
                PreviewInfo = new GridPreviewInfo(photo, LocalizeStrings.gl_Close, null, tempSelectedPhotos.Any((i) => { return i.Id == photo.Id; }));
            }
        }

        /// <summary>
        /// On Android this pops the navigation stack, elsewhere the modal stack; the returned tasks
        /// are not awaited.
        /// </summary>
        private void DoBack()
        {
            // Andoroid
            if (Device.RuntimePlatform == Device.Android)
            {
                NavigationService.Instance.PopAsync();
                return;
            }

            // Other
            NavigationService.Instance.PopModalAsync();
        }

        private void OnConfirmSelection()
        {
            // A copy is stored, so later edits to TempSelectedPhotos leave the confirmed selection
            // alone.
            PhotoSelectionService.Instance.SelectedPhotos = new ObservableCollection<IPhoto>(PhotoSelectionService.Instance.TempSelectedPhotos);
            DoBack();
        }

        private void OnCancelSelection()
        {
            // SelectedPhotos stays as it was; on Android the next page instance reseeds the
            // working set from it in the constructor.
            DoBack();
        }

        private async void OnAllDeselectItem()
        {
            // Nothing changes unless the service's confirmation returns true; then the working set
            // is emptied and the count drops to zero.
            bool result = await PhotoSelectionService.Instance.ConfirmDeselectPhotos();

            if (result)
            {
                PhotoSelectionService.Instance.TempSelectedPhotos.Clear();
                SelectedPhotosCount = PhotoSelectionService.Instance.TempSelectedPhotos.Count();
                PhotoSelectionService.Instance.NotifyAll(null);
            }
        }

        /// <summary>
        /// Closing the preview only clears PreviewInfo; the selection is untouched.
        /// </summary>
        private void OnPreviewCancelTapped()
        {
            PreviewInfo = null;
        }

        private async void OnPreviewCheckMarkTapped(IBaseImage item)
        {
            if (item == null)
            {
                return;
            }
            // An item that is not an IPhoto becomes null here, and CanSingleTappedItem then
            // returns false, so the tap is ignored.
            var photo = item as IPhoto;
            var isCanTapItem = await CanSingleTappedItem(photo);
            if (isCanTapItem)
            {
                await OnSingleTappedItem(photo);
            }
        }
        /// <summary>
        /// Shows the busy indicator and hides the navigation bar buttons; a null photo changes
        /// nothing.
        /// </summary>
        private void OnDownloadStart(IPhoto photo)
        {
            if (photo != null)
            {
                IsIndicatorVisible = true;
                NavigationService.Instance.BarButtonVisible = false;
            }
        }
        /// <summary>
        /// Clears the indicator, but restores the bar buttons only when no preview is open; a null
        /// photo changes nothing.
        /// </summary>
        private void OnDownloadComplete(IPhoto photo)
        {
            if (photo != null)
            {
                IsIndicatorVisible = false;
                if(PreviewInfo == null)
                {
                    NavigationService.Instance.BarButtonVisible = true;
                }
            }
        }
    }
}
