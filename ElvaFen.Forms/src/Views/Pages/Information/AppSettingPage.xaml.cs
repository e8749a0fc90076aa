/*
 * Compiled-XAML page that, through INavigationView, declares itself the view for
 * AppSettingsViewModel, with shared behaviour from BasePage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.ViewModels.Pages.Information;
using ElvaFen.Forms.Views.Pages.Base;

namespace ElvaFen.Forms.Views.Pages.Information
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppSettingPage : BasePage, INavigationView<AppSettingsViewModel>
    {
        public AppSettingPage()
        {
            // Must run first in the constructor, since named XAML elements are null until it
            // builds them.
            this.InitializeComponent();
        }
    }
}
