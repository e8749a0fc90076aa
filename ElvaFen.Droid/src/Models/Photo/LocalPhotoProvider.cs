/*
 * Lists photos on shared external storage and saves exported layout images there, as the
 * Xamarin.Forms ILocalPhotoProvider dependency. Query asks the MediaStore image provider for JPEG
 * and PNG rows, optionally limited to a path prefix, and wraps each row in a Photo. Either .NET
 * cancellation or the linked Android CancellationSignal stops it. ExportLayoutImage writes a
 * stream to a timestamped file in the export folder from PathEx and asks the media scanner to
 * index it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using Android.Content;
using Android.Database;
using Android.Media;
using Android.OS;
using Android.Provider;
using ElvaFen.Droid.Models.FileAccess;
using ElvaFen.Forms.Models.FileAccess;
using ElvaFen.Forms.Models.Photo;
using ElvaFen.Models.Common;
using ElvaFen.Models.Log;

[assembly: Xamarin.Forms.Dependency(typeof(ElvaFen.Droid.Models.Photo.LocalPhotoProvider))]

namespace ElvaFen.Droid.Models.Photo
{
    public class LocalPhotoProvider
        : ILocalPhotoProvider
    {
        public IEnumerable<PhotoAlbum> EnumAlbums(CancellationToken cancelToken)
        {
            // 外部ストレージをアルバム扱いで取得
            ObservableCollection<PhotoAlbum> albums = null;
            // Exactly one album comes back: the external storage root, with its absolute path as
            // both Id and title.
            using (var root = global::Android.OS.Environment.ExternalStorageDirectory)
            {
                albums = new ObservableCollection<PhotoAlbum>();
                var root_album = new PhotoAlbum
                {
                    Id = root.AbsolutePath,
                    DisplayTitle = root.AbsolutePath
                };
                albums.Add(root_album);
            }

            return albums;
        }

        public IEnumerable<IPhoto> Query(string targetSource, CancellationToken cancelToken)
        {
            // 写真一覧を取得
            ObservableCollection<IPhoto> photos = null;

            using (CancellationSignal cancelSignal = new CancellationSignal())
            {
                // Links the .NET token to the Android signal so cancelling also aborts the content
                // provider query; the link is undone when the query ends.
                var registration = cancelToken.Register(() => cancelSignal?.Cancel());

                ICursor cursor = null;

                try
                {
                    cursor = GetImageCursor(targetSource, Android.App.Application.Context, cancelSignal);
                    // Returns null rather than an empty collection when no cursor comes back,
                    // which includes a query cancelled inside GetImageCursor.
                    if (cursor == null)
                    {
                        return null;
                    }
                    photos = new ObservableCollection<IPhoto>();

                    while (cursor.MoveToNext())
                    {
                        // Cancelling mid-loop throws OperationCanceledException out of Query. The
                        // finally block still closes the cursor.
                        cancelToken.ThrowIfCancellationRequested();

                        // Width and height here are only hints. Photo reads the file bounds itself
                        // when a size is 0, and reads EXIF on first Orientation access.
                        var item = new Photo()
                        {
                            Id = cursor.GetLong(cursor.GetColumnIndex("_id")).ToString(),
                            Path = cursor.GetString(cursor.GetColumnIndex("_data")),
                            Width = cursor.GetInt(cursor.GetColumnIndex("width")),
                            Height = cursor.GetInt(cursor.GetColumnIndex("height")),
                            Orientation = ExifOrientation.Undefined, // 無視してExif取得時に取得する。
                            MimeType = cursor.GetString(cursor.GetColumnIndex("mime_type")),
                        };

                        photos.Add(item);
                    }
                }
                finally
                {
                    // Unregistering first keeps the token from calling Cancel on the signal after
                    // the using block disposes it.
                    registration.Dispose();
                    if (cursor != null)
                    {
                        cursor.Close();
                    }
                    cursor = null;
                }
            }

            return photos;
        }

        public void ExportLayoutImage(Stream stream, CancellationToken cancelToken)
        {
            if (stream == null)
            {
                // A null stream is rejected before any folder is created.
                throw new InvalidDataException("stream");
            }

            try
            {
                var dir = new PathEx().GetDirectoryPath(DirectoryKey.ExportLayouted);
                if (!FileEx.Exists(dir))
                {
                    FileEx.CreateDirectory(dir);
                }
                cancelToken.ThrowIfCancellationRequested();

                var utc = DateTime.UtcNow;
                // The pattern gives 16 digits of UTC time, down to hundredths of a second,
                // followed by ".jpg".
                var fileName = utc.ToString("yyyyMMddHHmmssff") + ".jpg";

                var path = FileEx.UniquePath(System.IO.Path.Combine(dir, fileName));
                // Nothing is written when UniquePath returns null or empty.
                if (!string.IsNullOrEmpty(path))
                {
                    FileEx.CreateFile(path, stream);

                    // Scanning the new file lets the MediaStore, and so Query, list it. The null
                    // callbacks mean the caller gets no notice of when the scan ends.
                    MediaScannerConnection.ScanFile(global::Android.App.Application.Context, new string[]
                    {
                        path
                    }, null, null);
                }
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
                // The failure is logged and then rethrown unchanged to the caller.
                throw;
            }
        }

        private ICursor GetImageCursor(string targetSource, Context context, CancellationSignal cancelSignal)
        {
            ICursor cursor = null;

            // ContentProviderでは拡張子での検索ができない為MINE-TYPEで検索条件を指定する。
            // MINE-TYPEと実際の拡張子が違う場合があるため、プリンター側やクラウド側でもう一度検査し弾く。
            var uri = MediaStore.Images.Media.ExternalContentUri;
            var selection = "mime_type = ?";
            // With a targetSource of "/sdcard/DCIM", the selection becomes "(mime_type = ? OR
            // mime_type = ?) AND _data LIKE ?" with the arguments "image/jpeg", "image/png" and
            // "/sdcard/DCIM%".
            selection = selection + " OR " + selection;
            var selectionArgs = new List<string> { "image/jpeg", "image/png" };
            if (!string.IsNullOrEmpty(targetSource))
            {
                var path = "_data LIKE ?";
                selection = "(" + selection + ") AND " + path;
                // The trailing % turns the path into a prefix match on the file path column.
                selectionArgs.Add(targetSource + "%");
            }
            // Rows come oldest first, by the time the media store added them.
            var sortOrder = "date_added ASC";

            try
            {
                // A null context or resolver yields a null cursor. An Android cancellation is
                // logged and also leaves the cursor null.
                cursor = context?.ContentResolver?.Query(uri, null, selection, selectionArgs.ToArray(), sortOrder, cancelSignal);
            }
            catch (Android.OS.OperationCanceledException e)
            {
                DebugLog.Error(this, e);
            }

            return cursor;
        }
    }
}
