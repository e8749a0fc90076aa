using System;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Work;
using ElvaFen.Models.Log;
using ElvaFen.Forms.ViewModels.Pages;
using Xamarin.Forms;

namespace ElvaFen.Forms.Views.Pages
{
    public class LayoutPreviewImageCacheKeyFactory : ICacheKeyFactory
    {
        public string GetKey(ImageSource imageSource, object bindingContext)
        {
            if (imageSource == null) {
                // A null source yields a null key instead of an exception.
                return null;
            }
            if (imageSource is LayoutStreamImageSource streamImageSource) {
                DebugLog.Info(this, $"[KEY]" + streamImageSource.Key);
                return streamImageSource.Key;
            }
            // Any ImageSource other than null or LayoutStreamImageSource throws, so this factory
            // only fits images whose source is a layout stream.
            throw new NotImplementedException("imageSource Not Supported.");
        }
    }
}
