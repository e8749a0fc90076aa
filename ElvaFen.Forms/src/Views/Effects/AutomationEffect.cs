/*
 * Routing effect with the ID "SPL.Automation"; it carries no settings.
 */
using Xamarin.Forms;

namespace ElvaFen.Forms.Views.Effects
{
    class AutomationEffect : RoutingEffect
    {
        public AutomationEffect() : base("SPL.Automation")
        {
        }
    }
}
