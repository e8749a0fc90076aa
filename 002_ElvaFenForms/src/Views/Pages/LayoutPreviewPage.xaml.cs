using ElvaFen.Forms.ViewModels.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElvaFen.Forms.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LayoutPreviewPage : Base.BasePage, Common.NavigationService.INavigationView<LayoutPreviewViewModel>
    {
        public LayoutPreviewPage()
        {
            InitializeComponent();
            // A single space hides the back-button title on the next page.
            NavigationPage.SetBackButtonTitle(this, " ");
        }

        /// <summary>
        /// Raised by the carousel's SizeChanged; forwards the carousel's bounds and the page's
        /// bounds to the view model for sizing previews.
        /// </summary>
        void OnPreviewSizeChanged(object sender, EventArgs e)
        {
            var itemRect = (sender as View).Bounds;
            var bounds = Bounds;
            (ViewModel as LayoutPreviewViewModel)?.OnPreviewSizeChange(itemRect, bounds);
        }
    }
}
