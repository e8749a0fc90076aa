/*
 * Drives the app through a Launcher over a throwaway device folder, the way a user would.
 * LaunchHome writes test JPEGs into that folder's DCIM and starts the app. Each test then taps
 * through home, photo selection and the layout preview, and checks three things: the view models,
 * the stored preferences, and the files, alerts and intents the device records. ShownPage and
 * Ratio read back the rendered page from the image cache, so settings, fit and reshuffle can be
 * checked by comparing bytes and height/width ratios. The Set, Preference and SelectPhotos helpers
 * are shared by every test, and each test starts from a fresh device folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElvaFen.AndroidHost;
using ElvaFen.Droid.Common.ContextService;
using ElvaFen.Droid.Models.Preference;
using ElvaFen.Forms.Models.Photo;
using ElvaFen.Forms.ViewModels.Pages;
using ElvaFen.Forms.Views.Controls.GridView;
using ElvaFen.Forms.Views.Pages;
using Xamarin.Forms;
using FFImageLoading;
using FFImageLoading.Forms;
using SkiaSharp;
using Xunit;

namespace ElvaFen.Tests.Jobs
{
    /// <summary>Layout preview, photo selection, export and print, as a user does them on a device with a few photos.</summary>
    [Collection("Device")]
    public class LayoutJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own device folder, and
        /// Dispose removes it with everything in it.
        /// </summary>
        readonly string _device = Path.Combine(Path.GetTempPath(), "elvafen-test-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => Directory.Delete(_device, true);

        /// <summary>
        /// A device whose storage holds, in this order: 320x240, 300x200 turned upright by its EXIF orientation (a
        /// 200x300 portrait), 200x200, 40x30 (too small to be laid out), then as many more 100x80 as asked. This
        /// version has been launched before.
        /// </summary>
        Launcher LaunchHome(int more = 0)
        {
            // CreateDirectory also creates the missing storage parent, so the path exists on the
            // first call.
            var dcim = Directory.CreateDirectory(Path.Combine(_device, "storage", "DCIM")).FullName;
            // With more = 18 this gives 22 photos. Index 3 is the 40x30 one, and indices 4 to 21
            // are 100x80.
            var sizes = new[] { (320, 240), (300, 200), (200, 200), (40, 30) }.Concat(Enumerable.Repeat((100, 80), more)).ToArray();
            for (var i = 0; i < sizes.Length; i++)
            {
                using (var bitmap = new SKBitmap(sizes[i].Item1, sizes[i].Item2))
                {
                    // The red channel changes with the index so the photos differ in their pixels.
                    // The byte cast wraps from index 5 on, so 60 * 5 = 300 becomes 44.
                    bitmap.Erase(new SKColor((byte)(60 * i), 120, 200));
                    var jpeg = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();
                    // An APP1 Exif segment with one IFD entry, Orientation (0x0112) = 6, right after SOI.
                    var exif = i != 1 ? new byte[0] : new byte[] { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0,
                        (byte)'M', (byte)'M', 0, 42, 0, 0, 0, 8, 0, 1, 0x01, 0x12, 0, 3, 0, 0, 0, 1, 0, 6, 0, 0, 0, 0, 0, 0 };
                    // The file names are zero padded, from 00.jpg up, so sorting by name keeps the
                    // order in which the photos were written. Only photo 1 gets the Exif bytes;
                    // every other photo gets an empty array.
                    File.WriteAllBytes(Path.Combine(dcim, $"{i:00}.jpg"), jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray());
                }
            }
            // The first launch runs before any preference exists. The preference is written only
            // after it.
            Launcher.Launch(_device);
            var preference = new Preference();
            preference.Initialize(new ContextService());
            // Storing the app's own version name makes the second launch see this version as
            // already launched.
            preference.SetString("RecentLaunchVersion", new ElvaFen.Droid.Models.AppInfo.AppInfo().GetVersionName());
            return Launcher.Launch(_device);
        }

        /// <summary>
        /// The casts throw InvalidCastException if the current page is not a LayoutPreviewPage.
        /// </summary>
        static LayoutPreviewViewModel Preview(Launcher app) => (LayoutPreviewViewModel)((LayoutPreviewPage)app.CurrentPage).ViewModel;

        /// <summary>The JPEG of the page the preview shows, as its image loaded it (from the image cache, under its key).</summary>
        static byte[] ShownPage(Launcher app)
        {
            // Single throws unless the page holds exactly one CachedImage.
            var image = app.CurrentPage.Descendants().OfType<CachedImage>().Single();
            var key = ((LayoutStreamImageSource)image.Source).Key;
            // The loader given returns a null stream, so the bytes are expected from the cache
            // entry under the source's key. Result blocks until the load ends.
            var data = ImageService.Instance.LoadStream(_ => Task.FromResult<Stream>(null)).CacheKey(key).LoadAsync(CancellationToken.None).Result;
            using (var codec = SKCodec.Create(new MemoryStream(data)))
            {
                Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
            }
            return data;
        }

        /// <summary>Height / width of a JPEG.</summary>
        static double Ratio(byte[] jpeg)
        {
            using (var codec = SKCodec.Create(new MemoryStream(jpeg)))
            {
                // A 1000x1480 page gives 1480 / 1000 = 1.48.
                return (double)codec.Info.Height / codec.Info.Width;
            }
        }

        /// <summary>Taps a setting of the settings bar and one of its values; the value shown selected afterwards.</summary>
        static string Set(Launcher app, string setting, string value = null)
        {
            // With value null only the setting is tapped, so the call just reads which value is
            // selected now.
            app.Tap(setting);
            if (value != null)
            {
                app.Tap(value);
            }
            // Single throws unless exactly one value item is selected.
            return Preview(app).ValueItems.Single(i => i.IsSelect).SettingTitle;
        }

        static string Preference(string key)
        {
            // A new Preference is initialized the same way LaunchHome writes one, so the value
            // read is the one stored.
            var preference = new Preference();
            preference.Initialize(new ContextService());
            return preference.GetString(key, null);
        }

        /// <summary>
        /// Cells are grid positions in photo order. For example, 3 is the 40x30 photo.
        /// </summary>
        static void SelectPhotos(Launcher app, params int[] cells)
        {
            app.Tap("Select Photos");
            Assert.IsType<PhotoSelectPage>(app.CurrentPage);
            foreach (var cell in cells)
            {
                // Ends by tapping OK, which returns to the page that opened the selection.
                app.TapPhoto(cell);
            }
            app.Tap("OK");
        }

        [Fact]
        public void LayoutPreview_PagesSettingsFitReshuffleAndBack()
        {
            var app = LaunchHome();
            app.Tap("N-up");
            var preview = Preview(app);
            // No photos are selected yet, and the preview still shows one page.
            Assert.Equal(1, preview.PageCount);
            // Compared to two decimal places, the default paper's page is 1.48 times as tall as
            // wide.
            Assert.Equal(1480.0 / 1000, Ratio(ShownPage(app)), 2);

            // Three photos give two pages in the default N-up layout.
            SelectPhotos(app, 0, 1, 2);
            Assert.IsType<LayoutPreviewPage>(app.CurrentPage);
            Assert.Equal(2, preview.PageCount);
            Assert.Contains("Page 1/2", app.Screen());
            app.Tap("ic_preview_right_nml.png");
            Assert.Contains("Page 2/2", app.Screen());
            // On the last page the right arrow cannot be tapped, and Tap reports that with
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => app.Tap("ic_preview_right_nml.png"));
            app.Tap("ic_preview_left_nml.png");
            Assert.Contains("Page 1/2", app.Screen());

            // Each setting changes the page, is kept and re-renders.
            var shown = ShownPage(app);
            // Each tuple holds the setting's title, the value to tap, the preference key and the
            // string it must store.
            foreach (var (setting, value, key, kept) in new[] { ("Layout", "4-up", "LayoutTypeNup", "Nup_4"), ("Paper Size", "Panorama", "PaperType", "L"),
                ("Border", "On", "Borderless", "True"), ("Background Color", "Black", "BorderColor", "Black") })
            {
                Assert.Equal(value, Set(app, setting, value));
                Assert.Equal(kept, Preference(key));
                // C# evaluates arguments left to right, so the old render is read before shown
                // takes the new one. Each step is then compared with the one before.
                Assert.NotEqual(shown, shown = ShownPage(app));
            }
            // Three photos in 4-up fill one page and leave one frame blank.
            Assert.Equal(1, preview.PageCount);
            Assert.True(preview.HasBlank);
            // After Panorama the expected height/width ratio is 2540 / 890, about 2.85.
            Assert.Equal(2540.0 / 890, Ratio(shown), 2);
            // Fit turns trimming off and is stored as "Inside".
            app.Tap("Fit");
            Assert.False(preview.IsTrimming);
            Assert.Equal("Inside", Preference("FittingMethod"));
            Assert.NotEqual(shown, ShownPage(app));

            // Back asks; No keeps the photos, Yes drops them. The preview opens again with the kept settings.
            app.Device.Answers.Enqueue("No");
            // The queued "No" answers the first alert, so the preview stays.
            app.Back();
            Assert.IsType<LayoutPreviewPage>(app.CurrentPage);
            // The service still holds the three photos after the first Back.
            Assert.Equal(3, PhotoSelectionService.Instance.SelectedPhotos.Count);
            // With no answer queued this Back goes home, and the selection is emptied.
            app.Back();
            // The app is back on the home page after the second Back.
            Assert.IsType<HomePage>(app.CurrentPage);
            Assert.Empty(PhotoSelectionService.Instance.SelectedPhotos);
            // The same question was asked once for each Back.
            Assert.Equal(2, app.Device.Alerts.Count(a => a.Message == "Deselect all selected photos?"));
            app.Tap("N-up");
            // Set with no value only reads the selection, so this checks that all four values were
            // kept across reopening.
            Assert.Equal(new[] { "4-up", "Panorama", "On", "Black" }, new[] { "Layout", "Paper Size", "Border", "Background Color" }.Select(s => Set(app, s)));
            Assert.False(Preview(app).IsTrimming);
            Assert.Equal(2540.0 / 890, Ratio(ShownPage(app)), 2);
            app.Back();

            // Shuffle: orientation, and Reshuffle scatters the photos anew; Seal: dots.
            app.Tap("Shuffle");
            SelectPhotos(app, 0, 1, 2);
            // Choosing Landscape makes the page wider than tall, so its ratio falls below 1.
            Assert.Equal("Landscape", Set(app, "Orientation", "Landscape"));
            shown = ShownPage(app);
            Assert.True(Ratio(shown) < 1);
            // A render with the photos placed anew must differ in its bytes.
            app.Tap("Reshuffle");
            Assert.NotEqual(shown, ShownPage(app));
            app.Back();
            app.Tap("Seal");
            shown = ShownPage(app);
            // The Dot setting turned Off is stored as the string "False" under FillDots.
            Assert.Equal("Off", Set(app, "Dot", "Off"));
            Assert.Equal("False", Preference("FillDots"));
            Assert.NotEqual(shown, ShownPage(app));
        }

        [Fact]
        public void PhotoSelection_PermissionGridRulesPreviewDeselectOkCancel()
        {
            // Single is the category used to open the photo grid.
            var app = LaunchHome();
            app.Tap("Single");
            app.Tap("Select Photos");
            var page = (PhotoSelectPage)app.CurrentPage;
            var select = (PhotoSelectViewModel)page.ViewModel;
            var temp = PhotoSelectionService.Instance.TempSelectedPhotos;
            Assert.Equal("Select Photos", page.Title);
            // All four stored photos are listed, including the 40x30 one.
            Assert.Equal(4, select.Photos.Count());
            Assert.Contains("Grid: 4 cells", app.Screen());

            var offMainThread = 0;
            // Counts SelectedPhotosCount changes that are raised off the main thread. The later
            // check expects none.
            select.PropertyChanged += (sender, e) => offMainThread += e.PropertyName == nameof(select.SelectedPhotosCount) && !Android.StandIn.MainThread.Instance.IsCurrent ? 1 : 0;
            app.TapPhoto(0);
            Assert.Contains("Grid: 4 cells, checked 0", app.Screen());
            Assert.Equal(0, offMainThread);
            // One photo is selected.
            Assert.Equal("1 / 400", select.SelectedPhotosCountText);
            // Tapping the same cell again deselects it.
            app.TapPhoto(0);
            Assert.Empty(temp);
            // Photo 3 is the 40x30 one. It is refused with an alert and never added.
            app.TapPhoto(3);
            Assert.StartsWith("There are photos that are not", app.Device.Alerts.Single().Message);
            Assert.Empty(temp);

            // The long press preview shows the portrait upright; its check mark selects.
            var overlay = page.Descendants().OfType<PreviewView>().Single();
            FFImageLoading.Work.ImageInformation shown = null;
            overlay.FindByName<CachedImage>("PreviewCachedImage").Success += (sender, e) => shown = e.ImageInformation;
            // Photo 1 is stored 300x200 with Exif orientation 6, so shown upright it is taller
            // than wide.
            app.LongPressPhoto(1);
            Assert.True(overlay.IsVisible);
            Assert.True(shown.CurrentHeight > shown.CurrentWidth);
            app.Tap("ic_preview_check_off.png");
            // The check mark adds exactly the previewed photo, photo 1.
            Assert.Equal(select.Photos.ElementAt(1).Id, temp.Single().Id);
            app.Tap("Close");
            Assert.False(overlay.IsVisible);

            // The first Deselect All is answered No and keeps the photo. The second has no answer
            // queued and clears the selection.
            app.Device.Answers.Enqueue("No");
            app.Tap("Deselect All");
            Assert.Single(temp);
            app.Tap("Deselect All");
            Assert.Empty(temp);
            app.TapPhoto(0);
            app.TapPhoto(2);
            app.Tap("OK");
            // In Single each of the two photos gets its own page.
            Assert.Equal(2, Preview(app).PageCount);

            // Cancel leaves the selection as it was; the permission was asked once.
            app.Tap("Select Photos");
            app.TapPhoto(1);
            // Cancel drops the tap on cell 1, so the selection and the page count stay at two.
            app.Tap("Cancel");
            Assert.Equal(2, PhotoSelectionService.Instance.SelectedPhotos.Count);
            Assert.Equal(2, Preview(app).PageCount);
            // This xUnit overload asserts that the state file holds exactly one line, equal to the
            // given text, across both openings of the grid.
            Assert.Single(File.ReadAllLines(app.Device.StatePath), "asked android.permission.READ_EXTERNAL_STORAGE");

            // Album selection (the iOS path) lists the device's storage as an album, and opens its photos.
            app.Run(() => ElvaFen.Forms.Common.NavigationService.NavigationService.Instance.PushModalAsync<AlbumSelectViewModel>());
            var album = ((AlbumSelectViewModel)((AlbumSelectPage)app.CurrentPage).ViewModel).Albums.Single().DisplayTitle;
            app.Tap(album);
            Assert.Equal(album, app.CurrentPage.Title);
            Assert.Equal(4, ((PhotoSelectViewModel)((PhotoSelectPage)app.CurrentPage).ViewModel).Photos.Count());

            // A photo that no longer loads sets the preview's error image; the next photo that loads hides it.
            var error = app.CurrentPage.Descendants().OfType<PreviewView>().Single().FindByName<Image>("ErrorImage");
            // The file is overwritten with 100 zero bytes, so photo 0 no longer loads.
            File.WriteAllBytes(((PhotoSelectViewModel)((PhotoSelectPage)app.CurrentPage).ViewModel).Photos.ElementAt(0).Path, new byte[100]);
            app.LongPressPhoto(0);
            Assert.True(error.IsVisible);
            app.LongPressPhoto(1);
            // "[Close]" on screen shows the preview is open for photo 1.
            Assert.Contains("[Close]", app.Screen());
            Assert.False(error.IsVisible);
        }

        [Fact]
        public void Export_EveryPageAtPaperSizeIntoTheExportFolder_NothingWhenDenied()
        {
            var app = LaunchHome();
            app.Tap("Single");
            // In Single, three photos give three pages.
            SelectPhotos(app, 0, 1, 2);
            app.Tap("Export");
            var folder = Path.Combine(app.Device.Folder, "storage", "Mobile Photo Print");
            // Every file in the export folder is decoded as a page.
            var pages = Directory.GetFiles(folder).Select(f => SKBitmap.Decode(f)).ToList();
            Assert.Equal(3, pages.Count);
            // Every page is exported at the paper's size, 1000x1480.
            Assert.All(pages, p => Assert.Equal((1000, 1480), (p.Width, p.Height)));
            Assert.Equal("Export complete.", app.Device.Alerts.Last().Message);
            // No dialog is left open after the export.
            Assert.Empty(app.Device.Dialogs);

            // Once write permission is denied, a new Export must not create the folder again.
            Directory.Delete(folder, true);
            app.Device.Deny("android.permission.WRITE_EXTERNAL_STORAGE");
            app.Tap("Export");
            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void Print_QuestionsStoreThenPagesIntoTemporaryOrHistoryAndOneSendMultiple()
        {
            // Eighteen extra 100x80 photos give 22 in storage, enough for 21 printable pages.
            var app = LaunchHome(18);
            var alerts = app.Device.Alerts;
            // Reads private static string constants by reflection, so the test matches whatever
            // values the manager holds.
            string Constant(string name) => (string)typeof(ElvaFen.Droid.Models.ApplicationLink.ApplicationLinkManager)
                .GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            // Parses the last intent as JSON and returns its "streams" array of URIs.
            string[] Sent() => System.Text.Json.JsonDocument.Parse(app.Device.Intents.Last()).RootElement.GetProperty("streams").EnumerateArray().Select(u => u.GetString()).ToArray();
            // The print files folder is used by both print runs.
            var files = Path.Combine(app.Device.Folder, "data", "files", ".Print");

            // A layout with blank space asks first: No stops. Yes goes on; the printing app is missing: Yes opens the store.
            app.Tap("N-up");
            // Three photos in 4-up leave a blank frame, which makes Print ask first.
            SelectPhotos(app, 0, 1, 2);
            Set(app, "Layout", "4-up");
            app.Device.Answers.Enqueue("No");
            app.Tap("Print");
            Assert.StartsWith("There are small print spacings.", alerts.Last().Message);
            // No answer is queued, so Print goes on, finds the printing app missing and opens the
            // store through the constant's URL.
            app.Tap("Print");
            Assert.StartsWith("Preview capabilities are necessary", alerts.Last().Message);
            Assert.Contains($"\"data\":\"{Constant("StoreURLCPIS")}\"", app.Device.Intents.Single());
            // No page was written before the app is installed.
            Assert.False(Directory.Exists(files));

            // Installed, with Save Print History off: the reminder, the progress dialog, the page in the temporary folder, sent.
            app.Device.Install(Constant("PackageNameCPIS"), Constant("URLSchemeCPISPhotos").Split(':')[0]);
            var preference = new Preference();
            preference.Initialize(new ContextService());
            preference.SetBool("IsSavePrintHistory", false);
            app.Tap("Print");
            Assert.Equal("Please set the printer to the borderless print mode.", alerts.Last().Message);
            Assert.IsType<Android.App.ProgressDialog>(app.Device.ShownDialogs.Single());
            Assert.Empty(app.Device.Dialogs);
            // With history off, only the temporary folder is created.
            Assert.Equal(new[] { "TmpHistory" }, Directory.GetDirectories(files).Select(Path.GetFileName));
            var page = Directory.GetFiles(Path.Combine(files, "TmpHistory"), "*.jpg").Single();
            // Each page JPEG has a JSON file of the same name next to it.
            Assert.True(File.Exists(Path.ChangeExtension(page, ".json")));
            Assert.Equal(new[] { "content://SPLProvider/tmp_history/" + Path.GetFileName(page) }, Sent());
            // The pages go out as one SEND_MULTIPLE intent.
            Assert.Contains("\"action\":\"android.intent.action.SEND_MULTIPLE\"", app.Device.Intents.Last());

            // 21 pages, history on: the page limit asks first: No stops. Yes: every page and its settings in the history, 20 sent.
            preference.SetBool("IsSavePrintHistory", true);
            app.Back();
            app.Tap("Single");
            // The selection is cells 0 to 2 plus 4 to 21. That is 21 photos, skipping the 40x30
            // one, so Single gives 21 pages.
            SelectPhotos(app, new[] { 0, 1, 2 }.Concat(Enumerable.Range(4, 18)).ToArray());
            app.Device.Answers.Enqueue("No");
            app.Tap("Print");
            Assert.Equal("Make it 100 pages or fewer.", alerts.Last().Message);
            // Answering No leaves only the store intent and the first send.
            Assert.Equal(2, app.Device.Intents.Count);
            // With no answer queued this time, Print goes on.
            app.Tap("Print");
            var history = Directory.GetFiles(Path.Combine(files, "History"), "*.jpg");
            Assert.Equal(21, history.Length);
            Assert.All(history, f => Assert.True(File.Exists(Path.ChangeExtension(f, ".json"))));
            // The first 20 history pages by file name are sent, as history URIs.
            Assert.Equal(history.OrderBy(f => f).Take(20).Select(f => "content://SPLProvider/history/" + Path.GetFileName(f)), Sent());
        }
    }
}
