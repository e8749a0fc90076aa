/*
 * Sets up the Xamarin.Forms application: it initializes the preference and permission services,
 * merges a tablet or phone layout resource set into the app resources, and picks the first page.
 * On Android, the EULA page is shown when the version is newer than the last launch; otherwise the
 * Home page is shown. Sleep and resume are passed on to the current page, and a flag can be
 * toggled to mark that file opening is being ignored.
 */
using System.CodeDom.Compiler;
using ElvaFen.Forms.Common;
using ElvaFen.Forms.Common.ContextService;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Models.AppInfo;
using ElvaFen.Forms.Resources.Layout;
using ElvaFen.Forms.Views.Pages.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElvaFen.Forms.ViewModels.Pages;
using ElvaFen.Forms.Views.Pages;
using ElvaFen.Models.Preference;
using ElvaFen.Models.Permission;
using ElvaFen.Models.Log;

namespace ElvaFen.Forms
{
	public partial class App : Application
	{
        /// <summary>
        /// Only changed by BeginIgnoringOpenFile and EndIgnoringOpenFile; callers read it through
        /// IsIgnoringOpenFile.
        /// </summary>
        private bool _isIgnoringOpenFile;
        public bool IsIgnoringOpenFile { get { return _isIgnoringOpenFile; } }
        public App ()
		{
            //Initialize Component
            InitializeComponent();

            //Initialize Dependency Service
            DependencyService.Get<IPreference>().Initialize(ContextService.Get());
            DependencyService.Get<IPermissions>().Initialize();

            //Initialize Resource
            ContentView layoutResource = new ContentView();
            // Chooses which layout dictionary's values are copied into the application resources
            // below.
            if (UIUtils.IsTablet())
                layoutResource = new LayoutResource_Tablet();
            else
                layoutResource = new LayoutResource_Phone();

            foreach (var resouce in layoutResource.Resources)
            {
                // Existing keys are overwritten rather than added, since adding a duplicate key to
                // a resource dictionary throws.
                if (Application.Current.Resources.ContainsKey(resouce.Key))
                    Application.Current.Resources[resouce.Key] = resouce.Value;
                else
                    Application.Current.Resources.Add(resouce.Key, resouce.Value);
            }

            // The root page of your application
            Page page = null;
            if (Device.RuntimePlatform == Device.Android && AppInfo.NewerThenLastLaunchVersion())
            {
                var viewModel = new EulaViewModel();
                page = new EulaPage { ViewModel = viewModel};
            }
            else
            {
                var viewModel = new HomeViewModel();
                page = new HomePage { ViewModel = viewModel };
            }
            ((BasePage)page).ViewModel.NavigationState = NavigationState.PageNone;

            // iOS wraps the first page in BaseNavigationPage, while other platforms use the stock
            // NavigationPage.
            if (Device.RuntimePlatform == Device.iOS)
                MainPage = new BaseNavigationPage(page);
            else
                MainPage = new NavigationPage(page);
        }


        protected override void OnStart()
        {
            DebugLog.Start(this);

            DebugLog.End(this);
        }
        /// <summary>
        /// Pages that are not a BasePage, or a null current page, are skipped by the
        /// null-conditional call.
        /// </summary>
        protected override void OnSleep()
        {
            DebugLog.Start(this);
            (NavigationService.Instance.CurrentPage as BasePage)?.OnSleep();
            DebugLog.End(this);
        }
        protected override void OnResume()
        {
            DebugLog.Start(this);
            (NavigationService.Instance.CurrentPage as BasePage)?.OnResume();
            DebugLog.End(this);
        }

        public void BeginIgnoringOpenFile()
        {
            _isIgnoringOpenFile = true;
        }

        public void EndIgnoringOpenFile()
        {
            _isIgnoringOpenFile = false;
        }

    }
}
