// Stand-in of Xamarin.Android.Support (Compat, Core.Utils, v7.RecyclerView, Exif): only the members ElvaFen.Droid
// calls. Runtime permissions: the system dialog's answer comes from the device state (granted unless the state
// says "deny <permission>", or the manifest does not declare it), and reaches the activity's
// OnRequestPermissionsResult on the main thread. FileProvider makes content:// URIs from the paths resource its
// provider class names (ElvaFen.Droid's xml/filepaths). ExifInterface reads the orientation through SkiaSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.StandIn;
using SkiaSharp;

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        /// <summary>True once the user has denied the permission in the system dialog.</summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) =>
            Device.Current.Has("asked", permission) && !Device.Current.Has("granted", permission);

        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var device = Device.Current;
            var results = permissions.Select(p =>
            {
                var granted = device.Has("granted", p) || (activity.PackageManager.Declares(p) && !device.Has("deny", p));
                if (!device.Has("asked", p))
                {
                    device.AddState("asked " + p);
                }
                if (granted && !device.Has("granted", p))
                {
                    device.AddState("granted " + p);
                }
                return granted ? Permission.Granted : Permission.Denied;
            }).ToArray();
            MainThread.Instance.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// Only a "granted" line in the device state counts here. A declared permission therefore
        /// reads Denied until it has been requested, whereas Android grants normal permissions at
        /// install.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Device.Current.Has("granted", permission) ? Permission.Granted : Permission.Denied;
    }

    public class FileProvider : ContentProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var provider = context.GetType().Assembly.GetTypes()
                .FirstOrDefault(t => t.GetCustomAttribute<ContentProviderAttribute>()?.Authorities.Contains(authority) == true)
                ?? throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            var paths = provider.GetCustomAttributes<MetaDataAttribute>().First(m => m.Name == "android.support.FILE_PROVIDER_PATHS").Resource;
            var target = Path.GetFullPath(file.AbsolutePath);
            // The first root in document order that contains the file wins, whereas FileProvider
            // picks the longest matching root. Root kinds other than these three, such as
            // external-files-path, are skipped, though FileProvider supports them.
            foreach (var root in XDocument.Load(ResourceTable.File(paths)).Root.Elements())
            {
                var baseDir = root.Name.LocalName switch
                {
                    "files-path" => Device.Current.FilesDir,
                    "cache-path" => Device.Current.CacheDir,
                    "external-path" => Device.Current.StorageDir,
                    _ => null,
                };
                if (baseDir == null)
                {
                    continue;
                }
                var dir = Path.GetFullPath(Path.Combine(baseDir, (string)root.Attribute("path") ?? ""));
                if (target.StartsWith(dir.TrimEnd('/') + "/", StringComparison.Ordinal))
                {
                    var relative = target.Substring(dir.TrimEnd('/').Length + 1);
                    var encoded = string.Join("/", relative.Split('/').Select(Uri.EscapeDataString));
                    return Android.Net.Uri.Parse($"content://{authority}/{Uri.EscapeDataString((string)root.Attribute("name"))}/{encoded}");
                }
            }
            throw new ArgumentException("Failed to find configured root that contains " + target);
        }
    }
}

namespace Android.Support.Media
{
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const int OrientationUndefined = 0;
        public const int OrientationNormal = 1;
        public const int OrientationFlipHorizontal = 2;
        public const int OrientationRotate180 = 3;
        public const int OrientationFlipVertical = 4;
        public const int OrientationTranspose = 5;
        public const int OrientationRotate90 = 6;
        public const int OrientationTransverse = 7;
        public const int OrientationRotate270 = 8;

        readonly int? _orientation;

        public ExifInterface(string filename)
        {
            using (var codec = SKCodec.Create(filename) ?? throw new Java.IO.IOException(filename))
            {
                // SkiaSharp's origin values are the EXIF orientation values.
                _orientation = (int)codec.EncodedOrigin;
            }
        }

        /// <summary>
        /// Any tag other than the orientation gives the default here, unlike ExifInterface, which
        /// reads the named tag from the file.
        /// </summary>
        public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation ? _orientation ?? defaultValue : defaultValue;
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Throwable
    {
        public IOException(string message) : base(message)
        {
        }
    }
}

namespace Android.Support.V7.Widget
{
    using Android.Views;

    /// <summary>Lays out one item view per adapter item (no recycling), bound in order; nothing is drawn.</summary>
    public class RecyclerView : ViewGroup
    {
        Adapter _adapter;
        readonly List<ViewHolder> _holders = new List<ViewHolder>();

        public RecyclerView(Context context) : base(context)
        {
        }

        public LayoutManager GetLayoutManager() => _layoutManager;
        LayoutManager _layoutManager;

        public void SetLayoutManager(LayoutManager layout) => _layoutManager = layout;

        public void SetAdapter(Adapter adapter)
        {
            _adapter = adapter;
            // A null adapter throws here, whereas RecyclerView accepts null to clear its adapter.
            adapter.Owner = this;
            Relayout();
        }

        public void ScrollToPosition(int position)
        {
            FirstVisiblePosition = position;
        }

        /// <summary>Stand-in only: the position last scrolled to.</summary>
        public int FirstVisiblePosition { get; private set; }

        internal void Relayout()
        {
            RemoveAllViews();
            var count = _adapter?.ItemCount ?? 0;
            for (var position = 0; position < count; position++)
            {
                if (_holders.Count <= position)
                {
                    _holders.Add(_adapter.OnCreateViewHolder(this, 0));
                }
                var holder = _holders[position];
                holder.AdapterPosition = position;
                _adapter.OnBindViewHolder(holder, position);
                AddView(holder.ItemView);
            }
            _holders.RemoveRange(count, _holders.Count - count);
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Owner { get; set; }

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            /// <summary>
            /// The rebind happens at once here, while RecyclerView only requests a layout pass.
            /// </summary>
            public void NotifyDataSetChanged() => Owner?.Relayout();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            public View ItemView { get; }

            public int AdapterPosition { get; internal set; } = -1;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }
    }

    public class GridLayoutManager : RecyclerView.LayoutManager
    {
        /// <summary>
        /// Any span count is accepted and none of them arranges the items, unlike
        /// GridLayoutManager, which throws for a span count below one.
        /// </summary>
        public GridLayoutManager(Context context, int spanCount)
        {
            SpanCount = spanCount;
        }

        public int SpanCount { get; set; }
    }
}
