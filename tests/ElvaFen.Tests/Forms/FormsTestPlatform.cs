// Test-side setup: the smallest Xamarin.Forms platform the 002 tests need (Device.PlatformServices as Android,
// main-thread calls run inline) and in-memory answers for the services the app resolves, with the print history
// in a temporary folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ElvaFen.Forms.Common;
using ElvaFen.Forms.Models.FileAccess;
using ElvaFen.Models.Common;
using ElvaFen.Models.Permission;
using ElvaFen.Models.Preference;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace ElvaFen.Tests.Forms
{
    [CollectionDefinition("Forms")]
    public class FormsCollection { }

    static class FormsTestPlatform
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "elvafen-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>Applied before each test: the Droid tests' launches set the stand-in platform and the app's services.</summary>
        public static void Init()
        {
            // The launches made the app's singletons (e.g. the print history) on their devices.
            ElvaFen.AndroidHost.Launcher.NewProcess();
            Device.PlatformServices = new PlatformServices();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new Services());
            DependencyService.RegisterSingleton<IPreference>(new Services());
            DependencyService.RegisterSingleton<IPermissions>(new Services());
            DependencyService.RegisterSingleton<IContextService>(new Services());
            DependencyService.RegisterSingleton<IUIInfo>(new Services());
            DependencyService.RegisterSingleton<IPathEx>(new Services());
        }

        class Services : ISystemResourcesProvider, IPreference, IPermissions, IContextService, IUIInfo, IPathEx
        {
            readonly Dictionary<string, object> _values = new Dictionary<string, object>();
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
            public void Initialize(IContextService context) { }
            public bool GetBool(string key, bool defaultValue, string fileName = null) => _values.TryGetValue(key, out var v) ? (bool)v : defaultValue;
            public string GetString(string key, string defaultValue, string fileName = null) => _values.TryGetValue(key, out var v) ? (string)v : defaultValue;
            public bool SetBool(string key, bool value, string fileName = null) { _values[key] = value; return true; }
            public bool SetString(string key, string value, string fileName = null) { _values[key] = value; return true; }
            public void Initialize() { }
            public Task<bool> ShouldShowRequestPermissionRationaleAsync(IContextService context, PermissionGroup permission) => Task.FromResult(false);
            public Task<PermissionStatus> CheckPermissionStatusAsync(IContextService context, PermissionGroup permission) => Task.FromResult(PermissionStatus.Granted);
            public Task<PermissionStatus> RequestPermissionsAsync(IContextService context, PermissionGroup permission) => Task.FromResult(PermissionStatus.Granted);
            public object Current => null;
            public void FinishApp() { }
            public bool IsTablet() => false;
            public string GetDirectoryPath(DirectoryKey key) => Path.Combine(Root, key.ToString());
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => throw new NotSupportedException();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => input;
            public string GetMD5Hash(string input) => input;
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
            public void QuitApplication() { }
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        }
    }
}
