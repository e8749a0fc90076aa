/*
 * Reads this app's own package entry from the Android package manager to report its version name
 * and its version code. The assembly attribute registers the class as the Xamarin.Forms dependency
 * behind IAppInfo.
 */
using System;
using ElvaFen.Models.AppInfo;
using AndroidUri = Android.Net.Uri;

[assembly: Xamarin.Forms.Dependency(typeof(ElvaFen.Droid.Models.AppInfo.AppInfo))]

namespace ElvaFen.Droid.Models.AppInfo
{
    public class AppInfo
        : IAppInfo
    {
        public string GetVersionName()
        {
            var context = Android.App.Application.Context;
            var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            return packageInfo.VersionName;
        }

        public string GetVersionCode()
        {
            var context = Android.App.Application.Context;
            var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            // The integer version code comes back as decimal text, so 7 becomes "7".
            return packageInfo.VersionCode.ToString();
        }
    }
}
