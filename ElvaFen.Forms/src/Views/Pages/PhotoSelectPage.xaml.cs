/*
 * Code-behind for a compiled XAML page, registered as the navigation view for the photo-select
 * view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ElvaFen.Forms.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoSelectPage : Base.BasePage, Common.NavigationService.INavigationView<ViewModels.Pages.PhotoSelectViewModel>
    {
        public PhotoSelectPage()
        {
            // Builds the XAML-declared controls, which stay unset until this call.
            InitializeComponent();
        }
    }
}
