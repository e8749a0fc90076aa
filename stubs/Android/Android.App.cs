// Stand-in of Mono.Android's Android.App: only the members ElvaFen.Droid calls, plus Instrumentation, through
// which the host (stubs/AndroidHost) drives the lifecycle as Android does, and the dialogs the page renderer shows.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string Resource { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public class Application : ContextWrapper
    {
        readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public static Context Context { get; private set; }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
            Context = this;
        }

        public override Context ApplicationContext => this;

        public virtual void OnCreate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Add(callback);

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Remove(callback);

        internal void Dispatch(Action<IActivityLifecycleCallbacks> action) => _callbacks.ToArray().ForEach(action);

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityDestroyed(Activity activity);
        }
    }

    static class ArrayExtensions
    {
        public static void ForEach<T>(this T[] items, Action<T> action) => Array.ForEach(items, action);
    }

    public class Activity : ContextWrapper
    {
        View _content;

        /// <summary>
        /// In this stub, setting RequestedOrientation only stores the value; on Android it can
        /// rotate the screen and recreate the activity.
        /// </summary>
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        public bool IsFinishing { get; private set; }

        public Application Application => (Application)Application.Context;

        /// <summary>
        /// In this stub, Finish only sets IsFinishing; on Android it also closes the activity and
        /// runs its pause, stop and destroy callbacks.
        /// </summary>
        public void Finish() => IsFinishing = true;

        public override void StartActivity(Intent intent) => Start(intent, -1);

        public void StartActivityForResult(Intent intent, int requestCode) => Start(intent, requestCode);

        public void SetContentView(View view) => _content = view;

        public T FindViewById<T>(int id) where T : View => _content?.FindViewById<T>(id);

        protected virtual void OnCreate(Bundle savedInstanceState) => Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));

        protected virtual void OnStart() => Application.Dispatch(c => c.OnActivityStarted(this));

        protected virtual void OnResume() => Application.Dispatch(c => c.OnActivityResumed(this));

        protected virtual void OnPause() => Application.Dispatch(c => c.OnActivityPaused(this));

        protected virtual void OnStop() => Application.Dispatch(c => c.OnActivityStopped(this));

        protected virtual void OnDestroy() => Application.Dispatch(c => c.OnActivityDestroyed(this));

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void OnBackPressed() => Finish();

        internal void PerformCreate(Bundle b) => OnCreate(b);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    /// <summary>How the host calls into the app's application and activities, as Android's Instrumentation does.</summary>
    public class Instrumentation
    {
        public void CallApplicationOnCreate(Application app) => app.OnCreate();
        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.PerformCreate(icicle);
        public void CallActivityOnStart(Activity activity) => activity.PerformStart();
        public void CallActivityOnResume(Activity activity) => activity.PerformResume();
        public void CallActivityOnPause(Activity activity) => activity.PerformPause();
        public void CallActivityOnStop(Activity activity) => activity.PerformStop();
        public void CallActivityOnDestroy(Activity activity) => activity.PerformDestroy();
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    /// <summary>A dialog on the device's screen (Device.Current.Dialogs while showing; ShownDialogs once shown).</summary>
    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context)
        {
        }

        public bool IsShowing => Device.Current.Dialogs.Contains(this);

        /// <summary>
        /// In this stub, SetCancelable ignores its flag; on Android it decides whether the back key
        /// or an outside touch can cancel the dialog.
        /// </summary>
        public void SetCancelable(bool flag)
        {
        }

        public void Show()
        {
            if (!IsShowing)
            {
                Device.Current.Dialogs.Add(this);
                Device.Current.ShownDialogs.Add(this);
            }
        }

        public void Dismiss() => Device.Current.Dialogs.Remove(this);
    }

    public class AlertDialog : Dialog
    {
        readonly Dictionary<DialogButtonType, Android.Widget.Button> _buttons = new Dictionary<DialogButtonType, Android.Widget.Button>();

        public AlertDialog(Context context) : base(context)
        {
        }

        /// <summary>Stand-in only: what the dialog says, for the host to show.</summary>
        public string Message { get; private set; }

        public void SetMessage(string message) => Message = message;

        public void SetButton(DialogButtonType whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = new Android.Widget.Button(Application.Context) { Text = text };
            button.Click += (s, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs((int)whichButton));
                Dismiss();
            };
            _buttons[whichButton] = button;
        }

        public Android.Widget.Button GetButton(int whichButton) => _buttons.TryGetValue((DialogButtonType)whichButton, out var b) ? b : null;
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }
    }
}
