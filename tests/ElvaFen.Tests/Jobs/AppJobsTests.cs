using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using ElvaFen.AndroidHost;
using ElvaFen.Forms;
using ElvaFen.Forms.Models.CellItem;
using ElvaFen.Forms.Models.Photo;
using ElvaFen.Forms.Models.Layout;
using ElvaFen.Forms.Models.PrintHistory;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Forms.ViewModels.Pages;
using ElvaFen.Forms.ViewModels.Pages.Information;
using ElvaFen.Forms.Views.Controls.GridView;
using ElvaFen.Forms.Views.Pages;
using ElvaFen.Forms.Views.Pages.Information;
using ElvaFen.Models.Common;
using ElvaFen.Models.Layout;
using ElvaFen.Models.PrintCapabilities;
using ElvaFen.Models.PrintSettings;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace ElvaFen.Tests.Jobs
{
    /// <summary>
    /// The app's jobs as its users run them: started by the launcher, driven through the pages' buttons, rows and
    /// gestures, the toolbar through 001's page renderer, alerts answered from the device's queue. Each test has
    /// its own device.
    /// </summary>
    [Collection("Device")]
    public class AppJobsTests
    {
        /// <summary>
        /// The test host keeps some of the thread pool's few threads (one a core) blocked, so the app's background
        /// work would wait for the pool to grow; on the phone it starts at once.
        /// </summary>
        static AppJobsTests() => ThreadPool.SetMinThreads(8, 8);

        static string NewDevice() => Path.Combine(Path.GetTempPath(), "elvafen-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>A launch in a new process: the app's static state starts afresh, as it does on the phone.</summary>
        static Launcher Launch(string device)
        {
            typeof(HomeViewModel).GetField("_isFirstLaunch", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            typeof(PrintHistoryService).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return Launcher.Launch(device);
        }

        /// <summary>The first launch on a new device, the EULA agreed and the introduction skipped: Home.</summary>
        static Launcher Home(string device = null)
        {
            var app = Launch(device ?? NewDevice());
            Tap(app, "I Understand and Agree");
            Tap(app, "Skip");
            Assert.IsType<HomePage>(app.CurrentPage);
            return app;
        }

        static bool Shown(Element element) => element == null || element is Page || (((VisualElement)element).IsVisible && Shown(element.Parent));

        static IEnumerable<T> OnScreen<T>(Launcher app) where T : VisualElement => app.CurrentPage.Descendants().OfType<T>().Where(Shown);

        static void Tap(Launcher app, string button) => app.Run(OnScreen<Button>(app).Single(b => b.Text == button).SendClicked);

        static void TapRow(Launcher app, string title)
        {
            var list = OnScreen<ListView>(app).Single();
            var row = list.ItemsSource.Cast<CellItem>().ToList().FindIndex(i => i.Title == title);
            app.Run(() => list.NotifyRowTapped(row, null));
        }

        static void TapGesture(Launcher app, View view, int taps = 1) =>
            app.Run(() => view.GestureRecognizers.OfType<TapGestureRecognizer>().Single(g => g.NumberOfTapsRequired == taps).SendTapped(view));

        static Image Arrow(Launcher app, string side) => OnScreen<Image>(app).SingleOrDefault(i => (i.Source as FileImageSource)?.File == $"ic_preview_{side}_nml.png");

        static void Menu(Launcher app, string row)
        {
            app.Tap("ctl_navigation_right_text_button");
            TapRow(app, row);
        }

        /// <summary>
        /// The device's photos printed with the category's settings as Layout Preview's print stores them: each
        /// page rendered by PrintImageRenderer on the device's canvas and added to the history with the settings.
        /// </summary>
        static void Print(Launcher app, LayoutCategory category, params byte[] shades)
        {
            foreach (var shade in shades)
            {
                using (var bitmap = new SKBitmap(600, 400))
                {
                    bitmap.Erase(new SKColor(shade, shade, shade));
                    using (var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Jpeg, 90))
                    File.WriteAllBytes(Path.Combine(app.Device.StorageDir, $"photo-{shade}.jpg"), data.ToArray());
                }
            }
            var photos = DependencyService.Get<ILocalPhotoProvider>().Query(null, CancellationToken.None).ToList();
            var settings = new PrintSettings(category);
            var renderer = new PrintImageRenderer(settings.Attributes, DependencyService.Get<ICanvasCreator>());
            renderer.SetImageList(shades.Select(shade => photos.Single(p => p.Path.EndsWith($"-{shade}.jpg"))).ToList());
            PrintHistoryService.Instance.PrintSettingAttributes = settings.Attributes;
            for (var page = 0; page < renderer.GetPageCount(); page++)
            {
                using (var stream = new MemoryStream())
                {
                    renderer.Render(stream, page, new PrintImageOption(), CancellationToken.None);
                    stream.Seek(0, SeekOrigin.Begin);
                    PrintHistoryService.Instance.AddHistoryImage(stream);
                }
                Thread.Sleep(20);   // history entries are named by the time, to the hundredth of a second
            }
        }

        /// <summary>The grey of the printed page's middle, which is its photo's.</summary>
        static int Shade(HistoryImage page)
        {
            using (var bitmap = SKBitmap.Decode(page.Path))
            {
                return bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2).Red / 40 * 40;
            }
        }

        static void InstallPrintingApp(Launcher app)
        {
            var link = typeof(ElvaFen.Droid.Models.ApplicationLink.ApplicationLinkManager);
            string Constant(string name) => (string)link.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
            app.Device.Install(Constant("PackageNameCPIS"), new Uri(Constant("URLSchemeCPISPhotos")).Scheme);
        }

        static bool BackShown(Launcher app) => app.Screen().Contains("[ctl_navigation_back]");

        [Fact]
        public void Start_EulaAgreeMakesHomeTheRootForLaterLaunches_DisagreeFinishes()
        {
            var device = NewDevice();
            var app = Launch(device);
            Assert.IsType<EulaPage>(app.CurrentPage);
            Assert.False(BackShown(app));

            Tap(app, "I Understand and Agree");
            Assert.IsType<HomePage>(app.CurrentPage.Navigation.NavigationStack[0]);

            app = Launch(device);
            Assert.IsType<HomePage>(app.CurrentPage);
            Assert.False(BackShown(app));

            app = Launch(NewDevice());
            Tap(app, "I Disagree");
            Assert.True(app.IsFinishing);
        }

        [Fact]
        public void Introduction_FirstHomeOpensItWithTheBackKeyOff_ArrowsStopAtTheEnds_SkipStartAndTheMenuOpenAndCloseIt()
        {
            var app = Launch(NewDevice());
            Tap(app, "I Understand and Agree");
            Assert.IsType<AppDescriptionPage>(app.CurrentPage);
            Assert.DoesNotContain("Toolbar:", app.Screen());
            app.Back();
            Assert.IsType<AppDescriptionPage>(app.CurrentPage);

            var intro = (AppDescriptionViewModel)app.CurrentPage.BindingContext;
            Assert.Null(Arrow(app, "left"));
            TapGesture(app, Arrow(app, "right"));
            TapGesture(app, Arrow(app, "right"));
            Assert.Contains(intro.Items[2].Description, app.Screen());
            Assert.Null(Arrow(app, "right"));
            app.Run(() => intro.NextPage.Execute(null));
            Assert.Equal(2, intro.Position);
            Assert.DoesNotContain(OnScreen<Button>(app), b => b.Text == "Skip");
            TapGesture(app, Arrow(app, "left"));
            TapGesture(app, Arrow(app, "left"));
            Assert.Contains(intro.Items[0].Description, app.Screen());

            TapGesture(app, Arrow(app, "right"));
            TapGesture(app, Arrow(app, "right"));
            Tap(app, "Start");
            Assert.IsType<HomePage>(app.CurrentPage);

            Menu(app, "How to Use");
            Assert.IsType<AppDescriptionPage>(app.CurrentPage);
            Tap(app, "Skip");
            Assert.IsType<InfomationMenuPage>(app.CurrentPage);
        }

        [Fact]
        public void Home_OneTilePerCategoryInOrder_ATileOpensItsPreviewOnceEvenTappedTwice_MenuOpensInformation()
        {
            var app = Home();
            var tiles = ((Grid)app.CurrentPage.FindByName("layoutGrid")).Children.OfType<Grid>().ToList();
            Assert.Equal(PrintSettings.GetCategoryList(), tiles.Select(t => ((LayoutCategoryItem)t.BindingContext).Settings.Category));
            Assert.Equal(new[] { "Single", "N-up", "Bookmark", "Shuffle", "Combination", "Seal" }, tiles.Select(t => t.FindByName<Label>("TitleLabel").Text));
            Assert.Equal("Make a collage of 2, 4, or 8 prints.", tiles[1].FindByName<Label>("DescriptionLabel").Text);

            var touch = tiles[4].Children.OfType<Image>().Single(i => ElvaFen.Forms.Views.Effects.Controls.GetTouchUpInsideCommand(i) != null);
            app.Run(() =>
            {
                foreach (var tap in new[] { 1, 2 })
                {
                    ElvaFen.Forms.Views.Effects.Controls.GetTouchDownCommand(touch).Execute(null);
                    ElvaFen.Forms.Views.Effects.Controls.GetTouchUpInsideCommand(touch).Execute(null);
                }
            });
            Assert.IsType<LayoutPreviewPage>(app.CurrentPage);
            Assert.Equal("Combination", app.CurrentPage.Title);
            Assert.Equal(2, app.CurrentPage.Navigation.NavigationStack.Count);

            app.Back();
            app.Tap("ctl_navigation_right_text_button");
            Assert.IsType<InfomationMenuPage>(app.CurrentPage);
        }

        [Fact]
        public void InformationMenu_EachRowOpensItsPage()
        {
            var app = Home();
            app.Tap("ctl_navigation_right_text_button");
            var rows = new Dictionary<string, Type>
            {
                { "About", typeof(AppInfoPage) }, { "How to Use", typeof(AppDescriptionPage) },
                { "Application Setting", typeof(AppSettingPage) }, { "Print History", typeof(PrintHistoryPage) },
            };
            foreach (var row in rows)
            {
                TapRow(app, row.Key);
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
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var version = OnScreen<Label>(app).Single(l => l.GestureRecognizers.Count > 0);
            Assert.Equal("Version " + manifest.Attribute(android + "versionName").Value, version.Text);
            TapGesture(app, version, 2);
            Assert.Equal("Build " + manifest.Attribute(android + "versionCode").Value, version.Text);
            TapGesture(app, version, 2);
            Assert.StartsWith("Version ", version.Text);

            TapRow(app, "Licences of third-party software");
            Assert.IsType<LicencePage>(app.CurrentPage);
            using (var licence = new StreamReader(typeof(App).Assembly.GetManifestResourceStream("ElvaFen.Forms.Resources.Licence.Licence.txt")))
            {
                Assert.Equal(licence.ReadToEnd(), OnScreen<Label>(app).Single().Text);
            }
        }

        [Fact]
        public void AppSetting_SaveHistorySwitchIsKept_DeleteAllAsksThenEmptiesTheHistory()
        {
            var device = NewDevice();
            var app = Home(device);
            Menu(app, "Application Setting");
            var saveHistory = ((ITemplatedItemsView<Cell>)OnScreen<ListView>(app).Single()).TemplatedItems.OfType<SwitchCell>().Single();
            Assert.True(saveHistory.On);
            app.Run(() => saveHistory.On = false);

            app = Launch(device);
            Menu(app, "Application Setting");
            Assert.False(((ITemplatedItemsView<Cell>)OnScreen<ListView>(app).Single()).TemplatedItems.OfType<SwitchCell>().Single().On);

            Print(app, LayoutCategory.Single, 40, 120);
            app.Device.Answers.Enqueue("No");
            TapRow(app, "Delete All Print History");
            Assert.Equal("Are you sure you want to delete printing history?", app.Device.Alerts.Last().Message);
            Assert.Equal(2, PrintHistoryService.Instance.EnumHistoryImages().Count());
            app.Device.Answers.Enqueue("Yes");
            TapRow(app, "Delete All Print History");
            Assert.Empty(PrintHistoryService.Instance.EnumHistoryImages());

            app.Tap("ctl_navigation_back");
            TapRow(app, "Print History");
            Assert.Contains("No Print History", app.Screen());
            Assert.Equal(2, app.Device.Alerts.Count);
        }

        [Fact]
        public void PrintHistory_NewestFirst_ATapPreviews_CloseAndBackCloseThePreview_ReprintHintsChecksMovesAndSends()
        {
            var app = Home();
            Print(app, LayoutCategory.Single, 40, 120, 200);
            Menu(app, "Print History");
            var history = (PrintHistoryViewModel)app.CurrentPage.BindingContext;
            Assert.Equal(new[] { 200, 120, 40 }, history.HistoryImages.Select(Shade));

            var grid = OnScreen<GridView>(app).Single();
            var preview = app.CurrentPage.FindByName<PreviewView>("HistoryPreviewView");
            void Open(int cell) => app.Run(() => grid.InvokeItemSelectedEvent(grid, history.HistoryImages.ElementAt(cell), cell));
            Open(2);
            Assert.True(preview.IsVisible);
            Assert.Contains("[Preview/Reprint]", app.Screen());
            Tap(app, "Close");
            Assert.False(preview.IsVisible);
            Open(2);
            app.Back();
            Assert.IsType<PrintHistoryPage>(app.CurrentPage);
            Assert.False(preview.IsVisible);

            Open(2);
            app.Device.Answers.Enqueue("OK");
            app.Device.Answers.Enqueue("No");
            Tap(app, "Preview/Reprint");
            Assert.Contains("Set the printer to feed a 100 x 148mm card continuously.", app.Device.Alerts[0].Message);
            Assert.Equal(string.Format(LocalizeStrings.ms_Install_App_CPIS, LocalizeStrings.gl_App_Name), app.Device.Alerts[1].Message);
            Assert.Empty(app.Device.Intents);

            InstallPrintingApp(app);
            Open(2);
            Tap(app, "Preview/Reprint");
            var newest = PrintHistoryService.Instance.EnumHistoryImages().ToList();
            Assert.Equal(new[] { 40, 200, 120 }, newest.Select(Shade));
            var intent = System.Text.Json.JsonDocument.Parse(app.Device.Intents.Single()).RootElement;
            Assert.Equal("android.intent.action.SEND_MULTIPLE", intent.GetProperty("action").GetString());
            Assert.EndsWith("/" + Path.GetFileName(newest[0].Path), intent.GetProperty("streams").EnumerateArray().Single().GetString());
            Assert.False(preview.IsVisible);
        }

        [Fact]
        public void SleepAndResume_ReachThePageOnTopAndItsViewModel()
        {
            var app = Home();
            Menu(app, "Print History");
            Assert.Contains("No Print History", app.Screen());
            app.Sleep();
            Print(app, LayoutCategory.Single, 80);
            app.Resume();
            Assert.DoesNotContain("No Print History", app.Screen());
            Assert.Single(((PrintHistoryViewModel)app.CurrentPage.BindingContext).HistoryImages);
        }
    }
}
