using ElvaFen.Forms.Common;

namespace ElvaFen.Droid.Common
{
    public class UIInfo : IUIInfo
    {
        /// <summary>
        /// Delegates so shared code can ask without Android types.
        /// </summary>
        public bool IsTablet()
        {
            return UIUtils.IsTablet();
        }
    }
}
