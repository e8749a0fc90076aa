/*
 * A Xamarin.Forms page for AppDescriptionViewModel that turns the navigation bar back on for iOS
 * when the page disappears, and keeps an image square by matching its height to its width.
 */
using System;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.ViewModels.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElvaFen.Forms.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppDescriptionPage : INavigationView<AppDescriptionViewModel>
    {
        public AppDescriptionPage()
        {
            InitializeComponent();
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                NavigationPage.SetHasNavigationBar(this, true);
            }
        }

        private void OnImageSizeChanged(object sender, EventArgs e)
        {
            var image = sender as Image;
            // Size changes can report a width or height of zero or less before layout, so they are
            // ignored.
            if (image == null || image.Width <= 0 || image.Height <= 0)
            {
                return;
            }

            // For example, a width of 300 sets a requested height of 300.
            image.HeightRequest = image.Width;
        }
    }
}
