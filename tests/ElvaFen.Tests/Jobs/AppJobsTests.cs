/*
 * Drives whole jobs through the launched app: the EULA, the introduction, Home's tiles, the
 * information menu, About, the history setting, print history and reprint, and sleep and resume.
 * Home, Photos and Print build the starting state: agreeing and skipping to Home, writing solid
 * grey JPEGs into the device's storage, and printing them one page each with Single. Pages and
 * Shade read the outcome back from the .Print folders under the device's data/files, matching each
 * page to its photo by its grey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ElvaFen.AndroidHost;
using ElvaFen.Forms;
using ElvaFen.Forms.Models.Layout;
using ElvaFen.Forms.Models.PrintHistory;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Forms.ViewModels.Pages;
using ElvaFen.Forms.ViewModels.Pages.Information;
using ElvaFen.Forms.Views.Controls.GridView;
using ElvaFen.Forms.Views.Pages;
using ElvaFen.Forms.Views.Effects;
using ElvaFen.Forms.Views.Pages.Information;
using ElvaFen.Models.PrintSettings;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace ElvaFen.Tests.Jobs
{
    /// <summary>
    /// The app's jobs as its users run them: started by the launcher, driven through the pages' buttons, rows and
    /// gestures, the toolbar through ElvaFen.Droid's page renderer, alerts answered from the device's queue. Each test has
    /// its own device.
    /// </summary>
    [Collection("Device")]
    public class AppJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own device folder.
        /// </summary>
        readonly string _device = Path.Combine(Path.GetTempPath(), "elvafen-test-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => Directory.Delete(_device, true);

        /// <summary>The first launch on the device, the EULA agreed and the introduction skipped: Home.</summary>
        Launcher Home()
        {
            var app = Launcher.Launch(_device);
            app.Tap("I Understand and Agree");
            app.Tap("Skip");
            Assert.IsType<HomePage>(app.CurrentPage);
            return app;
        }

        /// <summary>
        /// An element counts as shown when it and every ancestor up to its page are visible;
        /// reaching the page ends the walk.
        /// </summary>
        static bool Shown(Element element) => element is Page || (((VisualElement)element).IsVisible && Shown(element.Parent));

        /// <summary>
        /// Hidden controls are filtered out, so a Single() over the result sees only what is on
        /// screen.
        /// </summary>
        static IEnumerable<T> OnScreen<T>(Launcher app) where T : VisualElement => app.CurrentPage.Descendants().OfType<T>().Where(Shown);

        static void Menu(Launcher app, string row)
        {
            app.Tap("Menu");
            app.Tap(row);
        }

        /// <summary>Grey photos of the given shades in the device's storage.</summary>
        static void Photos(Launcher app, params byte[] shades)
        {
            foreach (var shade in shades)
            {
                // Each photo is one flat grey, so any pixel of its printed page gives the shade
                // back, and the file name photo-{shade}.jpg lets Print find it.
                using (var bitmap = new SKBitmap(600, 400))
                {
                    bitmap.Erase(new SKColor(shade, shade, shade));
                    using (var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Jpeg, 90))
                    {
                        File.WriteAllBytes(Path.Combine(app.Device.Folder, "storage", $"photo-{shade}.jpg"), data.ToArray());
                    }
                }
            }
        }

        /// <summary>From Home: the photos of those shades printed with the Single layout, one page each in this order; back at Home.</summary>
        static void Print(Launcher app, params byte[] shades)
        {
            Photos(app, shades);
            app.Tap("Single");
            app.Tap("Select Photos");
            // The selection page lists photos in its own order, so each shade's index is looked up
            // by its file name, and tapping them in the shades' order makes that the page order.
            var photos = ((PhotoSelectViewModel)((PhotoSelectPage)app.CurrentPage).ViewModel).Photos.ToList();
            foreach (var shade in shades)
            {
                app.TapPhoto(photos.FindIndex(p => p.Path.EndsWith($"-{shade}.jpg")));
            }
            app.Tap("OK");
            app.Tap("Print");
            // Back from the print step lands on Home, as the assertion checks.
            app.Back();
            Assert.IsType<HomePage>(app.CurrentPage);
        }

        /// <summary>The grey of a printed page's middle, which is its photo's.</summary>
        static int Shade(string page)
        {
            using (var bitmap = SKBitmap.Decode(page))
            {
                // JPEG coding moves the grey slightly, so the middle pixel's red is rounded to a
                // multiple of 40: a read of 118 gives round(2.95) = 3, which is 120. All shades
                // used are multiples of 40.
                return (int)Math.Round(bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2).Red / 40.0) * 40;
            }
        }

        static string[] Pages(Launcher app, string folder)
        {
            var path = Path.Combine(app.Device.Folder, "data", "files", ".Print", folder);
            // A folder that was never made gives no pages instead of throwing, so "none yet" and
            // "no folder" assert the same way.
            return Directory.Exists(path) ? Directory.GetFiles(path, "*.jpg") : new string[0];
        }

        static void InstallPrintingApp(Launcher app)
        {
            // GetRawConstantValue returns the literal of a private const, so the package name and
            // the scheme of the printing app's URL are read without copying them here. Installing
            // them is what makes the app find the printing app.
            var link = typeof(ElvaFen.Droid.Models.ApplicationLink.ApplicationLinkManager);
            string Constant(string name) => (string)link.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
            app.Device.Install(Constant("PackageNameCPIS"), new Uri(Constant("URLSchemeCPISPhotos")).Scheme);
        }

        /// <summary>
        /// The back control shows in the Screen() text under this marker.
        /// </summary>
        static bool BackShown(Launcher app) => app.Screen().Contains("[ctl_navigation_back]");

        [Fact]
        public void Start_EulaAgreeMakesHomeTheRootForLaterLaunches_DisagreeFinishes()
        {
            var app = Launcher.Launch(_device);
            Assert.IsType<EulaPage>(app.CurrentPage);
            Assert.False(BackShown(app));

            app.Tap("I Understand and Agree");
            // After agreeing, Home is the root of the stack even while the introduction sits on
            // top of it.
            Assert.IsType<HomePage>(app.CurrentPage.Navigation.NavigationStack[0]);

            app = Launcher.Launch(_device);
            Assert.IsType<HomePage>(app.CurrentPage);
            Assert.False(BackShown(app));

            // Deleting the folder makes the next launch a first launch, so the EULA is shown again
            // and can be refused.
            Directory.Delete(_device, true);
            app = Launcher.Launch(_device);
            app.Tap("I Disagree");
            Assert.True(app.IsFinishing);
        }

        [Fact]
        public void Introduction_FirstHomeOpensItWithTheBackKeyOff_ArrowsStopAtTheEnds_SkipStartAndTheMenuOpenAndCloseIt()
        {
            var app = Launcher.Launch(_device);
            app.Tap("I Understand and Agree");
            Assert.IsType<AppDescriptionPage>(app.CurrentPage);
            // With no toolbar and Back leaving the page in place, the first introduction cannot be
            // left with the back key.
            Assert.DoesNotContain("Toolbar:", app.Screen());
            app.Back();
            Assert.IsType<AppDescriptionPage>(app.CurrentPage);

            var intro = (AppDescriptionViewModel)app.CurrentPage.BindingContext;
            // On the first item there is no left arrow to tap, and Tap throws
            // InvalidOperationException, which is how these tests check that a control is absent.
            Assert.Throws<InvalidOperationException>(() => app.Tap("ic_preview_left_nml.png"));
            app.Tap("ic_preview_right_nml.png");
            app.Tap("ic_preview_right_nml.png");
            Assert.Contains(intro.Items[2].Description, app.Screen());
            Assert.Throws<InvalidOperationException>(() => app.Tap("ic_preview_right_nml.png"));
            // With three items at positions 0 to 2, NextPage on the last one leaves Position at 2.
            app.Run(() => intro.NextPage.Execute(null));
            Assert.Equal(2, intro.Position);
            // The last item offers Start instead of Skip.
            Assert.Throws<InvalidOperationException>(() => app.Tap("Skip"));
            app.Tap("ic_preview_left_nml.png");
            app.Tap("ic_preview_left_nml.png");
            Assert.Contains(intro.Items[0].Description, app.Screen());

            app.Tap("ic_preview_right_nml.png");
            app.Tap("ic_preview_right_nml.png");
            app.Tap("Start");
            Assert.IsType<HomePage>(app.CurrentPage);

            Menu(app, "How to Use");
            Assert.IsType<AppDescriptionPage>(app.CurrentPage);
            // Opened from the menu, Skip goes back to the information menu rather than to Home.
            app.Tap("Skip");
            Assert.IsType<InfomationMenuPage>(app.CurrentPage);
        }

        [Fact]
        public void Home_OneTilePerCategoryInOrder_ATileOpensItsPreviewOnceEvenTappedTwice_MenuOpensInformation()
        {
            var app = Home();
            var tiles = ((Grid)app.CurrentPage.FindByName("layoutGrid")).Children.OfType<Grid>().ToList();
            // The tiles are compared in order with PrintSettings.GetCategoryList(), then by title,
            // description and automation id.
            Assert.Equal(PrintSettings.GetCategoryList(), tiles.Select(t => ((LayoutCategoryItem)t.BindingContext).Settings.Category));
            Assert.Equal(new[] { "Single", "N-up", "Bookmark", "Shuffle", "Combination", "Seal" }, tiles.Select(t => t.FindByName<Label>("TitleLabel").Text));
            Assert.Equal("Make a collage of 2, 4, or 8 prints.", tiles[1].FindByName<Label>("DescriptionLabel").Text);
            Assert.Equal(new[] { "single", "nup", "bookmark", "shuffle", "combination", "seal" }.Select(c => "ctl_home_layout_" + c),
                tiles.Select(t => ((LayoutCategoryItem)t.BindingContext).AutomationId));

            // Two taps before the first push has finished.
            var touch = tiles[4].Children.OfType<Image>().Single(i => Controls.GetTouchUpInsideCommand(i) != null);
            // One touch effect on the tile's touch image is expected.
            Assert.Single(touch.Effects);
            // Both down/up pairs run inside one Run, so the second tap arrives before the first
            // push is done. A stack of exactly 2, Home and the preview, shows it pushed nothing.
            // tiles[4] is Combination.
            app.Run(() =>
            {
                foreach (var tap in new[] { 1, 2 })
                {
                    Controls.GetTouchDownCommand(touch).Execute(null);
                    Controls.GetTouchUpInsideCommand(touch).Execute(null);
                }
            });
            Assert.IsType<LayoutPreviewPage>(app.CurrentPage);
            Assert.Equal("Combination", app.CurrentPage.Title);
            Assert.Equal(2, app.CurrentPage.Navigation.NavigationStack.Count);

            app.Back();
            app.Tap("Menu");
            Assert.IsType<InfomationMenuPage>(app.CurrentPage);
        }

        [Fact]
        public void InformationMenu_EachRowOpensItsPage()
        {
            var app = Home();
            app.Tap("Menu");
            // Each menu row text paired with the page type it must open; after each row, Back must
            // return to the menu.
            var rows = new Dictionary<string, Type>
            {
                { "About", typeof(AppInfoPage) }, { "How to Use", typeof(AppDescriptionPage) },
                { "Application Setting", typeof(AppSettingPage) }, { "Print History", typeof(PrintHistoryPage) },
            };
            foreach (var row in rows)
            {
                app.Tap(row.Key);
                Assert.IsType(row.Value, app.CurrentPage);
                app.Back();
                Assert.IsType<InfomationMenuPage>(app.CurrentPage);
            }
        }

        [Fact]
        public void About_ShowsTheManifestVersion_DoubleTapShowsTheBuildAndBack_LicencesShowLicenceTxt()
        {
            var app = Home();
            Menu(app, "About");
            // The version is read from AndroidManifest.xml in the test's base directory, and its
            // attributes are in the Android namespace.
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            // The version label is the only shown label with a gesture recognizer.
            var version = OnScreen<Label>(app).Single(l => l.GestureRecognizers.Count > 0);
            Assert.Equal("Version " + manifest.Attribute(android + "versionName").Value, version.Text);
            // Fires the double-tap recognizer directly through app.Run. The first double tap shows
            // the build code, and the second brings the version back.
            void DoubleTap() => app.Run(() => ((TapGestureRecognizer)version.GestureRecognizers.Single(g => ((TapGestureRecognizer)g).NumberOfTapsRequired == 2)).SendTapped(version));
            DoubleTap();
            Assert.Equal("Build " + manifest.Attribute(android + "versionCode").Value, version.Text);
            DoubleTap();
            Assert.StartsWith("Version ", version.Text);

            app.Tap("Licences of third-party software");
            Assert.IsType<LicencePage>(app.CurrentPage);
            // The embedded Licence.txt must equal the single label shown on the licence page.
            using (var licence = new StreamReader(typeof(App).Assembly.GetManifestResourceStream("ElvaFen.Forms.Resources.Licence.Licence.txt")))
            {
                Assert.Equal(licence.ReadToEnd(), OnScreen<Label>(app).Single().Text);
            }
        }

        [Fact]
        public void AppSetting_SaveHistorySwitchIsKeptAndDecidesWhereAPrintGoes_DeleteAllAsksThenEmptiesTheHistory()
        {
            var app = Home();
            InstallPrintingApp(app);
            Print(app, 40);
            // The switch starts on, so the first print goes to History.
            Assert.Single(Pages(app, "History"));
            Menu(app, "Application Setting");
            Assert.Contains("Save Print History (on)", app.Screen());
            app.Tap("Save Print History");

            // The relaunch shows the switch still off, so the setting is kept on the device.
            app = Launcher.Launch(_device);
            Menu(app, "Application Setting");
            Assert.Contains("Save Print History (off)", app.Screen());
            app.Back();
            app.Back();
            Print(app, 200);
            // With the switch off, the 200 print adds nothing to History, which still holds the
            // first page, and its page lands in TmpHistory instead.
            Assert.Single(Pages(app, "History"));
            Assert.Equal(200, Shade(Pages(app, "TmpHistory").Single()));

            Menu(app, "Application Setting");
            // The alert count is taken first, so the end can check that exactly the two
            // confirmations were shown.
            var alerts = app.Device.Alerts.Count;
            // Answers are queued before the tap that raises the alert. "No" leaves History as it
            // was.
            app.Device.Answers.Enqueue("No");
            app.Tap("Delete All Print History");
            Assert.Equal("Are you sure you want to delete printing history?", app.Device.Alerts.Last().Message);
            Assert.Single(Pages(app, "History"));
            app.Device.Answers.Enqueue("Yes");
            app.Tap("Delete All Print History");
            // "Yes" empties both History and TmpHistory.
            Assert.Empty(Pages(app, "History"));
            Assert.Empty(Pages(app, "TmpHistory"));

            app.Back();
            app.Tap("Print History");
            Assert.Contains("No Print History", app.Screen());
            // Only the two confirmations appeared; the empty history page added no alert.
            Assert.Equal(alerts + 2, app.Device.Alerts.Count);
        }

        [Fact]
        public void PrintHistory_NewestFirst_ATapPreviews_CloseAndBackCloseThePreview_ReprintHintsChecksMovesAndSends()
        {
            var app = Home();
            InstallPrintingApp(app);
            Print(app, 40, 120, 200);
            // Dropping every line that starts with "installed " from the device's state file takes
            // the printing app off the device for the first reprint below.
            File.WriteAllLines(app.Device.StatePath, File.ReadAllLines(app.Device.StatePath).Where(l => !l.StartsWith("installed ")));
            Menu(app, "Print History");
            var history = (PrintHistoryViewModel)app.CurrentPage.BindingContext;
            // 200 was printed last, so it comes first.
            Assert.Equal(new[] { 200, 120, 40 }, history.HistoryImages.Select(i => Shade(i.Path)));

            var preview = app.CurrentPage.FindByName<PreviewView>("HistoryPreviewView");
            // Index 2 is the oldest entry, shade 40.
            app.TapPhoto(2);
            Assert.True(preview.IsVisible);
            Assert.Contains("[Preview/Reprint]", app.Screen());
            app.Tap("Close");
            Assert.False(preview.IsVisible);
            app.TapPhoto(2);
            // With the preview open, Back closes it and stays on the history page.
            app.Back();
            Assert.IsType<PrintHistoryPage>(app.CurrentPage);
            Assert.False(preview.IsVisible);

            // The printing app is gone: the paper hint, then the install question.
            var alerts = app.Device.Alerts.Count;
            var intents = app.Device.Intents.Count;
            app.TapPhoto(2);
            // The two answers go to the two alerts in turn: "OK" to the paper hint and "No" to the
            // install question, so no intent is sent.
            app.Device.Answers.Enqueue("OK");
            app.Device.Answers.Enqueue("No");
            app.Tap("Preview/Reprint");
            Assert.Contains("Set the printer to feed a 100 x 148mm card continuously.", app.Device.Alerts[alerts].Message);
            Assert.Equal(string.Format(LocalizeStrings.ms_Install_App_CPIS, LocalizeStrings.gl_App_Name), app.Device.Alerts[alerts + 1].Message);
            Assert.Equal(intents, app.Device.Intents.Count);

            InstallPrintingApp(app);
            app.TapPhoto(2);
            app.Tap("Preview/Reprint");
            var newest = PrintHistoryService.Instance.EnumHistoryImages().ToList();
            // The reprinted 40 moves to the front: [40, 200, 120].
            Assert.Equal(new[] { 40, 200, 120 }, newest.Select(i => Shade(i.Path)));
            Assert.Equal(intents + 1, app.Device.Intents.Count);
            var intent = System.Text.Json.JsonDocument.Parse(app.Device.Intents.Last()).RootElement;
            Assert.Equal("android.intent.action.SEND_MULTIPLE", intent.GetProperty("action").GetString());
            // The flags come back as an int and must equal the two flags ORed together.
            Assert.Equal(Android.Content.ActivityFlags.GrantReadUriPermission | Android.Content.ActivityFlags.MultipleTask, (Android.Content.ActivityFlags)intent.GetProperty("flags").GetInt32());
            // The single stream is the content URI of the newest history file.
            Assert.Equal("content://SPLProvider/history/" + Path.GetFileName(newest[0].Path), intent.GetProperty("streams").EnumerateArray().Single().GetString());
            Assert.False(preview.IsVisible);

            // An entry whose settings name no paper: the unknown-error alert, nothing sent.
            File.WriteAllText(history.HistoryImages.First().JSONPath, "{}");
            // Index 0 is the entry whose JSON was just replaced with "{}", so it names no paper.
            app.TapPhoto(0);
            app.Tap("Preview/Reprint");
            Assert.Equal(LocalizeStrings.ms_Unknown_Error, app.Device.Alerts.Last().Message);
            // No intent was sent for that entry, so the count is unchanged.
            Assert.Equal(intents + 1, app.Device.Intents.Count);
        }

        [Fact]
        public void SleepAndResume_ReachThePageOnTopAndItsViewModel()
        {
            var app = Home();
            Photos(app, 40);
            app.Tap("Single");
            app.Tap("Select Photos");
            // One photo gives one cell. A photo written while the app sleeps shows after Resume,
            // so resuming reaches the page on top.
            Assert.Contains("Grid: 1 cells", app.Screen());
            app.Sleep();
            Photos(app, 120);
            app.Resume();
            Assert.Contains("Grid: 2 cells", app.Screen());

            // To the background while the photos load, and back.
            app.Tap("Cancel");
            // Sends the app to the background as soon as the selection page appears, while its
            // photos are still loading. The handler stays on the Application for the rest of the
            // test.
            Xamarin.Forms.Application.Current.PageAppearing += (sender, page) =>
            {
                if (page is PhotoSelectPage)
                {
                    app.Sleep();
                }
            };
            app.Tap("Select Photos");
            app.Resume();
            // After that resume the grid still has both photos.
            Assert.Contains("Grid: 2 cells", app.Screen());
        }
    }
}
