/*
 * Links to the external CPIS app: checks whether any installed activity handles its photo URL
 * scheme, opens its store page, and sends a set of image files to its activity through an explicit
 * ActionSendMultiple intent. Files are exposed as content URIs from the SPLProvider FileProvider
 * with read permission granted, and the target is launched for a result from the current activity
 * held by SPLApplication. The check and store methods turn failures into status or boolean
 * results, while OpenCPIS logs and rethrows them.
 */
using System;
using System.IO;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Java.IO;
using Java.Net;
using Java.Util;
using Android.Provider;
using ElvaFen.Forms.Models.ApplicationLink;
using ElvaFen.Forms.Models.PrintHistory;
using ElvaFen.Models.Log;

[assembly: Xamarin.Forms.Dependency(typeof(ElvaFen.Droid.Models.ApplicationLink.ApplicationLinkManager))]

namespace ElvaFen.Droid.Models.ApplicationLink
{
    public class ApplicationLinkManager : IApplicationLinkManager
    {
        /// <summary>
        /// Passed to StartActivityForResult so the activity's result handler can tell the CPIS
        /// return apart.
        /// </summary>
        public const int RequestCodeCPIS = 1;

        private const string PackageNameCPIS = "jp.co.canon.bsd.ad.pixmaprint";
        private const string ClassNameCPIS = "jp.co.canon.bsd.ad.pixmaprint.EulaActivity";
        private const string URLSchemeCPISPhotos = "canonij1photos://";
        private const string StoreURLCPIS = "market://details?id=jp.co.canon.bsd.ad.pixmaprint";

        public Task<CanOpenApplicationStatus> CanOpenApplication(LinkApplication app)
        {
            // Only CPIS is checked; any other app stays Invalid, as does any exception thrown by
            // the query.
            var result = CanOpenApplicationStatus.Invalid;
            try
            {
                PackageManager pm = global::Android.App.Application.Context.PackageManager;
                if (app == LinkApplication.CPIS)
                {
                    var cpis = Android.Net.Uri.Parse(URLSchemeCPISPhotos);
                    var intent = new Intent(Android.Content.Intent.ActionSendMultiple, cpis);
                    // MatchAll asks the package manager not to filter the results, so Can only
                    // means some handler is registered for the scheme.
                    if (pm.QueryIntentActivities(intent, PackageInfoFlags.MatchAll).Count > 0)
                    {
                        result = CanOpenApplicationStatus.Can;
                    }
                    else
                    {
                        result = CanOpenApplicationStatus.Canot;
                    }
                }
            }
            catch
            {
                result = CanOpenApplicationStatus.Invalid;
            }
            return Task.FromResult(result);
        }

        public Task<bool> OpenApplicationStore(LinkApplication app)
        {
            var result = true;
            try
            {
                // For any app other than CPIS url stays null; every exception, including one from
                // a null current activity, is caught and returned as false.
                string url = null;
                if (app == LinkApplication.CPIS)
                {
                    url = StoreURLCPIS;
                }
                var uri = Android.Net.Uri.Parse(url);
                var intent = new Intent(Intent.ActionView, uri);

                (global::Android.App.Application.Context as SPLApplication).CurrentActivity.StartActivity(intent);

            }
            catch
            {
                result = false;
            }
            return Task.FromResult(result);

        }

        /// <summary>
        /// URIs are built first and any failure there is logged and rethrown; cancellation is then
        /// checked once more before the intent is sent. A null array throws ArgumentNullException
        /// here, an empty one inside GetExtraFilesURI.
        /// </summary>
        public void OpenCPIS(HistoryImage[] images, CancellationToken? cancelToken = null)
        {
            if (images == null)
            {
                throw new System.ArgumentNullException(nameof(images));
            }

            Android.Net.Uri[] fileURI = null;
            try
            {
                fileURI = GetExtraFilesURI(images, cancelToken);
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
                throw;
            }

            try
            {
                cancelToken?.ThrowIfCancellationRequested();

                var shareIntent = new Intent(Android.Content.Intent.ActionSendMultiple);
                shareIntent.SetType(Common.ImageUtils.MimeTypeJPEG);

                var arrayList = new global::Java.Util.ArrayList();
                foreach (var f in fileURI)
                {
                    arrayList.Add(f);
                }
                shareIntent.PutExtra(Android.Content.Intent.ExtraStream, arrayList);

                // ReadできるようにFLAGを設定する
                shareIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                shareIntent.AddFlags(ActivityFlags.MultipleTask);
                // The explicit package and activity class bypass the chooser, so starting fails
                // with an exception, logged and rethrown, when CPIS is not installed.
                shareIntent.SetClassName(PackageNameCPIS, ClassNameCPIS);

                (global::Android.App.Application.Context as SPLApplication).CurrentActivity.StartActivityForResult(shareIntent, RequestCodeCPIS);
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
                throw;
            }
        }

        /// <summary>
        /// Converts each image path into a content URI through FileProvider with authority
        /// SPLProvider, which must match the provider declared in the manifest; a path outside that
        /// provider's configured paths throws. Cancellation is checked before each file, and the
        /// first error fails the whole batch.
        /// </summary>
        private Android.Net.Uri[] GetExtraFilesURI(ElvaFen.Models.Common.IBaseImage[] images, CancellationToken? cancelToken = null)
        {
            Android.Net.Uri[] fileURIArray = null;
            if (images == null || images.Length == 0)
            {
                throw new System.ArgumentNullException(nameof(images));
            }
            try
            {
                var fileURIList = new List<Android.Net.Uri>(0);
                foreach (var img in images)
                {
                    cancelToken?.ThrowIfCancellationRequested();
                    var imageFile = new Java.IO.File(img.Path);
                    var uriForFile = Android.Support.V4.Content.FileProvider.GetUriForFile(global::Android.App.Application.Context, "SPLProvider", imageFile);
                    fileURIList.Add(uriForFile);
                }
                fileURIArray = fileURIList.ToArray();
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
                throw;
            }


            return fileURIArray;
        }
    }
}
