/*
 * Code-behind for the print history screen: it builds its compiled XAML and inherits lifecycle
 * forwarding from BasePage. Through INavigationView it ties the page to PrintHistoryViewModel as
 * its view model type.
 */
#region Using Directives

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Forms.Views.Pages.Base;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.ViewModels.Pages.Information;
using CarouselView.FormsPlugin.Abstractions;
using ElvaFen.Models.Log;
#endregion

namespace ElvaFen.Forms.Views.Pages.Information
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrintHistoryPage : BasePage, INavigationView<PrintHistoryViewModel>
    {
        public PrintHistoryPage()
        {
            InitializeComponent();
        }
    }
}
