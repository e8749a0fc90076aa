/*
 * Tablet preview page whose handler passes the preview view's bounds and the page's own bounds to
 * its view model each time the preview resizes.
 */
namespace ElvaFen.Forms.Views.Pages {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using ElvaFen.Forms.Resources.Automation;
    using ElvaFen.Forms.Resources.Localize;
    using ElvaFen.Forms.Common.NavigationService;
    using ElvaFen.Forms.ViewModels.Pages;
    using ElvaFen.Forms.Views.Pages.Base;
    using ElvaFen.Forms.Views.Controls;
    using FFImageLoading.Cache;
    using FFImageLoading.Forms;
    using CarouselView.FormsPlugin.Abstractions;
	
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LayoutPreviewPage_Tablet : BasePage , INavigationView<LayoutPreviewViewModel>  {
        public LayoutPreviewPage_Tablet () {
            InitializeComponent();
            // Pages pushed from this one get a back button titled with a single space.
            NavigationPage.SetBackButtonTitle(this, " ");
        }
        /// <summary>
        /// Does nothing when ViewModel is not a LayoutPreviewViewModel, since the call below is
        /// null-conditional.
        /// </summary>
        void OnPreviewSizeChanged(object sender, EventArgs e)
        {
            var viewSize = (sender as View).Bounds;
            var pageSize = Bounds;

            (ViewModel as LayoutPreviewViewModel)?.OnPreviewSizeChange(viewSize,pageSize);
        }
    }
}
