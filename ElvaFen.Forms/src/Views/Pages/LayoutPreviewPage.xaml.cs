/*
 * Reports size changes of a preview element to the page's view model, passing both the element's
 * and the page's bounds. Also supplies FFImageLoading cache keys for image sources, keyed only by
 * LayoutStreamImageSource's own Key.
 */
using ElvaFen.Forms.ViewModels.Pages;
using ElvaFen.Models.Log;
using FFImageLoading.Forms;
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
            // A single space makes the back button on pages pushed above this one show a blank
            // title.
            NavigationPage.SetBackButtonTitle(this, " ");
        }

        void OnPreviewSizeChanged(object sender, EventArgs e)
        {
            // The sender must be a View; its Bounds are relative to its parent, while the page's
            // Bounds give the surrounding area.
            var itemRect = (sender as View).Bounds;
            var bounds = Bounds;
            (ViewModel as LayoutPreviewViewModel)?.OnPreviewSizeChange(itemRect, bounds);
        }
    }

    public class LayoutPreviewImageCacheKeyFactory : ICacheKeyFactory
    {
        public string GetKey(ImageSource imageSource, object bindingContext)
        {
            if (imageSource == null) {
                // A null source gets a null key.
                return null;
            }
            if (imageSource is LayoutStreamImageSource streamImageSource) {
                DebugLog.Info(this, $"[KEY]" + streamImageSource.Key);
                return streamImageSource.Key;
            }
            // Any source type other than LayoutStreamImageSource throws.
            throw new NotImplementedException("imageSource Not Supported.");
        }
    }
}
