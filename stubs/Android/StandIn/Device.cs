// Stand-in only (no Android counterpart): the device behind the Android stand-in. One folder holds it all:
//   storage/          external storage (the photos, the export folder)
//   data/             the app's private data: shared_prefs/*.xml, files/ (MyDocuments, print history), cache/
//   device.txt        device state, one fact a line: "installed <package> [<url scheme> ...]" (an installed app and
//                     the schemes it answers), "deny <permission>" (the user denies it), "granted <permission>" and
//                     "asked <permission>" (written by the device when the system dialog is answered)
//   intents.log       every intent the app started, one JSON object a line
// The folder comes from the ELVAFEN_DEVICE environment variable and is created when missing. The app sees the
// device through fixed paths (like /storage/emulated/0 on a phone): a per-process folder whose links point at the
// device opened last, so a process can run several devices one after the other.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Android.StandIn
{
    public sealed class Device
    {
        public const string FolderVariable = "ELVAFEN_DEVICE";

        static readonly string MountDir = Path.Combine(Path.GetTempPath(), "elvafen-android-" + Environment.ProcessId);

        public static Device Current { get; private set; }

        /// <summary>The device folder (as given, not the path the app sees).</summary>
        public string Folder { get; }

        public string StorageDir => Path.Combine(MountDir, "sdcard");
        public string DataDir => Path.Combine(MountDir, "data");
        public string FilesDir => Path.Combine(DataDir, "files");
        public string CacheDir => Path.Combine(DataDir, "cache");
        public string StatePath => Path.Combine(Folder, "device.txt");
        public string IntentLogPath => Path.Combine(Folder, "intents.log");

        /// <summary>Answers for the coming alerts and action sheets, by button text; when empty the accept (first) button is taken.</summary>
        public Queue<string> Answers { get; } = new Queue<string>();

        /// <summary>Every alert and action sheet shown, in order.</summary>
        public List<Alert> Alerts { get; } = new List<Alert>();

        /// <summary>The dialogs on screen (e.g. a progress dialog), topmost last.</summary>
        public List<Android.App.Dialog> Dialogs { get; } = new List<Android.App.Dialog>();

        /// <summary>Every dialog shown, in order, whether still on screen or not.</summary>
        public List<Android.App.Dialog> ShownDialogs { get; } = new List<Android.App.Dialog>();

        Device(string folder)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Path.Combine(Folder, "storage"));
            Directory.CreateDirectory(Path.Combine(Folder, "data", "files"));
            Directory.CreateDirectory(Path.Combine(Folder, "data", "cache"));
            Directory.CreateDirectory(MountDir);
            Link("sdcard", Path.Combine(Folder, "storage"));
            Link("data", Path.Combine(Folder, "data"));
            // Xamarin.Android's MyDocuments is the app's files folder; .NET on Linux reads it from this variable.
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", FilesDir);
        }

        static void Link(string name, string target)
        {
            var path = Path.Combine(MountDir, name);
            // The link of the device opened before, whose folder may be gone by now.
            var link = new FileInfo(path);
            if (link.LinkTarget != null)
            {
                link.Delete();
            }
            Directory.CreateSymbolicLink(path, target);
        }

        /// <summary>Opens the device named by ELVAFEN_DEVICE (a temporary folder when unset); the host does this when it creates the app's process.</summary>
        public static Device Open()
        {
            var folder = Environment.GetEnvironmentVariable(FolderVariable);
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Path.GetTempPath(), "elvafen-device");
            }
            Current = new Device(folder);
            return Current;
        }

        public void Install(string package, params string[] schemes) => AddState("installed " + string.Join(" ", new[] { package }.Concat(schemes)));

        /// <summary>The user denies the permission: in the system dialog, or by switching it off in the app's settings once granted.</summary>
        public void Deny(string permission)
        {
            var lines = File.Exists(StatePath) ? File.ReadAllLines(StatePath) : new string[0];
            File.WriteAllLines(StatePath, lines.Where(l => l != "granted " + permission).Append("deny " + permission));
        }

        /// <summary>The intents started so far, one JSON object each (action, data, type, package, class, flags, streams, requestCode).</summary>
        public IReadOnlyList<string> Intents => File.Exists(IntentLogPath) ? File.ReadAllLines(IntentLogPath) : new string[0];

        internal IEnumerable<string[]> State(string verb) => (File.Exists(StatePath) ? File.ReadAllLines(StatePath) : new string[0])
            .Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            .Where(w => w.Length > 1 && w[0] == verb)
            .Select(w => w.Skip(1).ToArray());

        internal bool Has(string verb, string name) => State(verb).Any(w => w[0] == name);

        internal void AddState(string line) => File.AppendAllLines(StatePath, new[] { line });

        /// <summary>The installed package that answers the intent: by its class's package, else by its data's scheme.</summary>
        internal string Resolve(Android.Content.Intent intent)
        {
            if (intent.ComponentPackage != null)
            {
                return State("installed").Any(w => w[0] == intent.ComponentPackage) ? intent.ComponentPackage : null;
            }
            var scheme = intent.Data?.Scheme;
            return State("installed").FirstOrDefault(w => scheme != null && w.Skip(1).Contains(scheme))?[0];
        }

        internal void LogIntent(Android.Content.Intent intent, int requestCode)
        {
            var line = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                ["action"] = intent.Action,
                ["data"] = intent.Data?.ToString(),
                ["type"] = intent.Type,
                ["package"] = intent.ComponentPackage,
                ["class"] = intent.ComponentClass,
                ["flags"] = (int)intent.Flags,
                ["streams"] = intent.Streams.Select(u => u.ToString()).ToArray(),
                ["requestCode"] = requestCode,
            });
            File.AppendAllLines(IntentLogPath, new[] { line });
        }
    }

    /// <summary>One alert or action sheet as shown, and the button that answered it.</summary>
    public sealed class Alert
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string[] Buttons { get; set; }
        public string Answer { get; set; }

        public override string ToString() => $"[{Title}] {Message} ({string.Join(" | ", Buttons)}) -> {Answer}";
    }
}
