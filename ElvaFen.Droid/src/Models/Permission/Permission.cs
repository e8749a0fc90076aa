/*
 * Maps the shared storage permission group to Android's read and write external-storage
 * permissions, and checks, explains or requests them against the current activity.
 * RequestPermissionsAsync stores a TaskCompletionSource, calls ActivityCompat.RequestPermissions
 * and awaits it, so the activity must forward its OnRequestPermissionsResult callback to this
 * object, reachable through Instance once Initialize has run. Groups with no mapping are treated
 * as needing no runtime permission and report Granted, while a missing context or activity reports
 * Unknown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using ElvaFen.Models.Common;
using ElvaFen.Models.Permission;

[assembly: Xamarin.Forms.Dependency(typeof(ElvaFen.Droid.Models.Permission.Permission))]

namespace ElvaFen.Droid.Models.Permission
{
    public class Permission : IPermissions
    {
        /// <summary>
        /// Set by Initialize on the first instance only; later calls keep the existing one, and it
        /// stays null until Initialize is called.
        /// </summary>
        private static Permission _instance;
        private const int PermissionCode = 1;

        /// <summary>
        /// Holds the completion for the most recent request; a new request replaces it, and the
        /// result callback completes whichever is current.
        /// </summary>
        private TaskCompletionSource<(PermissionGroup Permission, PermissionStatus Status)> _completionSource;

        /// <summary>Permission実体</summary>
        public static Permission Instance
        {
            get
            {
                return _instance;
            }
        }

        public void Initialize()
        {
            if (_instance == null)
            {
                _instance = this;
            }
        }

        /// <summary>
        /// Returns true if Android wants a rationale for any permission in the group; unmapped
        /// groups, a missing context or a non-activity give false.
        /// </summary>
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(IContextService context, PermissionGroup permission)
        {
            var manifestName = GetManifestNames(permission);
            if (context == null || manifestName == null || manifestName.Count == 0)
            {
                return Task.FromResult(false);
            }

            var activity = context.Current as Activity;
            if (activity == null)
            {
                return Task.FromResult(false);
            }

            var showRequest = false;
            foreach (var item in manifestName)
            {
                if (ActivityCompat.ShouldShowRequestPermissionRationale(activity, item))
                {
                    showRequest = true;
                }
            }
            return Task.FromResult(showRequest);
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(IContextService context, PermissionGroup permission)
        {
            var manifestName = GetManifestNames(permission);
            if (manifestName == null)
            {
                return Task.FromResult(PermissionStatus.Granted);
            }

            if (context == null ||
                 manifestName.Count == 0)
            {
                return Task.FromResult(PermissionStatus.Unknown);
            }

            var activity = context.Current as Activity;
            if (activity == null)
            {
                return Task.FromResult(PermissionStatus.Unknown);
            }

            // Starts Granted and becomes Denied if any permission is missing; below API 23 (M)
            // permissions are granted at install, so no check is made and the result stays
            // Granted.
            var status = PermissionStatus.Granted;
            foreach (var item in manifestName)
            {
                if (BuildVersionCodes.M <= Build.VERSION.SdkInt)
                {
                    if (ContextCompat.CheckSelfPermission(activity, item) != Android.Content.PM.Permission.Granted)
                    {
                        status = PermissionStatus.Denied;
                    }
                }
            }
            return Task.FromResult(status);
        }

        public async Task<PermissionStatus> RequestPermissionsAsync(IContextService context, PermissionGroup permission)
        {
            var manifestName = GetManifestNames(permission);
            if (manifestName == null)
            {
                return PermissionStatus.Granted;
            }

            if (context == null ||
                manifestName.Count == 0)
            {
                return PermissionStatus.Unknown;
            }

            var activity = context.Current as Activity;
            if (activity == null)
            {
                return PermissionStatus.Unknown;
            }

            // Created before RequestPermissions so the result callback finds it;
            // ConfigureAwait(false) lets the continuation run off the calling context.
            _completionSource = new TaskCompletionSource<(PermissionGroup Permission, PermissionStatus Status)>();
            ActivityCompat.RequestPermissions(activity, manifestName.ToArray(), PermissionCode);

            var result = await _completionSource.Task.ConfigureAwait(false);
            return result.Status;
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            // A cancelled task or a missing source also lands here; TrySetResult does nothing on a
            // task that is already finished.
            if (requestCode != PermissionCode ||
                _completionSource == null ||
                _completionSource.Task.Status == TaskStatus.Canceled)
            {
                // A mismatched code still ends the pending request as Unknown, so the awaiter is
                // not left hanging.
                _completionSource?.TrySetResult((PermissionGroup.Unknown, PermissionStatus.Unknown));
                return;
            }

            // The group is taken from the first permission name only, which is enough since
            // Storage is the only group that maps to several names.
            var permissionGroup = permissions.Length > 0 ? GetPermissionGroupForManifestName(permissions[0]) : PermissionGroup.Unknown;

            // An empty result array, which Android sends when the request is interrupted, leaves
            // Unknown.
            var grantedResult = PermissionStatus.Unknown;
            // [Granted, Granted] gives Granted; [Granted, Denied] stops at the second entry with
            // Denied.
            for (int i = 0; i < grantResults.Length; i++)
            {
                var result = grantResults[i];
                if (result == Android.Content.PM.Permission.Granted)
                {
                    grantedResult = PermissionStatus.Granted;
                }
                else
                {
                    // One denial marks the whole group Denied.
                    grantedResult = PermissionStatus.Denied;
                    break;
                }
            }
            _completionSource.TrySetResult((permissionGroup, grantedResult));
        }

        /// <summary>
        /// Only Storage maps to permissions; every other group returns null.
        /// </summary>
        private List<string> GetManifestNames(PermissionGroup permissionGroup)
        {
            var manifestName = new List<string>();

            if (permissionGroup == PermissionGroup.Storage)
            {
                manifestName.Add(global::Android.Manifest.Permission.ReadExternalStorage);
                manifestName.Add(global::Android.Manifest.Permission.WriteExternalStorage);
            }
            else
            {
                // Null means no runtime permission applies, unlike an empty list, which callers
                // treat as Unknown.
                manifestName = null;
            }

            return manifestName;
        }

        /// <summary>
        /// Reverse of GetManifestNames: either storage permission maps to Storage, anything else to
        /// Unknown.
        /// </summary>
        private static PermissionGroup GetPermissionGroupForManifestName(string permission)
        {
            var group = PermissionGroup.Unknown;
            if (permission == global::Android.Manifest.Permission.ReadExternalStorage ||
                permission == global::Android.Manifest.Permission.WriteExternalStorage)
            {
                group = PermissionGroup.Storage;
            }
            else
            {
                group = PermissionGroup.Unknown;
            }
            return group;
        }
    }
}
