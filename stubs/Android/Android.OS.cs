// Stand-in of Mono.Android's Android.OS, Android.Net, Android.Runtime, Android.Util, Android.Text, Android.Media,
// Android.Database, Android.Provider, Android.Manifest and Android.Resource: only the members ElvaFen.Droid calls.
// MediaStore lists the image files under the device's external storage (their real sizes and MIME types, read
// through SkiaSharp) and honours the selection and sort order the caller passes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.StandIn;
using SkiaSharp;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        P = 28,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in device runs Android 9 (API 28): runtime permissions, no scoped storage.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public static string DirectoryDocuments => "Documents";

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.Current.StorageDir);

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(Device.Current.StorageDir, type));
    }

    public class OperationCanceledException : Java.Lang.RuntimeException
    {
        public OperationCanceledException() : base("The operation has been canceled.")
        {
        }
    }

    public sealed class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }

        public void Cancel() => IsCanceled = true;

        public void ThrowIfCanceled()
        {
            if (IsCanceled)
            {
                throw new OperationCanceledException();
            }
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _text;

        Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new NullReferenceException(nameof(uriString)));

        public string Scheme => _text.Contains(':') ? _text.Substring(0, _text.IndexOf(':')) : null;

        public override string ToString() => _text;
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        /// <summary>The ids are the designer's constants here; nothing to update.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; internal set; }
        public int WidthPixels { get; internal set; }
        public int HeightPixels { get; internal set; }
    }
}

namespace Android.Text
{
    public static class TextUtils
    {
        public sealed class TruncateAt : Java.Lang.Object
        {
            TruncateAt()
            {
            }

            public static TruncateAt End { get; } = new TruncateAt();
        }
    }
}

namespace Android.Media
{
    public static class MediaScannerConnection
    {
        public interface IOnScanCompletedListener
        {
            void OnScanCompleted(string path, Android.Net.Uri uri);
        }

        /// <summary>The stand-in media store reads external storage as it is, so every file is already scanned.</summary>
        public static void ScanFile(Android.Content.Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            // Listeners are called at once, on the caller's thread and with a null Uri, before
            // ScanFile returns, and the context and MIME types are ignored. Android calls them
            // later from its scanner with the scanned file's content Uri.
            foreach (var path in paths)
            {
                callback?.OnScanCompleted(path, null);
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        long GetLong(int columnIndex);
        int GetInt(int columnIndex);
        string GetString(int columnIndex);
        void Close();
    }

    /// <summary>A cursor over rows held in memory.</summary>
    class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] _columns;
        readonly IList<object[]> _rows;
        int _position = -1;

        public MatrixCursor(string[] columns, IList<object[]> rows)
        {
            _columns = columns;
            _rows = rows;
        }

        public bool MoveToNext() => ++_position < _rows.Count;
        public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);
        public long GetLong(int columnIndex) => Convert.ToInt64(_rows[_position][columnIndex]);
        public int GetInt(int columnIndex) => Convert.ToInt32(_rows[_position][columnIndex]);
        public string GetString(int columnIndex) => _rows[_position][columnIndex]?.ToString();
        public void Close() => _position = _rows.Count;
    }
}

namespace Android.Provider
{
    public enum ThumbnailKind
    {
        MiniKind = 1,
        FullScreenKind = 2,
        MicroKind = 3,
    }

    public static class MediaStore
    {
        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");
            }

            public static class Thumbnails
            {
                /// <summary>MINI_KIND fits the image into 512x384, MICRO_KIND crops its centre to 96x96, as Android's store does.</summary>
                public static Android.Graphics.Bitmap GetThumbnail(Android.Content.ContentResolver cr, long origId, ThumbnailKind kind, Android.Graphics.BitmapFactory.Options options)
                {
                    var image = Android.Content.ContentResolver.Images().FirstOrDefault(i => i.Id == origId);
                    using (var source = image == null ? null : SKBitmap.Decode(image.Path))
                    {
                        if (source == null)
                        {
                            return null;
                        }
                        if (kind == ThumbnailKind.MicroKind)
                        {
                            var side = Math.Min(source.Width, source.Height);
                            var crop = new SKRectI((source.Width - side) / 2, (source.Height - side) / 2, (source.Width + side) / 2, (source.Height + side) / 2);
                            return Android.Graphics.Bitmap.Draw(96, 96, c => c.DrawBitmap(source, crop, new SKRect(0, 0, 96, 96)));
                        }
                        var scale = Math.Min(512f / Math.Max(source.Width, source.Height), 384f / Math.Min(source.Width, source.Height));
                        scale = Math.Min(scale, 1f);
                        var w = Math.Max(1, (int)(source.Width * scale));
                        var h = Math.Max(1, (int)(source.Height * scale));
                        return Android.Graphics.Bitmap.Draw(w, h, c => c.DrawBitmap(source, new SKRect(0, 0, w, h)));
                    }
                }
            }
        }
    }
}

namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        internal sealed class Image
        {
            public long Id;
            public string Path;
            public int Width;
            public int Height;
            public string MimeType;
            public long DateAdded;
        }

        static readonly string[] Columns = { "_id", "_data", "width", "height", "mime_type", "date_added" };

        /// <summary>The image files under external storage, as the media store indexes them; an id is a hash of the file's path.</summary>
        internal static IEnumerable<Image> Images()
        {
            var root = Device.Current.StorageDir;
            foreach (var path in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal))
            {
                using (var codec = SKCodec.Create(path))
                {
                    if (codec == null)
                    {
                        continue;
                    }
                    // date_added is the file's last write time here. Android's store records when
                    // it indexed the file.
                    yield return new Image
                    {
                        Id = Hash(Path.GetRelativePath(root, path)),
                        Path = path,
                        Width = codec.Info.Width,
                        Height = codec.Info.Height,
                        MimeType = "image/" + codec.EncodedFormat.ToString().ToLowerInvariant(),
                        DateAdded = new DateTimeOffset(File.GetLastWriteTimeUtc(path)).ToUnixTimeSeconds(),
                    };
                }
            }
        }

        static long Hash(string text)
        {
            ulong hash = 14695981039346656037;
            foreach (var c in text)
            {
                hash = (hash ^ c) * 1099511628211;
            }
            return (long)(hash & long.MaxValue);
        }

        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder, Android.OS.CancellationSignal cancellationSignal)
        {
            if (uri.ToString() != Android.Provider.MediaStore.Images.Media.ExternalContentUri.ToString())
            {
                return null;
            }
            var where = Selection.Parse(selection, selectionArgs);
            var rows = new List<object[]>();
            foreach (var image in Images())
            {
                cancellationSignal?.ThrowIfCanceled();
                var row = new object[] { image.Id, image.Path, image.Width, image.Height, image.MimeType, image.DateAdded };
                if (where(column => row[Array.IndexOf(Columns, column)]))
                {
                    rows.Add(row);
                }
            }
            if (!string.IsNullOrEmpty(sortOrder))
            {
                // Only the first ORDER BY term and its direction are read, and further
                // comma-separated terms that SQLite would apply are ignored. For example,
                // "date_added DESC, _id" splits into "date_added", "DESC," and "_id", and "DESC,"
                // does not match DESC, so the rows stay ascending.
                var order = sortOrder.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var index = Array.IndexOf(Columns, order[0]);
                rows = rows.OrderBy(r => r[index]).ToList();
                if (order.Length > 1 && order[1].Equals("DESC", StringComparison.OrdinalIgnoreCase))
                {
                    rows.Reverse();
                }
            }
            return new Android.Database.MatrixCursor(projection ?? Columns, projection == null ? rows : rows.Select(r => projection.Select(p => r[Array.IndexOf(Columns, p)]).ToArray()).ToList());
        }

        /// <summary>
        /// The SQL WHERE forms a media query uses: "column = ?", "column LIKE ?" (% and _ wildcards), AND, OR and
        /// brackets, with the arguments taking the places of the ? marks in order.
        /// </summary>
        static class Selection
        {
            public static Func<Func<string, object>, bool> Parse(string selection, string[] args)
            {
                if (string.IsNullOrWhiteSpace(selection))
                {
                    return _ => true;
                }
                // Only the forms listed above are understood. Other SQL that SQLite accepts, such
                // as <, IN, NOT or values written into the text instead of as ? arguments, is not.
                var tokens = Regex.Matches(selection, @"\(|\)|\?|=|[A-Za-z_]+").Select(m => m.Value).ToList();
                var position = 0;
                var argIndex = 0;
                Func<Func<string, object>, bool> Or()
                {
                    var left = And();
                    while (position < tokens.Count && tokens[position].Equals("OR", StringComparison.OrdinalIgnoreCase))
                    {
                        position++;
                        var l = left;
                        var r = And();
                        left = row => l(row) || r(row);
                    }
                    return left;
                }
                Func<Func<string, object>, bool> And()
                {
                    var left = Factor();
                    while (position < tokens.Count && tokens[position].Equals("AND", StringComparison.OrdinalIgnoreCase))
                    {
                        position++;
                        var l = left;
                        var r = Factor();
                        left = row => l(row) && r(row);
                    }
                    return left;
                }
                Func<Func<string, object>, bool> Factor()
                {
                    if (tokens[position] == "(")
                    {
                        position++;
                        var inner = Or();
                        position++;
                        return inner;
                    }
                    var column = tokens[position++];
                    var op = tokens[position++];
                    position++;
                    var value = args[argIndex++];
                    if (op.Equals("LIKE", StringComparison.OrdinalIgnoreCase))
                    {
                        // Case is ignored for every letter here. SQLite's built-in LIKE ignores
                        // case only for ASCII letters.
                        var pattern = new Regex("^" + Regex.Escape(value).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        return row => pattern.IsMatch(row(column)?.ToString() ?? "");
                    }
                    return row => row(column)?.ToString() == value;
                }
                return Or();
            }
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    public static class Resource
    {
        public static class Attribute
        {
            public const int StateEnabled = 16842910;
            public const int StatePressed = 16842919;
            public const int StateSelected = 16842913;
        }
    }
}
