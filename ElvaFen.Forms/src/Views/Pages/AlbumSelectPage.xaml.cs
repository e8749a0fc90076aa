/*
 * Code-behind for a compiled XAML page bound to AlbumSelectViewModel, which builds its layout and
 * clears list selection after each tap.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.ViewModels.Pages;
using ElvaFen.Forms.Views.Pages.Base;

namespace ElvaFen.Forms.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlbumSelectPage : BasePage, INavigationView<AlbumSelectViewModel>
    {
        public AlbumSelectPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nulling SelectedItem clears the tapped row's highlight, so the row does not stay marked
        /// as selected.
        /// </summary>
        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }
    }
}
