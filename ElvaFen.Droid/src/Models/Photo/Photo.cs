/*
 * Represents one device image for the shared IPhoto contract and turns it into JPEG streams.
 * Width, Height and Orientation are lazy: a zero size or an Undefined orientation triggers
 * GetExifInfo, which reads the file's bounds and, for JPEG, its EXIF orientation tag. All four
 * load methods serialize on one lock and funnel into LoadImageStream. That method either opens the
 * file unchanged or decodes it with a sample size, scales it, applies an optional orientation
 * matrix and re-encodes it through ImageUtils. LoadThumbnail first tries the stored MediaStore
 * thumbnail for the row Id and falls back to that same path.
 */
using System;
using System.IO;
using System.Threading;
using Android.Graphics;
using Android.Provider;
using Android.Support.Media;
using Android.OS;
using ElvaFen.Droid.Common;
using ElvaFen.Forms.Models.FileAccess;
using ElvaFen.Forms.Models.Photo;
using ElvaFen.Models.Common;
using ElvaFen.Models.Log;
using Size = System.Drawing.Size;
using MediaStore = Android.Provider.MediaStore;
using UriEx = Android.Net.Uri;

namespace ElvaFen.Droid.Models.Photo
{
    public class Photo
        : IPhoto, IBaseImage
    {
        /// <summary>
        /// Bounding squares for the fallback thumbnail: 96 pixels for MicroKind and 512 for
        /// MiniKind.
        /// </summary>
        private const int MaxSizeMicro = 96;
        private const int MaxSizeMini = 512;

        /// <summary>
        /// Serializes the four public load methods on this instance. The property getters run
        /// outside it.
        /// </summary>
        private object _thisLock = new object();

        /// <summary>
        /// Zero means not yet known; the getters then fill the value from the file.
        /// </summary>
        private int _width;
        private int _height;
        private ExifOrientation _orientation;

        public string Id { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Reading Width may open the file. While it is 0, GetExifInfo decodes only the image
        /// bounds, which also fills Height if that is still 0.
        /// </summary>
        public int Width
        {
            get
            {
                if (_width == 0)
                {
                    GetExifInfo();
                }
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        /// <summary>
        /// Same lazy rule as Width. A nonzero Height set by the provider is kept as given.
        /// </summary>
        public int Height
        {
            get
            {
                if (_height == 0)
                {
                    GetExifInfo();
                }
                return _height;
            }
            set
            {
                _height = value;
            }
        }

        public ExifOrientation Orientation
        {
            get
            {
                // The value stays Undefined only until the first lookup, which always replaces it
                // with Normal or a value from the EXIF tag.
                if (_orientation == ExifOrientation.Undefined)
                {
                    GetExifInfo();
                }
                return _orientation;
            }
            set
            {
                _orientation = value;
            }
        }

        public string MimeType { get; set; }

        public double DownloadProgress { get; set; }

        public Action<IPhoto> DownloadStartAction { get; set; }

        public Action<IPhoto> DownloadCompleteAction { get; set; }

        public bool Exists()
        {
            return FileEx.Exists(Path);
        }

        /// <summary>
        /// Orientation correction is optional here. The matrix built for it is disposed in finally
        /// on every path, after both the stored thumbnail and the fallback have used it.
        /// </summary>
        public Stream LoadThumbnail(ThumbnailKind kind, bool correnctOrientation, CancellationToken cancelToken)
        {
            lock (_thisLock)
            {
                Stream stream = null;
                Matrix exifMatrix = null;
                try
                {
                    // サムネイル用ExifMatrixを取得
                    if (correnctOrientation)
                    {
                        exifMatrix = GetCorrectExifMatrix(Orientation);
                    }

                    // サムネイルイメージ取得
                    using (var thumb = MediaStore.Images.Thumbnails.GetThumbnail(Android.App.Application.Context.ContentResolver, Convert.ToInt64(Id), kind, null))
                    {
                        // The thumbnail is looked up by Id, which Convert.ToInt64 must parse as
                        // the MediaStore row id. It is re-encoded with the orientation matrix when
                        // one was built.
                        stream = ImageUtils.CreateJpegStream(thumb, exifMatrix, true, cancelToken);
                    }

                    // サムネイルイメージが取得できなかった場合、データを加工して生成
                    if (stream == null)
                    {
                        // A kind other than Micro or Mini leaves the size empty, so the fallback
                        // returns the full-size image.
                        var targetSize = Size.Empty;
                        if (kind == ThumbnailKind.MicroKind)
                        {
                            targetSize = new Size(MaxSizeMicro, MaxSizeMicro);
                        }
                        else if (kind == ThumbnailKind.MiniKind)
                        {
                            targetSize = new Size(MaxSizeMini, MaxSizeMini);
                        }
                        stream = LoadImageStream(targetSize, true, exifMatrix, cancelToken);
                    }
                }
                finally
                {
                    exifMatrix?.Dispose();
                }

                return stream;
            }
        }

        /// <summary>
        /// Always corrects orientation, unlike LoadImage, and cannot be cancelled.
        /// </summary>
        public Stream LoadThumbnailPreview(Size targetSize)
        {
            lock (_thisLock)
            {
                // ExifMatrixを取得
                using (var exifMatrix = GetCorrectExifMatrix(Orientation))
                {
                    // データを加工して生成
                    return LoadImageStream(targetSize, true, exifMatrix, CancellationToken.None);
                }
            }
        }

        /// <summary>
        /// Full resolution with no orientation matrix. A JPEG that needs no subsampling comes back
        /// as the file itself.
        /// </summary>
        public Stream LoadImage()
        {
            lock (_thisLock)
            {
                // データを加工して生成
                return LoadImageStream(Size.Empty, true, null, CancellationToken.None);
            }
        }

        /// <summary>
        /// Fits within targetSize but keeps the stored orientation, since no matrix is passed.
        /// </summary>
        public Stream LoadImage(Size targetSize)
        {
            lock (_thisLock)
            {
                // データを加工して生成
                return LoadImageStream(targetSize, true, null, CancellationToken.None);
            }
        }

        /// <summary>
        /// Returns null when Path is empty or the file cannot be decoded. isInner picks the fit
        /// rule passed to ImageUtils, both for the sample size and for the final scale.
        /// </summary>
        private Stream LoadImageStream(Size targetSize, bool isInner, Matrix matrix, CancellationToken cancelToken)
        {
            if (string.IsNullOrEmpty(Path))
            {
                return null;
            }

            Stream stream = null;

            var matrixs = new System.Collections.Generic.List<Tuple<Size, Matrix>>();
            // The sample size is computed from the photo's full Width and Height against this
            // single size-and-matrix pair, so reading them here can trigger GetExifInfo.
            matrixs.Add(Tuple.Create(targetSize, matrix));

            // 縮小スケールを取得
            var sampleSize = ImageUtils.CalcNecessarySampleSize(Width, Height, matrixs, isInner);

            // jpeg以外 or サイズ指定あり or 回転あり or 縮小が必要な場合はデータ加工
            if (MimeType == "image/jpeg" && targetSize.IsEmpty && (matrix == null || matrix.IsIdentity) && sampleSize == 1)
            {
                // Fast path: the file is returned unchanged, and the caller owns and must dispose
                // this FileStream.
                stream = new FileStream(Path, FileMode.Open, System.IO.FileAccess.Read);
            }
            else
            {
                // InSampleSize makes the decoder drop pixels by that factor while reading, so a
                // 4000-pixel-wide file at sample size 4 decodes about 1000 wide. The remaining
                // scale is applied afterwards.
                using (var options = new BitmapFactory.Options { InSampleSize = sampleSize })
                using (var photoMatrix = new Matrix())
                using (var bitmap = ImageUtils.DecodeFile(Path, options, cancelToken))
                {
                    if (bitmap == null)
                    {
                        return stream;
                    }

                    // 事前の縮小で調整しきれない分のスケール値を取得
                    var postScale = 1f;
                    // With a target, the scale fits the decoded bitmap to it, with the target
                    // sides swapped when ImageUtils finds that the matrix swaps them. Without a
                    // target, it relates the decoded bitmap back to the photo's own Width and
                    // Height.
                    if (!targetSize.IsEmpty)
                    {
                        var swap = ImageUtils.IsSwapSizeDirection(matrix);
                        if (isInner)
                        {
                            postScale = ImageUtils.CalcInnerScale(
                                targetSize.Width, targetSize.Height,
                                bitmap.Width, bitmap.Height, swap);
                        }
                        else
                        {
                            postScale = ImageUtils.CalcBoundingScale(
                                targetSize.Width, targetSize.Height,
                                bitmap.Width, bitmap.Height, swap);
                        }
                    }
                    else
                    {
                        if (isInner)
                        {
                            postScale = ImageUtils.CalcInnerScale(
                                Width, Height,
                                bitmap.Width, bitmap.Height, false);
                        }
                        else
                        {
                            postScale = ImageUtils.CalcBoundingScale(
                                Width, Height,
                                bitmap.Width, bitmap.Height, false);
                        }
                    }
                    // Scaling is set first and the orientation matrix is concatenated after it, so
                    // the rotation or flip acts on the already scaled image.
                    photoMatrix.PostScale(postScale, postScale);

                    // matrixが指定されていれば行列を結合
                    if (matrix != null)
                    {
                        photoMatrix.PostConcat(matrix);
                    }

                    // 加工したデータからストリームを作成
                    stream = ImageUtils.CreateJpegStream(bitmap, photoMatrix, true, cancelToken);
                }
            }

            return stream;
        }

        /// <summary>
        /// Fills only fields still at their unset value, so a size or orientation given by the
        /// provider is never overwritten.
        /// </summary>
        private void GetExifInfo()
        {
            if (string.IsNullOrEmpty(Path))
            {
                return;
            }

            // 画風情報の補完
            if (_width == 0 || _height == 0)
            {
                using (var options = new BitmapFactory.Options())
                {
                    // With InJustDecodeBounds set, DecodeFile reads only the header and returns no
                    // bitmap, but it still fills OutWidth and OutHeight.
                    options.InJustDecodeBounds = true;
                    BitmapFactory.DecodeFile(Path, options);
                    if (_width == 0)
                    {
                        _width = options.OutWidth;
                    }
                    if (_height == 0)
                    {
                        _height = options.OutHeight;
                    }
                }
            }

            if (_orientation == ExifOrientation.Undefined)
            {
                // Non-JPEG files end as Normal, so their lookup is not repeated.
                _orientation = ExifOrientation.Normal;

                // JPEGのみ判定
                if (MimeType == "image/jpeg")
                {
                    using (var exifInterface = new ExifInterface(Path))
                    {
                        // A JPEG with no orientation tag yields 0, which matches no case in the
                        // conversion. _orientation then goes back to Undefined, and the next
                        // Orientation read repeats this lookup.
                        var orientation = exifInterface.GetAttributeInt(ExifInterface.TagOrientation, 0);
                        _orientation = ConvertToExifOrientaion(orientation);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the eight EXIF tag values to ExifOrientation. Any other value, including 0, gives
        /// Undefined.
        /// </summary>
        private static ExifOrientation ConvertToExifOrientaion(int orientation)
        {
            var result = ExifOrientation.Undefined;
            switch (orientation)
            {
                case ExifInterface.OrientationNormal:
                    result = ExifOrientation.Normal;
                    break;

                case ExifInterface.OrientationFlipHorizontal:
                    result = ExifOrientation.FlipHorizontal;
                    break;

                case ExifInterface.OrientationRotate180:
                    result = ExifOrientation.Rotate180;
                    break;

                case ExifInterface.OrientationFlipVertical:
                    result = ExifOrientation.FlipVertical;
                    break;

                case ExifInterface.OrientationTranspose:
                    result = ExifOrientation.Transpose;
                    break;

                case ExifInterface.OrientationRotate90:
                    result = ExifOrientation.Rotate90;
                    break;

                case ExifInterface.OrientationTransverse:
                    result = ExifOrientation.Transverse;
                    break;

                case ExifInterface.OrientationRotate270:
                    result = ExifOrientation.Rotate270;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds the transform that turns stored pixels upright; Normal and Undefined give the
        /// identity matrix.
        /// </summary>
        private Matrix GetCorrectExifMatrix(ExifOrientation orientation)
        {
            // Post operations apply after what the matrix already holds. So Transpose rotates by
            // 270 degrees and then flips vertically, and Transverse rotates by 90 degrees and then
            // flips vertically.
            var matrix = new Matrix();
            switch (orientation)
            {
                case ExifOrientation.FlipHorizontal:
                    matrix.PostScale(-1, 1);
                    break;
                case ExifOrientation.Rotate180:
                    matrix.PostRotate(180);
                    break;
                case ExifOrientation.FlipVertical:
                    matrix.PostScale(1, -1);
                    break;
                case ExifOrientation.Transpose:
                    matrix.PostRotate(270);
                    matrix.PostScale(1, -1);
                    break;
                case ExifOrientation.Rotate90:
                    matrix.PostRotate(90);
                    break;
                case ExifOrientation.Transverse:
                    matrix.PostRotate(90);
                    matrix.PostScale(1, -1);
                    break;
                case ExifOrientation.Rotate270:
                    matrix.PostRotate(270);
                    break;
            }

            return matrix;
        }
    }
}
