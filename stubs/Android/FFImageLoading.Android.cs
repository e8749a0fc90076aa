// Stand-in of the Android parts of FFImageLoading (FFImageLoading.Platform / FFImageLoading.Forms.Platform) and of
// CarouselView.FormsPlugin.Android, which need Mono.Android: only the members ElvaFen.Droid calls. Into runs the
// load that stubs/FFImageLoading's TaskParameter describes off the main thread and puts the image (or the error
// placeholder, a drawable named like the file without its extension) into the view on the main thread; a newer
// load into the same view cancels the older one.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics.Drawables;
using Android.StandIn;
using FFImageLoading.Views;
using FFImageLoading.Work;
using SkiaSharp;

namespace FFImageLoading.Views
{
    public class ImageViewAsync : Android.Widget.ImageView
    {
        public ImageViewAsync(Context context) : base(context)
        {
        }

        internal CancellationTokenSource Work { get; set; }
    }
}

namespace FFImageLoading
{
    public static class TaskParameterExtensions
    {
        class ScheduledWork : IScheduledWork
        {
        }

        public static IScheduledWork Into(this TaskParameter parameters, ImageViewAsync imageView)
        {
            imageView.Work?.Cancel();
            var cancel = imageView.Work = new CancellationTokenSource();
            Task.Run(async () =>
            {
                var data = await parameters.LoadAsync(cancel.Token).ConfigureAwait(false);
                var bitmap = data == null ? null : Decode(data, parameters.DownSampleWidth, parameters.DownSampleHeight);
                MainThread.Instance.Post(() =>
                {
                    if (cancel.IsCancellationRequested)
                    {
                        return;
                    }
                    if (bitmap != null)
                    {
                        imageView.SetImageDrawable(new BitmapDrawable(bitmap));
                    }
                    else if (parameters.ErrorPlaceholderPath != null)
                    {
                        imageView.SetImageDrawable(new Drawable(Path.GetFileNameWithoutExtension(parameters.ErrorPlaceholderPath)));
                    }
                });
            }, cancel.Token);
            return new ScheduledWork();
        }

        /// <summary>DownSample keeps the proportions: the given side is scaled to, the other follows.</summary>
        static Android.Graphics.Bitmap Decode(byte[] data, int width, int height)
        {
            var pixels = SKBitmap.Decode(data);
            if (pixels == null || (width <= 0 && height <= 0))
            {
                return pixels == null ? null : new Android.Graphics.Bitmap(pixels);
            }
            var scale = width > 0 ? (float)width / pixels.Width : (float)height / pixels.Height;
            using (pixels)
            {
                var info = new SKImageInfo(Math.Max(1, (int)(pixels.Width * scale)), Math.Max(1, (int)(pixels.Height * scale)));
                return new Android.Graphics.Bitmap(pixels.Resize(info, new SKSamplingOptions(SKFilterMode.Linear)));
            }
        }
    }
}

namespace FFImageLoading.Forms.Droid
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}

namespace CarouselView.FormsPlugin.Android
{
    public static class CarouselViewRenderer
    {
        public static void Init()
        {
        }
    }
}
