using ElvaFen.Models.Common;
using Xamarin.Forms;

namespace ElvaFen.Forms.Common.ContextService
{
    /// <summary>
    /// The platform's context service, registered with the DependencyService.
    /// </summary>
    public static class ContextService
    {
        public static IContextService Get()
        {
            return DependencyService.Get<IContextService>();
        }
    }
}
