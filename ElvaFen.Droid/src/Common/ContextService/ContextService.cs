/*
 * Returns the CurrentActivity held by the application object, which must be an SPLApplication, and
 * finishes it when it is an Activity; otherwise FinishApp does nothing.
 */
using Android.App;
using ElvaFen.Models.Common;

[assembly: Xamarin.Forms.Dependency(typeof(ElvaFen.Droid.Common.ContextService.ContextService))]

namespace ElvaFen.Droid.Common.ContextService
{
    public class ContextService : IContextService
    {
        public object Current
        {
            get
            {
                return ((SPLApplication)Android.App.Application.Context).CurrentActivity;
            }
        }

        public void FinishApp()
        {
            (Current as Activity)?.Finish();
        }
    }
}
