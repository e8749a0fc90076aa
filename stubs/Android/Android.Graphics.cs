// Stand-in of Mono.Android's Android.Graphics (Bitmap, BitmapFactory, Canvas, Paint, Matrix, RectF, Color) and
// Android.Graphics.Drawables: only the members ElvaFen.Droid calls. Pixels are SkiaSharp's: decoding, drawing,
// transforming and JPEG encoding are real.
using System;
using System.IO;
using Android.Content.Res;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Pixels { get; private set; }

        internal Bitmap(SKBitmap pixels)
        {
            Pixels = pixels;
        }

        public int Width => Pixels.Width;
        public int Height => Pixels.Height;

        protected override void Dispose(bool disposing)
        {
            Pixels?.Dispose();
            Pixels = null;
        }

        internal static Bitmap Draw(int width, int height, Action<SKCanvas> draw)
        {
            var pixels = new SKBitmap(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul));
            pixels.Erase(SKColors.Transparent);
            using (var canvas = new SKCanvas(pixels))
            {
                draw(canvas);
            }
            return new Bitmap(pixels);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var image = SKImage.FromBitmap(Pixels))
            using (var data = image.Encode(format.Format, quality))
            {
                if (data == null)
                {
                    return false;
                }
                data.SaveTo(stream);
                return true;
            }
        }

        /// <summary>The part of the source mapped through the matrix; the result is as large as the mapped part's bounds.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // A new bitmap is drawn in every case. Android returns the source itself when the
            // whole immutable source is asked for with a null or identity matrix.
            var bounds = (m?.Value ?? SKMatrix.Identity).MapRect(new SKRect(0, 0, width, height));
            var w = Math.Max(1, (int)Math.Round(bounds.Width));
            var h = Math.Max(1, (int)Math.Round(bounds.Height));
            return Draw(w, h, canvas =>
            {
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(m?.Value ?? SKMatrix.Identity);
                using (var image = SKImage.FromBitmap(source.Pixels))
                {
                    canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height), Paint.Sampling(filter));
                }
            });
        }

        public static Bitmap CreateBitmap(int width, int height, Config config) => Draw(width, height, _ => { });

        public sealed class Config : Java.Lang.Object
        {
            Config()
            {
            }

            public static Config Argb8888 { get; } = new Config();
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            internal SKEncodedImageFormat Format { get; }

            CompressFormat(SKEncodedImageFormat format)
            {
                Format = format;
            }

            public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
            public static CompressFormat Png { get; } = new CompressFormat(SKEncodedImageFormat.Png);
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public int InSampleSize { get; set; }
            public bool InJustDecodeBounds { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        /// <summary>Null when the file is missing or not an image. A sample size n decodes every n-th pixel (size / n).</summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            using (var codec = File.Exists(pathName) ? SKCodec.Create(pathName) : null)
            {
                return Decode(codec, opts);
            }
        }

        /// <summary>Reads the drawable file the app's res/ folder has for the id.</summary>
        public static Bitmap DecodeResource(Resources res, int id) => DecodeResource(res, id, null);

        public static Bitmap DecodeResource(Resources res, int id, Options opts) => DecodeFile(ResourceTable.File("Drawable", ResourceTable.Name("Drawable", id)), opts);

        static Bitmap Decode(SKCodec codec, Options opts)
        {
            if (codec == null)
            {
                return null;
            }
            // The sample size is used as given, so 3 gives a third of the width and height.
            // Android rounds it down to a power of two, making 3 act as 2.
            var sample = Math.Max(1, opts?.InSampleSize ?? 1);
            var width = Math.Max(1, codec.Info.Width / sample);
            var height = Math.Max(1, codec.Info.Height / sample);
            if (opts != null)
            {
                opts.OutWidth = opts.InJustDecodeBounds ? codec.Info.Width : width;
                opts.OutHeight = opts.InJustDecodeBounds ? codec.Info.Height : height;
                if (opts.InJustDecodeBounds)
                {
                    return null;
                }
            }
            using (var full = SKBitmap.Decode(codec))
            {
                if (full == null)
                {
                    return null;
                }
                return sample == 1 ? new Bitmap(full.Copy()) : new Bitmap(full.Resize(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul), new SKSamplingOptions(SKFilterMode.Linear)));
            }
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Value { get; private set; } = SKMatrix.Identity;

        public bool IsIdentity => Value.IsIdentity;

        public void SetValues(float[] values) => Value = new SKMatrix(values);

        public bool PostScale(float sx, float sy) => Post(SKMatrix.CreateScale(sx, sy));

        public bool PostRotate(float degrees) => Post(SKMatrix.CreateRotationDegrees(degrees));

        public bool PostConcat(Matrix other) => Post(other.Value);

        public bool PreScale(float sx, float sy)
        {
            Value = SKMatrix.Concat(Value, SKMatrix.CreateScale(sx, sy));
            return true;
        }

        bool Post(SKMatrix other)
        {
            Value = SKMatrix.Concat(other, Value);
            return true;
        }

        public bool MapRect(RectF dst, RectF src)
        {
            var r = Value.MapRect(src.Value);
            dst.Set(r.Left, r.Top, r.Right, r.Bottom);
            return true;
        }

        public void MapVectors(float[] vecs)
        {
            for (var i = 0; i + 1 < vecs.Length; i += 2)
            {
                var v = Value.MapVector(vecs[i], vecs[i + 1]);
                vecs[i] = v.X;
                vecs[i + 1] = v.Y;
            }
        }
    }

    public class RectF : Java.Lang.Object
    {
        public float Left, Top, Right, Bottom;

        public RectF()
        {
        }

        public RectF(float left, float top, float right, float bottom)
        {
            Set(left, top, right, bottom);
        }

        internal SKRect Value => new SKRect(Left, Top, Right, Bottom);

        public bool IsEmpty => Left >= Right || Top >= Bottom;

        public float Width() => Right - Left;

        public float Height() => Bottom - Top;

        public void Set(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class Paint : Java.Lang.Object
    {
        internal SKPaint Value { get; } = new SKPaint { Style = SKPaintStyle.Fill };

        public bool FilterBitmap { get; set; }

        public bool AntiAlias
        {
            get => Value.IsAntialias;
            set => Value.IsAntialias = value;
        }

        public void SetARGB(int a, int r, int g, int b) => Value.Color = new SKColor((byte)r, (byte)g, (byte)b, (byte)a);

        internal static SKSamplingOptions Sampling(bool filter) => filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear) : new SKSamplingOptions(SKFilterMode.Nearest);

        protected override void Dispose(bool disposing) => Value.Dispose();
    }

    public class Canvas : Java.Lang.Object
    {
        SKCanvas _canvas;

        /// <summary>
        /// Any bitmap can be drawn on here. Android throws IllegalStateException for an immutable
        /// bitmap, such as one BitmapFactory decodes by default.
        /// </summary>
        public Canvas(Bitmap bitmap)
        {
            _canvas = new SKCanvas(bitmap.Pixels);
        }

        public void DrawRect(RectF rect, Paint paint) => _canvas.DrawRect(rect.Value, paint.Value);

        public int Save() => _canvas.Save();

        public bool ClipRect(RectF rect)
        {
            _canvas.ClipRect(rect.Value);
            return !_canvas.IsClipEmpty;
        }

        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint)
        {
            _canvas.Save();
            _canvas.Concat(matrix.Value);
            using (var image = SKImage.FromBitmap(bitmap.Pixels))
            {
                _canvas.DrawImage(image, 0, 0, Paint.Sampling(paint?.FilterBitmap ?? false), paint?.Value);
            }
            _canvas.Restore();
        }

        public void RestoreToCount(int saveCount) => _canvas.RestoreToCount(saveCount);

        protected override void Dispose(bool disposing)
        {
            _canvas?.Dispose();
            _canvas = null;
        }
    }

    public struct Color
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public static implicit operator int(Color color) => color._argb;

        public int ToArgb() => _argb;
    }
}

namespace Android.Graphics.Pdf
{
    // The namespace is imported by ElvaFen.Droid (Canvas.cs); a namespace exists only through a type.
    public class PdfDocument : Java.Lang.Object
    {
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>A drawable resource, known by its name under the app's res/drawable.</summary>
    public class Drawable : Java.Lang.Object
    {
        public Drawable(string name)
        {
            Name = name;
        }

        internal string Name { get; }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) : base(null)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }

    public class StateListDrawable : Drawable
    {
        public StateListDrawable() : base(null)
        {
        }

        internal System.Collections.Generic.List<(int[] States, Drawable Drawable)> States { get; } = new System.Collections.Generic.List<(int[], Drawable)>();

        public void AddState(int[] stateSet, Drawable drawable) => States.Add((stateSet, drawable));
    }
}
