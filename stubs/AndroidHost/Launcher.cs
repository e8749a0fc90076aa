// The start of the app on the stand-in device (stubs/Android): does what Android does when the user taps the
// app's icon, and no more. It opens the device (the ELVAFEN_DEVICE folder), creates the app's Application (the
// class marked [Application]) and then its main activity ([Activity(MainLauncher = true)]) with its lifecycle:
// OnCreate with a null bundle, OnStart, OnResume. Run as a program it prints the screen and the alerts.
//
// Public API, for tests and checks that act as a user:
//   var app = Launcher.Launch(deviceFolder);   // a new process's launch of the app on that device (null: ELVAFEN_DEVICE)
//   app.Device          the device: Answers (queue the button texts that answer the coming alerts and action sheets;
//                       the first button when empty), Alerts (every alert shown), Dialogs (progress dialogs on
//                       screen), Intents (the started-intent log), Install(package, schemes...), Deny(permission)
//   app.Activity        the running activity; app.IsFinishing tells whether it has finished
//   app.CurrentPage     the page on screen (the top modal, or the navigation page's current page)
//   app.Run(action)     does something on the main thread (tap a button, run a command) and waits until the app is idle
//   app.Tap(name)       taps the toolbar button with that id (ctl_navigation_back, ctl_navigation_left_text_button,
//                       ctl_navigation_right_text_button), as a user's finger would
//   app.Back()          the back key
//   app.Sleep(), app.Resume()   the app going to the background and coming back (OnPause/OnStop, OnStart/OnResume)
//   app.Screen()        what is on screen, as text (what the program prints)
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

        public Device Device { get; private set; }
        public Activity Activity { get; private set; }
        public bool IsFinishing => Activity.IsFinishing;

        public static void Main()
        {
            var app = Launch(null);
            Console.WriteLine("Device: " + app.Device.Folder);
            Console.Write(app.Screen());
        }

        public static Launcher Launch(string deviceFolder)
        {
            if (deviceFolder != null)
            {
                Environment.SetEnvironmentVariable(Device.FolderVariable, deviceFolder);
            }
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

        public void Run(Action action) => MainThread.Instance.Run(action);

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

        public void Tap(string toolbarButtonId)
        {
            var button = Activity.FindViewById<Android.Widget.Button>(ResourceTable.Id("Id", toolbarButtonId));
            if (button?.Visibility != ViewStates.Visible || Activity.FindViewById<View>(ResourceTable.Id("Id", "toolbar")).Visibility != ViewStates.Visible)
            {
                throw new InvalidOperationException(toolbarButtonId + " is not on screen.");
            }
            Run(() => button.PerformClick());
        }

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
            foreach (var element in page.Descendants().OfType<VisualElement>().Where(Shown))
            {
                if (element is Label label && !string.IsNullOrEmpty(label.Text ?? label.FormattedText?.ToString()))
                {
                    text.AppendLine("  " + (label.Text ?? label.FormattedText.ToString()));
                }
                else if (element is Button button && !string.IsNullOrEmpty(button.Text))
                {
                    text.AppendLine($"  [{button.Text}]");
                }
            }
            foreach (var dialog in Device.Dialogs.OfType<AlertDialog>())
            {
                text.AppendLine("Dialog: " + dialog.Message);
            }
            foreach (var alert in Device.Alerts)
            {
                text.AppendLine("Alert: " + alert);
            }
            if (IsFinishing)
            {
                text.AppendLine("(finished)");
            }
            return text.ToString();
        }

        /// <summary>Shown unless it or a parent in the page is hidden.</summary>
        static bool Shown(Element element) => element is Page || (((VisualElement)element).IsVisible && Shown(element.Parent));

        static IEnumerable<View> Views(View view) =>
            new[] { view }.Concat(view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Views(group.GetChildAt(i))) : Enumerable.Empty<View>());
    }
}
