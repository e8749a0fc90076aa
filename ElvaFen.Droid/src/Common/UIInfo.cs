/*
 * Answers the shared tablet query by delegating to UIUtils.IsTablet's smallest-width check.
 */
using ElvaFen.Forms.Common;

[assembly: Xamarin.Forms.Dependency(typeof(ElvaFen.Droid.Common.UIInfo))]

namespace ElvaFen.Droid.Common
{
    public class UIInfo : IUIInfo
    {
        public bool IsTablet()
        {
            return UIUtils.IsTablet();
        }
    }
}
