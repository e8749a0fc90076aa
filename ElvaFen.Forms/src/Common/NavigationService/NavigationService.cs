using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElvaFen.Forms.Views.Pages.Base;
using Xamarin.Forms;

namespace ElvaFen.Forms.Common.NavigationService
{
    /// <summary>
    /// Shows pages by their view model type, on the application's navigation page or the modal on
    /// top of it. Calls that touch the pages run on the main thread.
    /// </summary>
    public class NavigationService
    {
        public static NavigationService Instance { get; } = new NavigationService();

        /// <summary>
        /// View model type to page type.
        /// </summary>
        readonly Dictionary<Type, Type> _pageTypes = new Dictionary<Type, Type>();

        NavigationService()
        {
        }

        /// <summary>
        /// The visible page: the current page of the top modal, otherwise of the main page.
        /// </summary>
        public Page CurrentPage
        {
            get
            {
                var mainPage = Application.Current.MainPage;
                var top = mainPage.Navigation.ModalStack.LastOrDefault() ?? mainPage;
                return (top as NavigationPage)?.CurrentPage ?? top;
            }
        }

        public bool BarButtonVisible
        {
            set => OnMainThread(() => ((BasePage)CurrentPage).BarButtonItemVisible = value);
        }

        /// <summary>
        /// Maps the view model to the page; it wins over RegisterViewModels.
        /// </summary>
        public void Register(Type viewModelType, Type pageType)
        {
            _pageTypes[viewModelType] = pageType;
        }

        /// <summary>
        /// Maps each view model to the page that implements INavigationView of it, unless it is
        /// already registered. Pages named _Tablet are left to Register, so phones get the others.
        /// </summary>
        public void RegisterViewModels(Assembly assembly)
        {
            foreach (var pageType in assembly.GetTypes().Where(t => !t.IsAbstract && !t.Name.EndsWith("_Tablet", StringComparison.Ordinal)))
            {
                var view = pageType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(INavigationView<>));
                if (view != null && !_pageTypes.ContainsKey(view.GetGenericArguments()[0]))
                {
                    _pageTypes.Add(view.GetGenericArguments()[0], pageType);
                }
            }
        }

        public Task PushAsync<TViewModel>(object param = null, bool animated = true) where TViewModel : INavigationViewModel, new()
        {
            return OnMainThread(() => TopNavigation.PushAsync(CreatePage<TViewModel>(param, NavigationState.Push), animated));
        }

        /// <summary>
        /// The page is shown in its own navigation page, so it has a title bar and can push further pages.
        /// </summary>
        public Task PushModalAsync<TViewModel>(object param = null, bool animated = true) where TViewModel : INavigationViewModel, new()
        {
            return OnMainThread(() => Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(CreatePage<TViewModel>(param, NavigationState.Modal)), animated));
        }

        public Task PopAsync(bool animated = true)
        {
            return OnMainThread(() => TopNavigation.PopAsync(animated));
        }

        public Task PopModalAsync(bool animated = true)
        {
            return OnMainThread(() => Application.Current.MainPage.Navigation.PopModalAsync(animated));
        }

        public void ReplaceRoot<TViewModel>() where TViewModel : INavigationViewModel, new()
        {
            OnMainThread(() =>
            {
                var page = CreatePage<TViewModel>(null, NavigationState.PageNone);
                Application.Current.MainPage = Device.RuntimePlatform == Device.iOS ? new BaseNavigationPage(page) : new NavigationPage(page);
            });
        }

        /// <summary>
        /// An alert without title on the visible page; true when accept was chosen.
        /// </summary>
        public Task<bool> DisplayAlertAsync(string message, string accept, string cancel)
        {
            return OnMainThread(() => CurrentPage.DisplayAlert(null, message, accept, cancel));
        }

        public Task DisplayAlertAsync(string message, string cancel)
        {
            return OnMainThread(() => CurrentPage.DisplayAlert(null, message, cancel));
        }

        public void ShowProgressDialog(string message, Action cancelDelegate)
        {
            OnMainThread(() => ((BasePage)CurrentPage).ShowProgressDialog(message, cancelDelegate));
        }

        public void DissmissProgressDialog()
        {
            OnMainThread(() => ((BasePage)CurrentPage).DissmissProgressDialog());
        }

        /// <summary>
        /// The navigation of the top modal, otherwise of the main page.
        /// </summary>
        INavigation TopNavigation
        {
            get
            {
                var mainPage = Application.Current.MainPage;
                return (mainPage.Navigation.ModalStack.LastOrDefault() ?? mainPage).Navigation;
            }
        }

        /// <summary>
        /// Creates the view model, initializes it with the parameter and sets its state before its page
        /// is created and shown.
        /// </summary>
        BasePage CreatePage<TViewModel>(object param, NavigationState state) where TViewModel : INavigationViewModel, new()
        {
            var viewModel = new TViewModel();
            viewModel.Initialize(param);
            viewModel.NavigationState = state;
            var page = (BasePage)Activator.CreateInstance(_pageTypes[typeof(TViewModel)]);
            page.ViewModel = viewModel;
            return page;
        }

        static void OnMainThread(Action action)
        {
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(action);
            }
            else
            {
                action();
            }
        }

        static Task OnMainThread(Func<Task> func)
        {
            return Device.IsInvokeRequired ? Device.InvokeOnMainThreadAsync(func) : func();
        }

        static Task<T> OnMainThread<T>(Func<Task<T>> func)
        {
            return Device.IsInvokeRequired ? Device.InvokeOnMainThreadAsync(func) : func();
        }
    }
}
