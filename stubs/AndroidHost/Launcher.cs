// The start of the app on the stand-in device (stubs/Android): does what Android does when the user taps the
// app's icon, and no more. It opens the device (the ELVAFEN_DEVICE folder), creates the app's Application (the
// class marked [Application]) and then its main activity ([Activity(MainLauncher = true)]) with its lifecycle:
// OnCreate with a null bundle, OnStart, OnResume. Run as a program it prints the screen and the alerts, then reads
// commands from standard input, one a line, until its end, and prints the screen after each:
//   tap <text or id>     taps what shows that text or automation id: a toolbar button (by text or id), a button, a
//                        tile, a list row, a view with a tap gesture (an image also by its file name, e.g.
//                        ic_preview_right_nml.png for the preview's next-page arrow)
//   photo <n>            taps the n-th cell (from 0) of the photo grid; longpress <n> long-presses it
//   answer <button>      the button that answers the next alert or action sheet (queued; the first button otherwise)
//   back                 the back key
//   sleep, resume        the app going to the background and coming back
//
// Public API, for tests and checks that act as a user:
//   var app = Launcher.Launch(deviceFolder);   // a new process's launch of the app on that device (null: ELVAFEN_DEVICE)
//   Launcher.NewProcess()   the app's static fields as a new process finds them (Launch does it first)
//   app.Device          the device: Answers (queue the button texts that answer the coming alerts and action sheets;
//                       the first button when empty), Alerts (every alert shown), Dialogs (progress dialogs on
//                       screen), ShownDialogs (every dialog shown), Intents (the started-intent log),
//                       Install(package, schemes...), Deny(permission)
//   app.Activity        the running activity; app.IsFinishing tells whether it has finished
//   app.CurrentPage     the page on screen (the top modal, or the navigation page's current page)
//   app.Run(action)     does something on the main thread (tap a button, run a command) and waits until the app is idle
//   app.Tap(name)       taps what shows that text or automation id, as a user's finger would (see tap above); the
//                       toolbar buttons' ids are ctl_navigation_back, ctl_navigation_left_text_button,
//                       ctl_navigation_right_text_button
//   app.TapPhoto(n), app.LongPressPhoto(n)   a tap or long press on the n-th cell of the grid on screen
//   app.Back()          the back key
//   app.Sleep(), app.Resume()   the app going to the background and coming back (OnPause/OnStop, OnStart/OnResume)
//   app.Command(line)   one of the program's commands above
//   app.Screen()        what is on screen, as text (what the program prints), with the alerts and dialogs shown since
//                       the last call
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content.Res;
using Android.Runtime;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Application = Android.App.Application;
using Button = Xamarin.Forms.Button;
using Device = Android.StandIn.Device;
using View = Android.Views.View;

namespace ElvaFen.AndroidHost
{
    public sealed class Launcher
    {
        static readonly Instrumentation Instrumentation = new Instrumentation();

        int _alertsShown;
        int _dialogsShown;

        public Device Device { get; private set; }
        public Activity Activity { get; private set; }
        public bool IsFinishing => Activity.IsFinishing;

