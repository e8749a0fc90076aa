/*
 * Chooses a BitmapFactory sample size from the sizes an image will be drawn at, decodes files or
 * named drawable resources, creates blank or transformed bitmaps, and encodes a bitmap,
 * transformed if needed, into a JPEG memory stream. Each decode and bitmap creation goes through
 * RetryOutOfMemory, which checks the cancellation token before each attempt and, on a Java
 * OutOfMemoryError, runs both garbage collectors and tries again. A cancelled token yields null
 * instead of an exception, so callers must handle null bitmaps; CreateJpegStream turns that null
 * into a null stream.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Java.Lang;
using ElvaFen.Models.Log;

namespace ElvaFen.Droid.Common
{
    static class ImageUtils
    {
        public const string MimeTypeJPEG = "image/jpeg";
        public const string MimeTypePNG = "image/png";

        private const int RetryCount = 2;
        private const int ThresholdPixel = 500;      // サムネイル間引き時の下限Pixel数

        /// <summary>
        /// Each entry gives either an explicit size or, when that size is empty, a matrix whose
        /// mapping of the source rectangle supplies the size; entries with no positive size are
        /// ignored. isInner picks the fit-inside scale instead of the cover scale, and the largest
        /// scale over all entries wins, so the sample keeps enough pixels for the biggest use.
        /// </summary>
        public static int CalcNecessarySampleSize(int sourceWidth, int sourceHeight, System.Collections.Generic.IEnumerable<Tuple<global::System.Drawing.Size, Matrix>> sizeInfos, bool isInner)
        {
            var requiredScale = 0.0;

            var sizeCount = sizeInfos?.Count() ?? 0;
            for (var index = 0; index < sizeCount; index++)
            {
                var sizeInfo = sizeInfos.ElementAt(index);
                int width = -1, height = -1;
                if (!sizeInfo.Item1.IsEmpty)
                {
                    width = sizeInfo.Item1.Width;
                    height = sizeInfo.Item1.Height;
                }
                else if (sizeInfo.Item2 != null)
                {
                    var rect = new RectF();
                    sizeInfo.Item2.MapRect(rect, new RectF(0, 0, sourceWidth, sourceHeight));
                    width = (int)rect.Width();
                    height = (int)rect.Height();
                }

                if (width > 0 && height > 0)
                {
                    var swapSizeDirenction = IsSwapSizeDirection(sizeInfo.Item2);
                    if (isInner)
                    {
                        requiredScale = System.Math.Max(requiredScale, CalcInnerScale(width, height, sourceWidth, sourceHeight, swapSizeDirenction));
                    }
                    else
                    {
                        requiredScale = System.Math.Max(requiredScale, CalcBoundingScale(width, height, sourceWidth, sourceHeight, swapSizeDirenction));
                    }
                }
            }

            // A scale of 0.3 gives floor(1/0.3)=3; scales at or above 1 give 1, as does an empty
            // or null list, since requiredScale then stays 0.
            var sampleSize = requiredScale > 0 ? (int)System.Math.Max(System.Math.Floor(1d / requiredScale), 1.0) : 1;

            // Backs off one step if both sampled sides would fall under 500 px: a 1200x900 source
            // at 3 would be 400x300, so 2 is used instead, giving 600x450.
            if (sampleSize > 1 && sourceWidth / sampleSize < ThresholdPixel && sourceHeight / sampleSize < ThresholdPixel)
            {
                sampleSize--;
            }

            return sampleSize;
        }

        /// <summary>
        /// The X unit vector is mapped without translation; any result with a vertical component
        /// counts as swapped, so a 45° rotation or a vertical skew also returns true, while 180°
        /// does not.
        /// </summary>
        public static bool IsSwapSizeDirection(Matrix matrix)
        {
            if (matrix != null && !matrix.IsIdentity)
            {
                // 90°傾いているかを判定するためにX方向のベクトルをチェック
                var mapVectors = new float[] { 1, 0 };
                matrix.MapVectors(mapVectors);
                return mapVectors[1] != 0;
            }
            return false;
        }

        public static float CalcBoundingScale(int targetWidth, int targetHeight, int sourceWidth, int sourceHeight, bool isSwapSizeDirenction)
        {
            if (targetWidth <= 0 || targetHeight <= 0 || sourceWidth <= 0 || sourceHeight <= 0)
            {
                throw new System.ArgumentException(nameof(ImageUtils) + "." + nameof(CalcBoundingScale));
            }
            var targetSizeW = isSwapSizeDirenction ? sourceHeight : sourceWidth;
            var targetSizeH = isSwapSizeDirenction ? sourceWidth : sourceHeight;
            // Cover scale: a 400x300 target on an 800x800 source gives max(0.5, 0.375)=0.5. When
            // swapped, the source sides are exchanged so the comparison is made after rotation.
            return System.Math.Max(targetWidth / (float)targetSizeW, targetHeight / (float)targetSizeH);
        }

        public static float CalcInnerScale(int targetWidth, int targetHeight, int sourceWidth, int sourceHeight, bool isSwapSizeDirenction)
        {
            if (targetWidth <= 0 || targetHeight <= 0 || sourceWidth <= 0 || sourceHeight <= 0)
            {
                throw new System.ArgumentException(nameof(ImageUtils) + "." + nameof(CalcInnerScale));
            }
            var targetSizeW = isSwapSizeDirenction ? sourceHeight : sourceWidth;
            var targetSizeH = isSwapSizeDirenction ? sourceWidth : sourceHeight;
            // Fit-inside scale: the same 400x300 target on 800x800 gives min(0.5, 0.375)=0.375.
            return System.Math.Min(targetWidth / (float)targetSizeW, targetHeight / (float)targetSizeH);
        }

        /// <summary>
        /// Returns a stream positioned at 0 that the caller must dispose, or null when source is
        /// null, encoding fails or a cancelled token stops the transform. JPEG quality is fixed at
        /// 100.
        /// </summary>
        public static MemoryStream CreateJpegStream(Bitmap source, Matrix matrix, bool filter, CancellationToken cancelToken)
        {
            if (source == null)
            {
                return null;
            }

            var stream = new MemoryStream();
            var success = false;
            try
            {
                if (matrix == null || matrix.IsIdentity)
                {
                    success = source.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                }
                else
                {
                    // The transformed copy is disposed right after encoding; the source bitmap
                    // stays with the caller.
                    using (var affineImg = CreateAffineBitmap(source, matrix, filter, cancelToken))
                    {
                        success = affineImg?.Compress(Bitmap.CompressFormat.Jpeg, 100, stream) ?? false;
                    }
                }
            }
            finally
            {
                // Runs on exceptions too, so a throwing transform or Compress does not leave the
                // stream open; the exception still propagates.
                if (!success)
                {
                    stream.Dispose();
                    stream = null;
                }
                stream?.Seek(0, SeekOrigin.Begin);
            }
            return stream;
        }

        public static Bitmap DecodeFile(string pathName, BitmapFactory.Options options, CancellationToken cancelToken)
        {
            return RetryOutOfMemory(() => BitmapFactory.DecodeFile(pathName, options), cancelToken);
        }

        public static Bitmap DecodeResourceIdString(string idString, BitmapFactory.Options options, CancellationToken cancelToken)
        {
            return RetryOutOfMemory(() =>
            {
                //ID取得
                var resId = GetImageResourceId(idString);
                // An unknown resource name yields null, which is returned without retrying.
                if (resId != null)
                {
                    return BitmapFactory.DecodeResource(Application.Context.Resources, resId.Value, options);
                }
                return null;
            }, cancelToken);
        }

        public static Bitmap CreateAffineBitmap(Bitmap source, Matrix matrix, bool filter, CancellationToken cancelToken)
        {
            return RetryOutOfMemory(() => Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, filter), cancelToken);
        }

        public static Bitmap CreateBitmap(int width, int height, CancellationToken cancelToken)
        {
            return RetryOutOfMemory(() => Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888), cancelToken);
        }

        private delegate T ActionDelegate<out T>();

        /// <summary>
        /// retryCount starts at 2 and is tested before decrementing, so up to four attempts are
        /// made; the fourth failure becomes a System.OutOfMemoryException carrying the Java
        /// message. Only OutOfMemoryError is caught; other exceptions pass straight through.
        /// </summary>
        private static T RetryOutOfMemory<T>(ActionDelegate<T> retryDelegate, CancellationToken cancelToken)
        {
            var targetWork = default(T);
            var retryCount = RetryCount;
            while (true)
            {
                // Checked before every attempt, so cancellation is noticed between retries but not
                // during an allocation already running.
                if (cancelToken.IsCancellationRequested)
                {
                    DebugLog.Info(null, "Cancellation Requested");
                    return default(T);
                }

                try
                {
                    targetWork = retryDelegate();
                    break;
                }
                catch (Java.Lang.OutOfMemoryError e)
                {
                    DebugLog.Error(null, e, nameof(Java.Lang.OutOfMemoryError));
                    if (retryCount < 0)
                    {
                        throw new System.OutOfMemoryException(e.Message);
                    }
                    else
                    {
                        // GCを呼出して大きく開放されるブロックをスペースを探す
                        JavaSystem.Gc();
                        GC.Collect();
                        retryCount--;
                    }
                }
            }
            return targetWork;
        }

        //Resource.Drawable クラスより Nameにマッチする画像のID路を取得する
        private static int? GetImageResourceId(string idString)
        {
            // Looks up a public field of Resource.Drawable named exactly idString; a missing field
            // gives null.
            return (int?)typeof(Resource.Drawable).GetField(idString)?.GetRawConstantValue();
        }
    }
}
