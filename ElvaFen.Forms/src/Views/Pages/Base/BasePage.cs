/*
 * A ContentPage base that forwards page lifecycle, back-button, orientation, sleep, resume, back
 * and menu events to its view model, which it casts to ILifeCylceViewModel or BaseViewModel.
 * Assigning ViewModel also sets BindingContext, so ViewModel must be set before any forwarded
 * event arrives, or the cast view model is null when it is used. Appearing is forwarded from
 * OnAppearing on other platforms, but on iOS only when ViewWillAppaer is called from outside.
 * Progress dialogs and bar button visibility are not drawn here; they are raised as events for
 * listeners to handle.
 */
#region Using Directives
using System;
using Xamarin.Forms;
using ElvaFen.Forms.ViewModels.Pages.Base;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.ViewModels;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ElvaFen.Forms.Models.NavigationItem;
using static ElvaFen.Forms.Models.NavigationItem.BarButtonItem;
using Xamarin.Forms.PlatformConfiguration;
using ElvaFen.Models.Log;
using CarouselView.FormsPlugin.Abstractions;
#endregion

namespace ElvaFen.Forms.Views.Pages.Base
{
	public abstract class BasePage : ContentPage
	{
		/// <summary>
		/// The result is false when the view model's NavigationState is PageNone, and also false
		/// whenever the view model supplies a left bar button, because that button takes the back
		/// button's place.
		/// </summary>
		public bool ShowBackButton
		{
			get
			{
				// defalut True
				var result = true;

				result = ViewModel.NavigationState != NavigationState.PageNone;

				if (((BaseViewModel)ViewModel).LeftBarButtonItem != null)
				{
					result = false;
				}
				return result;
			}
		}

		public event EventHandler OnOrientationChange;

        /// <summary>
        /// The bar button items are read from the view model on each access and are not cached, so
        /// they follow whatever the view model currently holds.
        /// </summary>
        public BarButtonItem LeftBarButtonItem
        {
            get
            {
                return ((BaseViewModel)ViewModel).LeftBarButtonItem;
            }
        }

        public BarButtonItem RightBarButtonItem
        {
            get
            {
                return ((BaseViewModel)ViewModel).RightBarButtonItem;
            }
        }

        private bool _barButtonItemVisible = true;
        public event EventHandler BarButtonItemVisibleChenge;
        /// <summary>
        /// The setter raises BarButtonItemVisibleChenge on every assignment, even when the new
        /// value equals the old one.
        /// </summary>
        public bool BarButtonItemVisible
        {
            get
            {
                return _barButtonItemVisible;
            }
            set
            {
                _barButtonItemVisible = value;
                BarButtonItemVisibleChenge?.Invoke(this, new EventArgs());
            }
        }

        public string TitleImageName
        {
            get
            {
                return ViewModel.TitleImageName;
            }
        }

        /// <summary>
        /// Carries the text and the cancel action for a progress dialog to subscribers of
        /// ShowProgressDialogEvent; the cancel action is passed on unchanged and may be null.
        /// </summary>
        public class ProgressEventArgs : EventArgs
        {
            private string _message;
            private Action _cancelDelegate;

            public ProgressEventArgs(string message, Action cancelDelegate)
            {
                _message = message;
                _cancelDelegate = cancelDelegate;
            }

            public string Message
            {
                get { return _message; }
            }
            public Action CancelDelegate
            {
                get { return _cancelDelegate; }
            }
        }

        public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

        public event ProgressEventHandler ShowProgressDialogEvent;
        public event EventHandler DismissProgressDialogEvent;

        public BasePage()
        {
            // This enables safe-area insets on iOS, and the built-in navigation back button is
            // hidden on every page that derives from this class.
            On<iOS>().SetUseSafeArea(true);
			Xamarin.Forms.NavigationPage.SetHasBackButton (this, false);

            // The application resources must contain a Color under "CommonBGColor"; a missing key
            // throws from the resource indexer, and any other value type fails the cast.
            this.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["CommonBGColor"];
        }

		private INavigationViewModel _viewModel;
        public INavigationViewModel ViewModel
        {
			// BindingContextが一致していない（supportNavigationありな他のページのDisappearingが呼ばれる）を防止するため、
			// 独自のotherViewModelで管理むしない
			get
			{
                return _viewModel;			   
			}
            set
            {
                 _viewModel = value;
                // Setting BindingContext to the same object keeps the XAML bindings aligned with
                // the view model that receives the lifecycle calls.
                BindingContext = _viewModel;
            }
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
            // On iOS, appearing is forwarded through ViewWillAppaer instead, so skipping it here
            // prevents the view model from being notified twice.
            if (Device.RuntimePlatform != Device.iOS)
            {
                OnAppearingMessage();
            }
        }

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
            OnDisappearingMessage();
        }