        public static void Main()
        {
            var app = Launch(null);
            Console.WriteLine("Device: " + app.Device.Folder);
            Console.Write(app.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                try
                {
                    app.Command(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
                Console.Write(app.Screen());
            }
        }

        public void Command(string line)
        {
            var words = line.Trim().Split(' ', 2);
            var argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "tap": Tap(argument); break;
                case "photo": TapPhoto(int.Parse(argument)); break;
                case "longpress": LongPressPhoto(int.Parse(argument)); break;
                case "answer": Device.Answers.Enqueue(argument); break;
                case "back": Back(); break;
                case "sleep": Sleep(); break;
                case "resume": Resume(); break;
                default: throw new ArgumentException("Unknown command: " + words[0] + " (tap, photo, longpress, answer, back, sleep, resume)");
            }
        }

        public static Launcher Launch(string deviceFolder)
        {
            if (deviceFolder != null)
            {
                Environment.SetEnvironmentVariable(Device.FolderVariable, deviceFolder);
            }
            NewProcess();
            var launcher = new Launcher { Device = Device.Open() };
            var types = typeof(ElvaFen.Droid.MainActivity).Assembly.GetTypes();
            launcher.Run(() =>
            {
                var appType = types.Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
                var app = (Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                Instrumentation.CallApplicationOnCreate(app);
                var activityType = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                launcher.Activity = (Activity)Activator.CreateInstance(activityType);
                Instrumentation.CallActivityOnCreate(launcher.Activity, null);
                Instrumentation.CallActivityOnStart(launcher.Activity);
                Instrumentation.CallActivityOnResume(launcher.Activity);
            });
            return launcher;
        }

        /// <summary>
        /// Each static field of the app as it was before the app first ran in this process.
        /// </summary>
        static readonly Dictionary<FieldInfo, object> FirstValues = new Dictionary<FieldInfo, object>();

        /// <summary>
        /// What the app finds in a new process: every static field of the app as it was before the app first ran
        /// (e.g. Home's first-launch flag), so none of its singletons is made yet (the photo selection, the print
        /// history and its folders, the permission requests).
        /// </summary>
        public static void NewProcess()
        {
            foreach (var field in new[] { "ElvaFen.Droid", "ElvaFen.Forms", "ElvaFen.Models" }.Select(Assembly.Load)
                .SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsInitOnly && !f.IsLiteral))
            {
                if (FirstValues.TryGetValue(field, out var value))
                {
                    field.SetValue(null, value);
                }
                else
                {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(field.DeclaringType.TypeHandle);
                    FirstValues.Add(field, field.FieldType == field.DeclaringType ? null : field.GetValue(null));
                }
            }
        }

        /// <summary>
        /// Runs the action on the main thread, then waits until the app is idle: its main thread quiet, no work
        /// waiting for a thread, and nothing on screen saying that it is busy (a progress dialog, a running activity
        /// indicator).
        /// </summary>
        public void Run(Action action)
        {
            MainThread.Instance.Run(action);
            var end = DateTime.UtcNow.AddSeconds(60);
            while (Busy() && DateTime.UtcNow < end)
            {
                System.Threading.Thread.Sleep(10);
                MainThread.Instance.Run(null);
            }
        }

        bool Busy()
        {
            var page = Xamarin.Forms.Application.Current?.MainPage == null ? null : CurrentPage;
            return System.Threading.ThreadPool.PendingWorkItemCount > 0 || Device.Dialogs.OfType<ProgressDialog>().Any()
                || (page?.Descendants().OfType<ActivityIndicator>().Any(a => a.IsRunning && Shown(a, page)) ?? false);
        }

        public void Back() => Run(() => Activity.OnBackPressed());

        public void Sleep() => Run(() =>
        {
            Instrumentation.CallActivityOnPause(Activity);
            Instrumentation.CallActivityOnStop(Activity);
        });

        public void Resume() => Run(() =>
        {
            Instrumentation.CallActivityOnStart(Activity);
            Instrumentation.CallActivityOnResume(Activity);
        });

        public Page CurrentPage
        {
            get
            {
                var app = Xamarin.Forms.Application.Current;
                var page = app.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
                while (page is IPageContainer<Page> container && container.CurrentPage != null)
                {
                    page = container.CurrentPage;
                }
                return page;
            }
        }

        /// <summary>A tap on what shows the text or automation id: a toolbar button first, then the page's elements.</summary>
        public void Tap(string name)
        {
            var toolbar = Activity.FindViewById<ViewGroup>(ResourceTable.Id("Id", "toolbar"));
            var button = toolbar?.Visibility != ViewStates.Visible ? null : Views(toolbar).OfType<Android.Widget.Button>()
                .FirstOrDefault(b => b.Visibility == ViewStates.Visible && (b.Text == name || b.ContentDescription == name || ResourceTable.Name("Id", b.Id) == name));
            if (button != null)
            {
                Run(() => button.PerformClick());
                return;
            }
            var page = CurrentPage;
            // The innermost first: a button inside a view that has its own tap gesture is the button.
            foreach (var element in page.Descendants().OfType<VisualElement>().Where(e => Shown(e, page)).Reverse())
            {
                if (element is Button formsButton && Names(element).Contains(name))
                {
                    if (!formsButton.IsEnabled)
                    {
                        throw new InvalidOperationException(name + " is disabled.");
                    }
                    Run(() => formsButton.SendClicked());
                    return;
                }
                if (element is ListView list)
                {
                    var index = Enumerable.Range(0, list.TemplatedItems.Count).FirstOrDefault(i => Names(list.TemplatedItems[i]).Contains(name), -1);
                    if (index >= 0)
                    {
                        Run(() => list.NotifyRowTapped(index, list.TemplatedItems[index]));
                        return;
                    }
                }
                var gesture = (element as Xamarin.Forms.View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (gesture != null && element.IsEnabled && Names(element).Contains(name))
                {
                    Run(() => gesture.SendTapped((Xamarin.Forms.View)element));
                    return;
                }
                // A Home tile: a transparent view over the tile runs its command when the finger lifts inside it.
                var touchUpInside = (System.Windows.Input.ICommand)element.GetValue(ElvaFen.Forms.Views.Effects.Controls.TouchUpInsideCommandProperty);
                if (touchUpInside != null && Names(element.Parent).Contains(name))
                {
                    Run(() => touchUpInside.Execute(null));
                    return;
                }
            }
            throw new InvalidOperationException(name + " is not on screen.");
        }

        public void TapPhoto(int index) => Run(() => Cell(index).PerformClick());

        public void LongPressPhoto(int index) => Run(() => Cell(index).PerformLongClick());

        /// <summary>A cell of the photo grid on screen, in its native (RecyclerView) view.</summary>
        View Cell(int index)
        {
            var grid = CurrentPage.Descendants().OfType<ElvaFen.Forms.Views.Controls.GridView.GridView>().First();
            var control = ((ViewGroup)Xamarin.Forms.Platform.Android.Platform.GetRenderer(grid)).GetChildAt(0);
            return ((ViewGroup)control).GetChildAt(index);
        }

        /// <summary>Whether the element and all its parents up to the page are visible.</summary>
        static bool Shown(Element element, Page page) => element == page || (element is VisualElement v && v.IsVisible && Shown(v.Parent, page));

        /// <summary>The texts, automation ids and image file names that the element and what is in it show.</summary>
        static IEnumerable<string> Names(Element element) => new[] { element }.Concat(element.Descendants()).Concat((element as ViewCell)?.View?.Descendants().Prepend(((ViewCell)element).View) ?? Enumerable.Empty<Element>())
            .SelectMany(e => new[] { (e as Label)?.Text, (e as Button)?.Text, (e as TextCell)?.Text, (e as SwitchCell)?.Text, ElvaFen.Forms.Views.Effects.Automation.GetId(e), ((e as Image)?.Source as FileImageSource)?.File })
            .Where(n => !string.IsNullOrEmpty(n));

        public string Screen()
        {
            var text = new StringBuilder();
            var page = CurrentPage;
            text.AppendLine($"Page: {page.GetType().Name} \"{page.Title}\"");
            var toolbar = Activity.FindViewById<ViewGroup>(ResourceTable.Id("Id", "toolbar"));
            if (toolbar?.Visibility == ViewStates.Visible)
            {
                var items = Views(toolbar).Where(v => v.Visibility == ViewStates.Visible && v is TextView)
                    .Select(v => v is Android.Widget.Button b ? $"[{b.Text ?? b.ContentDescription ?? ResourceTable.Name("Id", b.Id)}]" : ((TextView)v).Text)
                    .Where(t => !string.IsNullOrEmpty(t));
                text.AppendLine("Toolbar: " + string.Join(" ", items));
            }
            foreach (var element in page.Descendants().OfType<VisualElement>().Where(e => Shown(e, page)))
            {
                if (element is Label label && !string.IsNullOrEmpty(label.Text ?? label.FormattedText?.ToString()))
                {
                    text.AppendLine("  " + (label.Text ?? label.FormattedText.ToString()));
                }
                else if (element is Button button && !string.IsNullOrEmpty(button.Text))
                {
                    text.AppendLine(button.IsEnabled ? $"  [{button.Text}]" : $"  [{button.Text}] (disabled)");
                }
                else if (element is ListView list)
                {
                    foreach (var cell in list.TemplatedItems)
                    {
                        text.AppendLine("  - " + string.Join(" ", Names(cell)) + (cell is SwitchCell switchCell ? (switchCell.On ? " (on)" : " (off)") : ""));
                    }
                }
                else if (element is FFImageLoading.Forms.CachedImage image && image.CacheKeyFactory?.GetKey(image.Source, image.BindingContext) is string key)
                {
                    // The image as it was loaded, from the cache it was stored in under its key.
                    var data = FFImageLoading.ImageService.Instance.LoadStream(_ => System.Threading.Tasks.Task.FromResult<System.IO.Stream>(null)).CacheKey(key)
                        .LoadAsync(System.Threading.CancellationToken.None).Result;
                    using (var codec = data == null ? null : SkiaSharp.SKCodec.Create(new System.IO.MemoryStream(data)))
                    {
                        text.AppendLine(codec == null ? "  Image: not loaded" : $"  Image: {codec.EncodedFormat} {codec.Info.Width}x{codec.Info.Height}");
                    }
                }
                else if (element is ElvaFen.Forms.Views.Controls.GridView.GridView grid && Xamarin.Forms.Platform.Android.Platform.GetRenderer(grid) is ViewGroup renderer && renderer.ChildCount > 0)
                {
                    var cells = Views(renderer.GetChildAt(0)).OfType<ElvaFen.Droid.Views.Controls.GridView.GridNativeCellLayout>().ToList();
                    text.AppendLine($"  Grid: {cells.Count} cells" + (cells.Any(c => c.Checked) ? ", checked " + string.Join(" ", cells.Select((c, i) => c.Checked ? i : -1).Where(i => i >= 0)) : ""));
                }
            }
            foreach (var dialog in Device.ShownDialogs.Skip(_dialogsShown).Union(Device.Dialogs).OfType<AlertDialog>())
            {
                text.AppendLine((dialog.IsShowing ? "Dialog: " : "Dialog (closed): ") + dialog.Message);
            }
            _dialogsShown = Device.ShownDialogs.Count;
            foreach (var alert in Device.Alerts.Skip(_alertsShown))
            {
                text.AppendLine("Alert: " + alert);
            }
            _alertsShown = Device.Alerts.Count;
            if (IsFinishing)
            {
                text.AppendLine("(finished)");
            }
            return text.ToString();
        }

        static IEnumerable<View> Views(View view) =>
            new[] { view }.Concat(view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Views(group.GetChildAt(i))) : Enumerable.Empty<View>());
    }
}
