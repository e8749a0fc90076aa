/*
 * Code-behind for a menu page that the navigation service pairs with InformationMenuViewModel; it
 * loads its compiled XAML and clears the list's selection after each tapped row.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.ViewModels.Pages.Information;
using ElvaFen.Forms.ViewModels.Pages.Base;

namespace ElvaFen.Forms.Views.Pages.Information
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InfomationMenuPage : Forms.Views.Pages.Base.BasePage, INavigationView<InformationMenuViewModel>
    {
		public InfomationMenuPage()
        {
            InitializeComponent();
		}

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var itemView = sender as ListView;
            if (itemView == null) { return; }
            // Clearing the selection means no row stays highlighted after a tap.
            itemView.SelectedItem = null;
        }
    }
}
