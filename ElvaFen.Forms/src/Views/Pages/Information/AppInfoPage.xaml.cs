/*
 * Compiled-XAML page that, through INavigationView, declares itself the view for AppInfoViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.ViewModels.Pages.Information;
using ElvaFen.Forms.Views.Pages.Base;

namespace ElvaFen.Forms.Views.Pages.Information
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppInfoPage : BasePage, INavigationView<AppInfoViewModel>
    {
        public AppInfoPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            this.InitializeComponent();
        }
    }
}
