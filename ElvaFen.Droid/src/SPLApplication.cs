/*
 * Keeps the activity that was most recently created, started or resumed in one shared property, so
 * other code can reach a live Activity without being handed one. OnCreate registers the
 * application itself as the lifecycle listener, and from then on the framework calls the On*
 * methods; only the created, started, resumed and destroyed callbacks change that state.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace ElvaFen.Droid
{
    /// <summary>
    /// The app's Application. CurrentActivity follows the activity lifecycle, so it is already set while
    /// MainActivity.OnCreate runs LoadApplication.
    /// </summary>
    [Application]
    public class SPLApplication : Application, Application.IActivityLifecycleCallbacks
    {
        public Activity CurrentActivity { get; private set; }

        public SPLApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Without this registration none of the callbacks below would run and CurrentActivity
            // would stay null.
            RegisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            CurrentActivity = activity;
        }

        public void OnActivityStarted(Activity activity)
        {
            CurrentActivity = activity;
        }

        public void OnActivityResumed(Activity activity)
        {
            CurrentActivity = activity;
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
            // Clears only when the destroyed activity is the one held, so destroying a background
            // activity leaves a newer current one in place.
            if (CurrentActivity == activity)
            {
                CurrentActivity = null;
            }
        }
    }
}
