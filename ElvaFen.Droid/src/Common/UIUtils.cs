/*
 * Converts between dp and pixels with the system display density, reads resource IDs by field
 * name, and classifies tablets; OSUtils picks a drawable loader by API level when created.
 */
using System.Reflection;
using Android.App;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.Content;

namespace ElvaFen.Droid.Common
{
    public static class UIUtils
    {
        const int TabletWidthDp = 720;

        public static int DpToPixels(double dp)
        {
            var metrics = Resources.System.DisplayMetrics;
            // Rounds to nearest: 10 dp at density 2.625 is 26.25, plus 0.5 is 26.75, floored to
            // 26.
            return (int)System.Math.Floor((dp * metrics.Density) + 0.5);
        }

        public static double PixelsToDp(int px)
        {
            var metrics = Resources.System.DisplayMetrics;
            // Not rounded, so the result may be fractional.
            return px / metrics.Density;
        }

        public static int GetResouceId<T>(this string resourceName) where T : class
        {
            // Reads the constant value of a public field named resourceName on T; a missing field
            // makes GetField return null and this line throw NullReferenceException.
            return (int)typeof(T).GetField(resourceName).GetRawConstantValue();
        }

        public static bool IsTablet()
        {
            // A smallest width of at least 720 dp counts as a tablet in either orientation.
            return Application.Context.Resources.Configuration.SmallestScreenWidthDp >= TabletWidthDp;
        }
    }

    public abstract class OSUtils
    {
        /// <summary>
        /// API 22 and above get the Context.GetDrawable loader; older versions use
        /// Resources.GetDrawable.
        /// </summary>
        public static OSUtils CreateInstance()
        {
            // OS バージョンチェック
            // LollipopMr1(API22)の機能を使用する
            var osVersion = (int)Build.VERSION.SdkInt;
            if (osVersion >= (int)BuildVersionCodes.LollipopMr1)
            {
                return new LollipopMr1OSUtils();
            }
            else
            {
                return new BaseOSUtils();
            }
        }

        public abstract Drawable GetDrawable(int id);

        private class BaseOSUtils : OSUtils
        {
            public override Drawable GetDrawable(int id)
            {
                return Application.Context.Resources.GetDrawable(id);
            }
        }

        private class LollipopMr1OSUtils : BaseOSUtils
        {
            public override Drawable GetDrawable(int id)
            {
                return Application.Context.GetDrawable(id);
            }
        }
    }
}