		protected override bool OnBackButtonPressed()
		{
			// A null result means the view model gives no answer, and the base handling runs;
			// otherwise its bool decides whether the press is consumed.
			var result = OnBackButtonPressedMessage();

            if (result == null)
            {
                return base.OnBackButtonPressed();
            }
            else
            {
                return (bool)result;
            }
        }

        /// <summary>
        /// Holds the last orientation that was reported, starting at the enum's default value; only
        /// OnSizeAllocated updates it.
        /// </summary>
        private DeviceOrientation _orientation
        {
            get;
            set;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            DeviceOrientation orientation = DeviceOrientation.None;

            // A square size counts as portrait: 375x667 gives Portrait, 667x375 gives Landscape,
            // and 500x500 gives Portrait.
            if (width <= height)
            {
                orientation = DeviceOrientation.Portrait;
            }
            else
            {
                orientation = DeviceOrientation.Landscape;
            }

            // The view model is notified first and the event is raised second, and this happens
            // only on a change, so repeated layouts with the same orientation do nothing.
            if (_orientation != orientation)
            {
                _orientation = orientation;

                OnOrientationChangeMessage(orientation);

                OnOrientationChange?.Invoke(this, new EventArgs());
            }
        }

        public void OnSleep()
        {
            OnSleepMessage();
        }

        public void OnResume()
        {
            OnResumeMessage();
        }

        /// <summary>
        /// On platforms other than iOS this does nothing, because OnAppearing already forwards the
        /// appearing call there.
        /// </summary>
        public void ViewWillAppaer()
        {
            if (Device.RuntimePlatform == Device.iOS)
			{
				this.OnAppearingMessage();
			}
        }

		public bool ShouldAutorotate()
		{
			return this.OnShouldAutorotateMessage();
		}

        public void ShowProgressDialog(string message, Action cancelDelegate)
		{
			DebugLog.Start(this);
			// When nothing is subscribed, the local delegate is null and no dialog is requested.
			ProgressEventHandler showDelegate = ShowProgressDialogEvent;
			showDelegate?.Invoke(this, new ProgressEventArgs(message, cancelDelegate));
        }

		public void DissmissProgressDialog()
		{
			DebugLog.Start(this);
			EventHandler dissmissDelegate = DismissProgressDialogEvent;
			dissmissDelegate?.Invoke(this, new EventArgs());
		}

        public void OnBack()
        {
            OnBackMessage();
        }

        public void OnMenu()
        {
            OnMenuMessage();
        }

        void OnAppearingMessage()
		{
			DebugLog.Start(this);
			((ILifeCylceViewModel)ViewModel).OnAppearing();
			DebugLog.End(this);
		}

		void OnDisappearingMessage()
		{
			DebugLog.Start(this);
			((ILifeCylceViewModel)ViewModel).OnDisappearing();
			DebugLog.End(this);
		}

		bool? OnBackButtonPressedMessage()
		{
			DebugLog.Start(this);
			// DebugLog.End is written before the view model is asked, so the log does not cover
			// the view model's own back-button handling.
			var viewModel = (ILifeCylceViewModel)ViewModel;
			DebugLog.End(this);
			return viewModel.OnBackButtonPressed();
		}

        void OnOrientationChangeMessage(DeviceOrientation newOrientation)
        {
            DebugLog.Start(this);
            ((ILifeCylceViewModel)ViewModel).OnOrientationChange(newOrientation);
			DebugLog.End(this);
        }

		bool OnShouldAutorotateMessage()
		{
			DebugLog.Start(this);
			var viewModel = (ILifeCylceViewModel)ViewModel;
			DebugLog.End(this);
			return viewModel.OnShouldAutorotate();
		}

        void OnSleepMessage()
        {
            DebugLog.Start(this);
            ((ILifeCylceViewModel)ViewModel).OnSleep();
			DebugLog.End(this);
        }

		void OnResumeMessage()
		{
			DebugLog.Start(this);
			((ILifeCylceViewModel)ViewModel).OnResume();
			DebugLog.End(this);
		}

        void OnBackMessage()
        {
            DebugLog.Start(this);
            ((ILifeCylceViewModel)ViewModel).OnBack();
            DebugLog.End(this);
        }

        /// <summary>
        /// Menu is the only call forwarded through BaseViewModel rather than ILifeCylceViewModel,
        /// so the view model must derive from BaseViewModel for it to work.
        /// </summary>
        void OnMenuMessage()
        {
            DebugLog.Start(this);
            ((BaseViewModel)ViewModel).OnMenu();
            DebugLog.End(this);
        }
    }
}
