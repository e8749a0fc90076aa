/*
 * Exercises the Android side of the app on devices started by Launcher: the Single layout preview
 * rendered as a JPEG, the decode sample size, resource decoding under BitmapFactory options, an
 * Exif-rotated photo's thumbnail, and preferences kept in the device folder. Each test builds its
 * own device from a fresh folder name, and LaunchHome puts the app on Home by launching twice
 * around a preference write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ElvaFen.AndroidHost;
using ElvaFen.Droid.Common;
using ElvaFen.Droid.Common.ContextService;
using ElvaFen.Droid.Models.Photo;
using ElvaFen.Droid.Models.Preference;
using ElvaFen.Forms.ViewModels.Pages;
using ElvaFen.Forms.Views.Pages;
using ElvaFen.Models.Common;
using ElvaFen.Models.Layout.Information;
using ElvaFen.Models.PrintCapabilities;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

// The launched app and the Forms tests share Xamarin.Forms' process-wide state (Device, DependencyService).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElvaFen.Tests.Droid
{
    /// <summary>
    /// The "Device" name is also on AppJobsTests, so the tests of both classes run one at a time.
    /// </summary>
    [CollectionDefinition("Device", DisableParallelization = true)]
    public class DeviceCollection
    {
    }

    /// <summary>The jobs on the stand-in device, started by the launcher; each test has its own device folder.</summary>
    [Collection("Device")]
    public class DroidTests
    {
        /// <summary>
        /// A GUID in "N" format is 32 hex digits, so each call names a folder no other test uses.
        /// </summary>
        static string NewDevice() => Path.Combine(Path.GetTempPath(), "elvafen-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>A launch on a device where this version has been launched before: Home, with no introduction.</summary>
        static Launcher LaunchHome(string device)
        {
            // The first launch sets up the device. The version name then stored as
            // RecentLaunchVersion marks this version as launched before, and that is what the
            // second launch, the one returned, finds.
            Launcher.Launch(device);
            var preference = new Preference();
            preference.Initialize(new ContextService());
            preference.SetString("RecentLaunchVersion", new ElvaFen.Droid.Models.AppInfo.AppInfo().GetVersionName());
            return Launcher.Launch(device);
        }

        [Fact]
        public async System.Threading.Tasks.Task Render_SinglePreviewWithoutPhotos_IsJpegOfPaperProportions()
        {
            var app = LaunchHome(NewDevice());
            // The Home tile of the Single category, whose TouchUpInside command is run through
            // app.Run to open that layout's preview.
            var single = ((HomeViewModel)app.CurrentPage.BindingContext).LayoutCategoryItems.First(i => i.Settings.Category == LayoutCategory.Single);
            app.Run(() => single.TouchUpInside.Execute(null));
            var preview = (LayoutPreviewViewModel)app.CurrentPage.BindingContext;

            // The stream delegate is called directly to read the encoded preview bytes, without
            // any image view.
            var source = (StreamImageSource)preview.LayoutPreviewItemList[0].PreviewSource;
            using (var stream = await source.Stream(CancellationToken.None))
            using (var codec = SKCodec.Create(stream))
            using (var bitmap = SKBitmap.Decode(codec))
            {
                Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
                var paper = PaperInfoGetterService.Instance.Get(single.Settings.GetValue<PaperType>(AttributeKey.PaperType)).PaperRect;
                // Short side over long side, so orientation plays no part: a 1000 x 1500 bitmap
                // gives 0.667, which must match the paper's ratio to two decimal places.
                var ratio = (double)Math.Min(bitmap.Width, bitmap.Height) / Math.Max(bitmap.Width, bitmap.Height);
                Assert.Equal((double)Math.Min(paper.Width, paper.Height) / Math.Max(paper.Width, paper.Height), ratio, 2);
                // The placeholders are light grey: some pixel of the page is not the white paper.
                Assert.Contains(bitmap.Pixels, p => p.Red < 245 && p.Red > 200);
            }
        }

        /// <summary>
        /// In the first row 4000 / 4 = 1000 and 3000 / 4 = 750 fit the target exactly. In the
        /// second, 3 gives 600 x 533. In the last, the target is larger than the source, and the
        /// expected 1 leaves it at 1000 x 800.
        /// </summary>
        [Theory]
        [InlineData(4000, 3000, 1000, 750, 4)]
        [InlineData(1800, 1600, 400, 355, 3)]   // size 4 would leave both sides under 500 px
        [InlineData(1000, 800, 2000, 1600, 1)]  // never upscaled by decoding
        public void ImageUtils_SampleSize(int sourceWidth, int sourceHeight, int width, int height, int expected)
        {
            // CalcNecessarySampleSize takes a list of target sizes, each paired with a matrix;
            // here there is one size and no matrix.
            var sizes = new[] { Tuple.Create(new System.Drawing.Size(width, height), (Android.Graphics.Matrix)null) };
            Assert.Equal(expected, ImageUtils.CalcNecessarySampleSize(sourceWidth, sourceHeight, sizes, true));
        }

        [Fact]
        public void ImageUtils_DecodeResource_HonoursTheOptions()
        {
            Launcher.Launch(NewDevice());
            // InSampleSize 2 halves each side, so the 120 x 160 resource decodes to 60 x 80.
            using (var options = new Android.Graphics.BitmapFactory.Options { InSampleSize = 2 })
            using (var bitmap = ImageUtils.DecodeResourceIdString("img_preview_tmpimage_1", options, CancellationToken.None))
            {
                Assert.Equal(new[] { 60, 80 }, new[] { bitmap.Width, bitmap.Height });
            }
            // With InJustDecodeBounds, Android's BitmapFactory returns no bitmap and only fills
            // OutWidth and OutHeight, here with the full 120 x 160.
            using (var bounds = new Android.Graphics.BitmapFactory.Options { InJustDecodeBounds = true })
            {
                Assert.Null(ImageUtils.DecodeResourceIdString("img_preview_tmpimage_1", bounds, CancellationToken.None));
                Assert.Equal(new[] { 120, 160 }, new[] { bounds.OutWidth, bounds.OutHeight });
            }
        }

        [Fact]
        public void Photo_ExifRotate90_PreviewIsUpright()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            using (var bitmap = new SKBitmap(40, 20))
            using (var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Jpeg, 90))
            {
                // An APP1 Exif segment with one IFD entry: Orientation (0x0112) = 6, right after SOI.
                var exif = new byte[] { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0,
                    (byte)'M', (byte)'M', 0, 42, 0, 0, 0, 8, 0, 1, 0x01, 0x12, 0, 3, 0, 0, 0, 1, 0, 6, 0, 0, 0, 0, 0, 0 };
                var jpeg = data.ToArray();
                // A JPEG starts with its two-byte SOI marker, so the Exif segment goes right after
                // those bytes and ahead of the encoder's own segments.
                File.WriteAllBytes(path, jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray());
            }
            var photo = new Photo { Path = path, MimeType = "image/jpeg" };
            Assert.Equal(ExifOrientation.Rotate90, photo.Orientation);
            // The 40 x 20 photo becomes 20 x 40 once turned upright, and fitted into 100 x 100
            // that is 50 x 100. A landscape 100 x 50 result would mean the rotation was not
            // applied.
            using (var preview = SKBitmap.Decode(photo.LoadThumbnailPreview(new System.Drawing.Size(100, 100))))
            {
                Assert.Equal(50, preview.Width);
                Assert.Equal(100, preview.Height);
            }
        }

        [Fact]
        public void Preference_RoundTrip_KeptOnDeviceAcrossLaunches()
        {
            var device = NewDevice();
            Launcher.Launch(device);
            var preference = new Preference();
            preference.Initialize(new ContextService());
            // The angle brackets in "a<b>" check that such characters come back unchanged.
            Assert.True(preference.SetBool("flag", true));
            Assert.True(preference.SetString("text", "a<b>"));
            // A third argument selects a separately named store, so the key "text" holds "a<b>" by
            // default and "other" under "Named".
            Assert.True(preference.SetString("text", "other", "Named"));
            Assert.False(preference.GetBool("missing", false));

            // The relaunch on the same folder is followed by a new ContextService, so the reads
            // below go through the relaunched app rather than the first one.
            Launcher.Launch(device);
            preference.Initialize(new ContextService());
            Assert.True(preference.GetBool("flag", false));
            Assert.Equal("a<b>", preference.GetString("text", null));
            Assert.Equal("other", preference.GetString("text", null, "Named"));
        }
    }
}
