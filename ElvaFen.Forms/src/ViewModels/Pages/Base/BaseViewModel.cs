using ElvaFen.Forms.Common;
using ElvaFen.Forms.Common.Binding;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Models.NavigationItem;
using ElvaFen.Models.Log;

namespace ElvaFen.Forms.ViewModels.Pages.Base
{
	/// <summary>
	/// Shared base for page view models: holds navigation bar state and the lifecycle callbacks the
	/// navigation layer calls.
	/// </summary>
	public abstract class BaseViewModel : BindableBase, INavigationViewModel, ILifeCylceViewModel
	{
        #region Properties

        /// <summary>
        /// Get or set the page's navigation state.
        /// </summary>
        public NavigationState NavigationState { get; set; } = NavigationState.Push;

        /// <summary>
        /// Get or set the image file name of the navigation bar title.
        /// </summary>
        public string TitleImageName { get; set; }

		/// <summary>
        /// Get or set the BarButtonItem on the NavigationBar.
        /// </summary>
        public BarButtonItem LeftBarButtonItem
		{
			get => _leftBarButtonItem;
			set => SetProperty(ref _leftBarButtonItem, value);
		}

        /// <summary>
        /// Get or set the BarButtonItem on the NavigationBar.
        /// </summary>
        public BarButtonItem RightBarButtonItem
        {
            get => _rightBarButtonItem;
            set => SetProperty(ref _rightBarButtonItem, value);
        }

		/// <summary>
        /// Get or set the title of the NavigationBar.
        /// </summary>
		public string Title
		{
			get => _title;
			set => SetProperty(ref _title, value);
		}

        /// <summary>
        /// Get whether the device is tablet or not.
        /// </summary>
        public bool IsTablet => UIUtils.IsTablet();
        #endregion

        #region Fields

        /// <summary>
        /// Field of BarButtonItem on the NavigationBar.
        /// </summary>
        private BarButtonItem _leftBarButtonItem;

        /// <summary>
        /// Field of BarButtonItem on the NavigationBar.
        /// </summary>
        private BarButtonItem _rightBarButtonItem;

		/// <summary>
        /// Field of title on the NavigationBar.
        /// </summary>
		private string _title;

        #endregion

        #region LifeCycle Methods

        /// <summary>
        /// Callback method that is called when the page become visible.
        /// </summary>
        public virtual void OnAppearing()
        {
            DebugLog.Verbose(this, "BaseViewModel.OnAppearing");
        }

        /// <summary>
        /// Callback method that is called when the page become invisible.
        /// </summary>
        public virtual void OnDisappearing()
        {
            DebugLog.Verbose(this, "BaseViewModel.OnDisappearing");
        }

        /// <summary>
        /// Callback method that is called when the application becomes sleep state.
        /// </summary>
        public virtual void OnSleep()
        {
            DebugLog.Verbose(this, "BaseViewModel.OnSleep");
        }

        /// <summary>
        /// Callback method that is called when the app restart.
        /// </summary>
        public virtual void OnResume()
        {
            DebugLog.Verbose(this, "BaseViewModel.OnResume");
        }

        /// <summary>
        /// Callback method that is called when the page push to the navigation stack.
        /// You can get the params for the initialization from this method.
        /// </summary>
        public virtual void Initialize(object param)
        {
            DebugLog.Verbose(this, "BaseViewModel.Initialize");
        }

		/// <summary>
        /// Callback method that is called when the back button pressed.
        /// </summary>
		public virtual bool? OnBackButtonPressed()
		{
            DebugLog.Verbose(this, "BaseViewModel.OnBackButtonPressed");
			// null lets the caller choose its default back handling; overrides return true to
			// consume the press or false to allow it.
			return null;
		}

        /// <summary>
        /// Callback method that is called when the back button tapped.
        /// </summary>
        public virtual void OnBack()
        {
            DebugLog.Verbose(this, "BaseViewModel.OnBack");

            // Pops in the way the page was shown; any other NavigationState leaves the page in
            // place.
            switch(NavigationState)
            {
                case NavigationState.Push:
                     DebugLog.Info(this,"Pop");

                    // Not awaited, so OnBack returns before the pop animation ends.
                    NavigationService.Instance.PopAsync();
                    break;
                case NavigationState.Modal:
                    DebugLog.Info(this,"Pop Modal");

                    NavigationService.Instance.PopModalAsync();

                    break;
            }
        }

        /// <summary>
        /// Callback method that is called when the menu button tapped.
        /// </summary>
        public virtual void OnMenu()
        {
            DebugLog.Verbose(this, "BaseViewModel.OnMenu");
        }

        #endregion

        #region iOS LifeCycle Methods
        /// <summary>
        /// iOSのみ：
        /// Callback method that is called when the device orientation changed.
        /// </summary>
        public virtual void OnOrientationChange(DeviceOrientation newOrientation)
        {
            DebugLog.Verbose(this, "BaseViewModel.OnOrientationChange: " + newOrientation);
        }

        /// <summary>
        /// iOSのみ：
        /// Callback that execute when device check the screen whether rotate or not.
        /// </summary>
        public virtual bool OnShouldAutorotate()
        {
            DebugLog.Verbose(this, "BaseViewModel.OnShouldAutorotate");

            // Rotation is allowed by default; pages override this to lock orientation.
            return true;
        }
        #endregion
    }
}
