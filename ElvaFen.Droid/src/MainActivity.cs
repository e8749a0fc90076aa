/*
 * Android entry activity that starts Xamarin.Forms and brings up the shared ElvaFen app. On
 * tablets it first maps two view models to tablet-specific pages, then registers the view models
 * found in the shared Forms assembly. It initializes the carousel and cached-image renderers,
 * clears the image cache on a fresh start, and loads the app. Permission results go to the base
 * activity and then to the Permission singleton. A non-exported file provider is also declared.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Forms.Droid;
using ElvaFen.Forms.Common;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.ViewModels.Pages;
using ElvaFen.Forms.Views.Pages;

namespace ElvaFen.Droid
{
    /// <summary>
    /// The activity handles size and orientation changes itself, so rotation does not recreate it,
    /// and the intent filter lets VIEW intents using the app's scheme open it.
    /// </summary>
    [Activity(Name = "com.example.photolayout.MainActivity", Label = "@string/App_Name_Short", Icon = "@mipmap/ic_launcher", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, LaunchMode = LaunchMode.Standard)]
    [IntentFilter(
        new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryDefault },
        DataScheme = "com.example.photolayout",
        Label = "@string/App_Name_Short")]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set before base.OnCreate so the base activity has the toolbar layout when it builds
            // its views.
            ToolbarResource = ElvaFen.Droid.Resource.Layout.main_toolbar;

            base.OnCreate(savedInstanceState);
            // Forms is initialized before the renderers below and before LoadApplication.
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            // Setup Screen Orientation
            if (UIUtils.IsTablet())
            {
                // The explicit tablet page mappings are made before the assembly-wide registration
                // below.
                RequestedOrientation = ScreenOrientation.Portrait;

                // Register LayoutPreview Page
                NavigationService.Instance.Register(typeof(LayoutPreviewViewModel), typeof(LayoutPreviewPage_Tablet));

                // Register AppDescription Page
                NavigationService.Instance.Register(typeof(AppDescriptionViewModel), typeof(AppDescriptionPage_Tablet));
            }
            else
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            // Obtain any ViewModels in assembly for Android and register with Navigation Service
            NavigationService.Instance.RegisterViewModels(typeof(ElvaFen.Forms.App).Assembly);

            // Initiate Carousel of pictures
            CarouselView.FormsPlugin.Android.CarouselViewRenderer.Init();

            // Initialize FFImageLoading
            CachedImageRenderer.Init(true);

            // Only clear memory and disk cache if app is started for the first time
            if (savedInstanceState == null)
            {
                // Fire-and-forget: the discarded task is not awaited, so clearing can still be
                // running while the app loads.
                _ = ImageService.Instance.InvalidateCacheAsync(CacheType.All);
            }

            LoadApplication(new ElvaFen.Forms.App());
        }
        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // If no Permission instance exists yet, only the base activity sees the result.
            ElvaFen.Droid.Models.Permission.Permission.Instance?.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

    /// <summary>
    /// Not exported, so other apps reach its files only through URI permissions granted per intent,
    /// within the paths listed in xml/filepaths.
    /// </summary>
    [ContentProvider(new[] { "SPLProvider" }, Name = "com.example.photolayout.InternalFileProvider", Exported = false, GrantUriPermissions = true)]
    [MetaData("android.support.FILE_PROVIDER_PATHS", Resource = "@xml/filepaths")]
    public class InternalFileProvider : FileProvider
    {
    }

}
