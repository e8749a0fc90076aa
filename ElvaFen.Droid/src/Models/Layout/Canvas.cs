/*
 * Draws filled rectangles and images onto an in-memory bitmap, then writes that bitmap to a
 * caller-supplied stream as JPEG. The constructor creates the bitmap and an Android canvas over
 * it. FillRect and DrawImage paint onto that canvas and check the cancellation token before each
 * item. Save compresses the bitmap into the stream, so it belongs after the drawing calls and
 * before Dispose, which releases the canvas and bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Graphics;
using Android.Graphics.Pdf;
using Color = System.Drawing.Color;
using ImageUtils = ElvaFen.Droid.Common.ImageUtils;
using ElvaFen.Models.Common;
using ElvaFen.Models.Layout;

namespace ElvaFen.Droid.Models.Layout
{
    public class Canvas : ICanvas
    {
        private CancellationToken _cancelToken;
        private Stream _stream;
        private Bitmap _destination;
        private Android.Graphics.Canvas _canvas;
        private bool _disposed;


        public Canvas(Stream stream, Size size, CancellationToken? cancelToken = null)
        {
            // Without a token, CancellationToken.None is used, so the per-item cancellation checks
            // never throw.
            _cancelToken = cancelToken ?? CancellationToken.None;
            _stream = stream;
            _destination = ImageUtils.CreateBitmap(size.Width, size.Height, _cancelToken);
            _canvas = new Android.Graphics.Canvas(_destination);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            _canvas?.Dispose();
            _canvas = null;
            _destination?.Dispose();
            _destination = null;
            // The stream is only dereferenced here, not disposed, so the caller still owns and
            // must close it.
            _stream = null;
            _disposed = true;
        }

        public void FillRect(IEnumerable<RectangleF> rectangles, Color color)
        {
            if(_disposed) throw new ObjectDisposedException("FillRect");
            if (_canvas == null) throw new InvalidDataException("_canvas");

            using (var rect = new RectF())
            using (var paint = new Paint())
            {
                // Alpha is passed through, so a translucent color blends over what is already
                // drawn.
                paint.SetARGB(color.A, color.R, color.G, color.B);
                foreach (var clip in rectangles)
                {
                    // Cancelling mid-loop leaves the rectangles already drawn on the bitmap.
                    _cancelToken.ThrowIfCancellationRequested();
                    rect.Set(clip.Left, clip.Top, clip.Right, clip.Bottom);
                    _canvas.DrawRect(rect, paint);
                }
            }
        }

        public void DrawImage(IEnumerable<DrawImagePos> positions, IBaseImage image)
        {
            if (_disposed) throw new ObjectDisposedException("DrawImage");
            if (_canvas == null) throw new InvalidDataException("_canvas");

            // This query is lazy, and positions is enumerated again in the loop below, so
            // positions must be safe to enumerate twice.
            var sizeInfos = positions.Select(pos =>
            {
                var matrix = new Matrix();
                matrix.SetValues(pos.Matrix.GetArray());
                return Tuple.Create(Size.Empty, matrix);
            });

            var sampleSize = ImageUtils.CalcNecessarySampleSize(image.Width, image.Height, sizeInfos, true);
            using (var paint = new Paint())
            using (var clipRect = new RectF())
            using (var matrix = new Matrix())
            {
                // The decoder downsamples by sampleSize, so a large source image is held in memory
                // at reduced size.
                using (var opts = new BitmapFactory.Options { InSampleSize = sampleSize })
                using (var bitmap = DecodeImage(image, opts, _cancelToken))
                {
                    paint.FilterBitmap = true;
                    paint.AntiAlias = true;
                    foreach (var pos in positions)
                    {
                        _cancelToken.ThrowIfCancellationRequested();
                        clipRect.Set(pos.ClipRect.Left, pos.ClipRect.Top, pos.ClipRect.Right, pos.ClipRect.Bottom);
                        matrix.SetValues(pos.Matrix.GetArray());
                        // Scales the smaller decoded bitmap back to the image's nominal size
                        // before the position matrix applies. For example, 4000x3000 decoded with
                        // sample size 2 gives 2000x1500, a factor of 2 on each axis.
                        matrix.PreScale((float)image.Width / bitmap.Width, (float)image.Height / bitmap.Height);

                        // Saving and restoring the canvas state limits this clip to one placement,
                        // so later draws are not clipped by it.
                        var state = _canvas.Save();
                        // An empty clip rectangle means the image is drawn without clipping.
                        if (!clipRect.IsEmpty)
                        {
                            _canvas.ClipRect(clipRect);
                        }

                        _canvas.DrawBitmap(bitmap, matrix, paint);
                        _canvas.RestoreToCount(state);
                    }
                }
            }
        }

        public void Save()
        {
            if(_disposed) throw new ObjectDisposedException("Save");
            if (_destination == null) throw new InvalidDataException("_destination");
            if (_stream == null) throw new InvalidDataException("_stream");

            // Quality 100 is the maximum, and JPEG stores no alpha channel.
            _destination.Compress(Bitmap.CompressFormat.Jpeg, 100, _stream);
        }

        private Bitmap DecodeImage(IBaseImage image, BitmapFactory.Options options, CancellationToken cancelToken)
        {
            Bitmap bitmap = null;
            // Path takes precedence over Id. If the image is null or has neither value, null is
            // returned.
            if (!string.IsNullOrEmpty(image?.Path))
            {
                bitmap = ImageUtils.DecodeFile(image.Path, options, cancelToken);
            }
            else if (!string.IsNullOrEmpty(image?.Id))
            {
                bitmap = ImageUtils.DecodeResourceIdString(image.Id, options, cancelToken);
            }

            return bitmap;
        }
    }
}
