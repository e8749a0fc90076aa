// Stand-in of Mono.Android's Android.Content, Android.Content.PM and Android.Content.Res: only the members
// ElvaFen.Droid calls. Every context talks to the one stand-in device (Android.StandIn.Device): its
// SharedPreferences are XML files under data/shared_prefs, its PackageManager reads the app's AndroidManifest.xml
// and the device state, and started intents are written to the device's intent log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.StandIn;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public string PackageName => PackageManager.Manifest.Attribute("package").Value;

        public Res.Resources Resources => Res.Resources.System;

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public Java.IO.File FilesDir => new Java.IO.File(Device.Current.FilesDir);

        /// <summary>
        /// The mode is ignored, and each call returns a new object that rereads the XML file on
        /// every get. Android keeps one cached in-memory instance per name.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        public virtual void StartActivity(Intent intent) => Start(intent, -1);

        internal static void Start(Intent intent, int requestCode)
        {
            // The intent is logged before it is resolved, so the device's log also holds starts
            // that then throw ActivityNotFoundException.
            Device.Current.LogIntent(intent, requestCode);
            if (Device.Current.Resolve(intent) == null)
            {
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            }
        }
    }

    public class ContextWrapper : Context
    {
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        MultipleTask = 0x08000000,
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ExtraStream = "android.intent.extra.STREAM";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public string ComponentPackage { get; private set; }
        public string ComponentClass { get; private set; }
        internal List<Android.Net.Uri> Streams { get; } = new List<Android.Net.Uri>();

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        /// <summary>
        /// Only a list of Uri values under ExtraStream is kept, in Streams. Every other extra is
        /// dropped, whereas Android stores each one in the intent's extras bundle.
        /// </summary>
        public Intent PutExtra(string name, Java.IO.ISerializable value)
        {
            if (name == ExtraStream && value is Java.Util.ArrayList list)
            {
                Streams.AddRange(list.OfType<Android.Net.Uri>());
            }
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetClassName(string packageName, string className)
        {
            ComponentPackage = packageName;
            ComponentClass = className;
            return this;
        }

        public override string ToString() => $"Intent {{ act={Action} dat={Data} typ={Type} cmp={ComponentPackage}/{ComponentClass} }}";
    }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    /// <summary>Android's own file format: data/shared_prefs/NAME.xml, a map of typed entries.</summary>
    class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string _path;
        readonly Dictionary<string, XElement> _edits = new Dictionary<string, XElement>();

        public SharedPreferences(string name)
        {
            _path = Path.Combine(Device.Current.DataDir, "shared_prefs", name + ".xml");
        }

        XElement Entry(string key) => File.Exists(_path)
            ? XDocument.Load(_path).Root.Elements().FirstOrDefault(e => (string)e.Attribute("name") == key)
            : null;

        public bool GetBoolean(string key, bool defValue)
        {
            var entry = Entry(key);
            // An entry of another type gives the default here. Android's SharedPreferences throws
            // ClassCastException when the stored value is not a boolean.
            return entry?.Name == "boolean" ? (bool)entry.Attribute("value") : defValue;
        }

        public string GetString(string key, string defValue)
        {
            var entry = Entry(key);
            // A stored value that is not a string gives the default here, where Android throws
            // ClassCastException.
            return entry?.Name == "string" ? entry.Value : defValue;
        }

        public ISharedPreferencesEditor Edit() => new SharedPreferences(Path.GetFileNameWithoutExtension(_path));

        public ISharedPreferencesEditor PutBoolean(string key, bool value)
        {
            _edits[key] = new XElement("boolean", new XAttribute("name", key), new XAttribute("value", value ? "true" : "false"));
            return this;
        }

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            _edits[key] = new XElement("string", new XAttribute("name", key), value);
            return this;
        }

        public bool Commit()
        {
            var doc = File.Exists(_path) ? XDocument.Load(_path) : new XDocument(new XElement("map"));
            foreach (var edit in _edits)
            {
                doc.Root.Elements().Where(e => (string)e.Attribute("name") == edit.Key).Remove();
                doc.Root.Add(edit.Value);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            doc.Save(_path);
            _edits.Clear();
            // This always returns true: a failed write throws the IO exception from saving instead
            // of returning false as Android's commit does.
            return true;
        }
    }

    public abstract class ContentProvider : Java.Lang.Object
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentProviderAttribute : Attribute
    {
        public ContentProviderAttribute(string[] authorities)
        {
            Authorities = authorities;
        }

        public string[] Authorities { get; }
        public string Name { get; set; }
        public bool Exported { get; set; }
        public bool GrantUriPermissions { get; set; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum LaunchMode
    {
        Standard = 0,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchAll = 0x20000,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        /// <summary>The app's AndroidManifest.xml, which the app's build copies beside its assembly.</summary>
        internal XElement Manifest => XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;

        internal bool Declares(string permission) => Manifest.Elements("uses-permission").Any(e => (string)e.Attribute(AndroidNs + "name") == permission);

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var manifest = Manifest;
            // Only the app's own package, from AndroidManifest.xml, is known, and the flags are
            // ignored. Any other name throws NameNotFoundException, even one Android would report
            // as installed.
            if (packageName != (string)manifest.Attribute("package"))
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = (string)manifest.Attribute(AndroidNs + "versionName"),
                VersionCode = (int)manifest.Attribute(AndroidNs + "versionCode"),
            };
        }

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            // This gives at most one ResolveInfo, naming the package the device resolves, and the
            // flags are ignored. Android lists every matching activity.
            var package = Device.Current.Resolve(intent);
            return package == null ? new List<ResolveInfo>() : new List<ResolveInfo> { new ResolveInfo { PackageName = package } };
        }

        public class NameNotFoundException : Java.Lang.Throwable
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public int SmallestScreenWidthDp { get; internal set; }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors)
        {
            States = states;
            Colors = colors;
        }

        internal int[][] States { get; }
        internal int[] Colors { get; }
    }

    /// <summary>The device's resources: a 360x640 dp phone at density 1, and the app's res/ folder beside its assembly.</summary>
    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { Density = 1, WidthPixels = 360, HeightPixels = 640 };

        public Configuration Configuration { get; } = new Configuration { SmallestScreenWidthDp = 360 };

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable(ResourceTable.Name("Drawable", id));
    }

    /// <summary>Stand-in only: resolves the app's resource ids (its Resource class) to names and files under Resources/.</summary>
    public static class ResourceTable
    {
        static Type AppResource => global::Android.App.Application.Context.GetType().Assembly.GetTypes()
            .First(t => t.Name == "Resource" && t.DeclaringType == null && t.GetNestedType("Id") != null);

        public static string Name(string kind, int id) => AppResource.GetNestedType(kind)?.GetFields()
            .FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == id)?.Name
            ?? throw new NotFoundException($"Resource ID #0x{id:x}");

        public static int Id(string kind, string name) => (int)(AppResource.GetNestedType(kind)?.GetField(name)?.GetRawConstantValue()
            ?? throw new NotFoundException(kind + " " + name));

        /// <summary>The file of a resource: Resources/&lt;folder&gt;/&lt;name&gt;.*, folder being the kind in lower case.</summary>
        public static string File(string kind, string name)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", kind.ToLowerInvariant());
            return Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
        }

        /// <summary>Reads "@kind/name" references as written in attributes.</summary>
        public static string File(string reference)
        {
            var parts = reference.TrimStart('@').Split('/');
            return File(parts[0], parts[1]);
        }
    }

    public class NotFoundException : Java.Lang.RuntimeException
    {
        public NotFoundException(string message) : base(message)
        {
        }
    }
}
