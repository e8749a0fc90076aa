/*
 * Gives the attached Android control the resource Id named by the element's Automation Id, looked
 * up by reflection on Resource.Id when the effect is attached and again whenever that property
 * changes.
 */
using Xamarin.Forms.Platform.Android;

using ElvaFen.Forms.Views.Effects;

[assembly: Xamarin.Forms.ExportEffect(typeof(ElvaFen.Droid.Views.Effects.AutomationEffect), "Automation")]

namespace ElvaFen.Droid.Views.Effects
{
    class AutomationEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            UpdateId();
        }

        protected override void OnDetached()
        {
        }

        protected override void OnElementPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);
            if (args.PropertyName == Automation.IdProperty.PropertyName)
            {
                UpdateId();
            }
        }

        private void UpdateId()
        {
            var id = Automation.GetId(Element);
            // The Id string must match a generated Resource.Id field name exactly; that field's
            // constant value becomes the view Id.
            var resource = typeof(Resource.Id).GetField(id);
            var resourceId = (int)resource.GetRawConstantValue();

            Control.Id = resourceId;
        }
    }
}
