/*
 * Reads version information through the platform IAppInfo service, falling back to "0" when no
 * implementation is registered. It also compares the running version with the one stored under the
 * RecentLaunchVersion preference, reading that preference without writing it.
 */
using System;
using ElvaFen.Models.AppInfo;
using ElvaFen.Models.Common;
using ElvaFen.Models.Log;
using ElvaFen.Models.Preference;
using Xamarin.Forms;

namespace ElvaFen.Forms.Models.AppInfo
{
    public static class AppInfo
    {
        public static string VersionName
        {
            get
            {
                return DependencyService.Get<IAppInfo>()?.GetVersionName() ?? "0";
            }
        }

        public static string VersionCode
        {
            get
            {
                return DependencyService.Get<IAppInfo>()?.GetVersionCode() ?? "0";
            }
        }

        /// <summary>
        /// Newers the then last launch version.
        /// </summary>
        /// <returns><c>true</c> if newer then last launch version; otherwise, <c>false</c>.</returns>
        public static bool NewerThenLastLaunchVersion()
        {
            var result = false;
            const string versionDefault = "0.1";

            var lastLaunch = DependencyService.Get<IPreference>()?.GetString("RecentLaunchVersion", null) ?? versionDefault;
            // Version needs at least a major.minor form such as "1.2"; the "0.1" default gives
            // both sides a parseable value when nothing is stored.
            var version = new Version(lastLaunch);
            var current = new Version(DependencyService.Get<IAppInfo>()?.GetVersionName() ?? versionDefault);

            // Strictly greater only. Stored 1.2 and current 1.10 returns true, because components
            // compare numerically, while equal versions return false.
            if (0 < current.CompareTo(version))
            {
                result = true;
            }

            return result;
        }
    }
}
