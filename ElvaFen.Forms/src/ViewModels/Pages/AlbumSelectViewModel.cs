/*
 * Lets the user pick photos album by album, holding the choice in a scratch copy until it is
 * confirmed. Construction copies PhotoSelectionService.Instance.SelectedPhotos into
 * TempSelectedPhotos, and choosing an album pushes PhotoSelectViewModel with that album.
 * OnAppearing and OnResume load albums from the platform ILocalPhotoProvider through
 * AsyncTaskUtils, and OnDisappearing and OnSleep cancel that load. Confirm copies the scratch list
 * back into SelectedPhotos and pops the modal page; Cancel pops without copying, so the committed
 * selection stays as it was.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;

using Xamarin.Forms;

using ElvaFen.Forms.Common.Binding;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Models.Photo;
using ElvaFen.Forms.ViewModels.Pages.Base;
using ElvaFen.Models.Common;
using ElvaFen.Forms.Models.NavigationItem;

namespace ElvaFen.Forms.ViewModels.Pages
{
    public class AlbumSelectViewModel: BaseViewModel
    {
        #region Constants

        public const string AlbumsPropertyName = "Albums";
        public const string SelectedAlbumPropertyName = "SelectedAlbum";
        public const string SelectedPhotosCountPropertyName = "SelectedPhotosCount";
        public const string SelectedPhotosCountTextPropertyName = "SelectedPhotosCountText";


        private IEnumerable<PhotoAlbum> _albums;
        private PhotoAlbum _selectedAlbum;
        private ILocalPhotoProvider _photoProvider;
        /// <summary>
        /// Runs the album enumeration with a cancellation token; CancelTask from the lifecycle
        /// handlers stops a running load, which the awaiting handlers catch as
        /// OperationCanceledException.
        /// </summary>
        AsyncTaskUtils<IEnumerable<PhotoAlbum>> _taskUtils;
        private int _selectedPhotosCount;
        private string _selectedPhotosCountText;
        private ICommand _confirmSelectionCommand;
		#endregion Constants

		#region Properties

        public IEnumerable<PhotoAlbum> Albums
        {
            get { return _albums; }
            set { SetProperty(ref _albums, value, AlbumsPropertyName); }
        }

        public PhotoAlbum SelectedAlbum
        {
            get { return _selectedAlbum; }
            set
            {
                // The field is stored and the change raised before navigation, so the pushed page
                // gets the new album; only an album whose Id is not null triggers the push.
                SetProperty(ref _selectedAlbum, value, SelectedAlbumPropertyName);

                if (value.Id != null)
                {
                    NavigationService.Instance.PushAsync<PhotoSelectViewModel>(_selectedAlbum, true);
                }
            }
        }

        public int SelectedPhotosCount
        {
            get { return _selectedPhotosCount; }
            set 
            { 
                SetProperty(ref _selectedPhotosCount, value, SelectedPhotosCountPropertyName);

				// Each count change also rebuilds the display text; the localized format receives
				// the new count and PhotoSelectionService.MaxSelectableNum as its two arguments.
				SelectedPhotosCountText = string.Format(Resources.Localize.LocalizeStrings.gl_SelectPhoto_Count,_selectedPhotosCount, PhotoSelectionService.MaxSelectableNum);
            }
        }

		public string SelectedPhotosCountText
		{
			get { return _selectedPhotosCountText; }
			set { SetProperty(ref _selectedPhotosCountText, value, SelectedPhotosCountTextPropertyName); }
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

		#endregion Properties

		#region Constructors

		public AlbumSelectViewModel()
		{
            Title = Resources.Localize.LocalizeStrings.gl_AlbumSelect_Title;

			LeftBarButtonItem = new BarButtonItem
			{
			    TitleText = Resources.Localize.LocalizeStrings.gl_Cancel,
				Click = OnCancelSelection
			};

            // Starts with an empty collection so Albums is not null before the first load
            // finishes.
            _albums = new ObservableCollection<PhotoAlbum>();
            _photoProvider = DependencyService.Get<ILocalPhotoProvider>();
            _taskUtils = new AsyncTaskUtils<IEnumerable<PhotoAlbum>>();


            // A fresh copy, so edits made during this session leave SelectedPhotos untouched until
            // OnConfirmSelection copies them back.
            PhotoSelectionService.Instance.TempSelectedPhotos = new ObservableCollection<IPhoto>(PhotoSelectionService.Instance.SelectedPhotos);
        }

		#endregion Constructors

		#region Event Handlers

        public override void Initialize(object param)
        {
            base.Initialize(param);
        }

        #endregion Event Handlers

        #region Lifecycle.

        public override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                Albums = await _taskUtils.RunTaskAsync((CancellationToken cancelToken) => 
                {
                    return _photoProvider.EnumAlbums(cancelToken);
                });
            }
            catch (OperationCanceledException)
            {
                // A load cancelled by OnSleep or OnDisappearing keeps the list as it was; OnResume loads it again.
            }

            // Runs after the load whether it finished or was cancelled, and reads the scratch list
            // on every appearance, so the count follows changes made while a pushed page was on
            // top.
            SelectedPhotosCount = PhotoSelectionService.Instance.TempSelectedPhotos.Count;

        }

        public override void OnDisappearing()
        {
            _taskUtils.CancelTask();
            base.OnDisappearing();
        }

        public override void OnSleep()
        {
            _taskUtils.CancelTask();
            base.OnSleep();
        }

        /// <summary>
        /// Reloads after OnSleep cancelled any load in flight; unlike OnAppearing, the selected
        /// count is not refreshed here.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();

            try
            {
                Albums = await _taskUtils.RunTaskAsync((CancellationToken cancelToken) =>
                {
                    return  _photoProvider.EnumAlbums(cancelToken);
                });
            }
            catch (OperationCanceledException)
            {
                // A load cancelled by OnSleep or OnDisappearing keeps the list as it was; OnResume loads it again.
            }
        }

        #endregion Lifecycle.

        #region Event Handlers

        void DoBack()
		{
            // Both confirm and cancel leave through a modal pop; the returned task is not awaited.
            NavigationService.Instance.PopModalAsync(true);
		}



		/// <summary>
		/// Replaces SelectedPhotos with a new collection built from the scratch list instead of
		/// editing it in place, then leaves the page.
		/// </summary>
		void OnConfirmSelection()
        {
            //Confirm

            PhotoSelectionService.Instance.SelectedPhotos = new ObservableCollection<IPhoto>(PhotoSelectionService.Instance.TempSelectedPhotos);
            DoBack();
        }

        void OnCancelSelection()
        {
            //Cancel
            DoBack();
        }

        #endregion Event Handlers

	}
}
