/*
 * Defines an attached string property that, whenever it changes on a View to a non-null value,
 * adds an AutomationEffect to that view's effects.
 */
using Xamarin.Forms;

namespace ElvaFen.Forms.Views.Effects
{
	public static class Automation
	{
		public static readonly BindableProperty IdProperty = BindableProperty.CreateAttached(
			propertyName: "Id",
			returnType: typeof(string),
			declaringType: typeof(Automation),
			defaultValue: "",
			BindingMode.OneWay,
			propertyChanged: OnIdChanged);

		public static void SetId(BindableObject view, string id)
		{
			view.SetValue(IdProperty, id);
		}

		public static string GetId(BindableObject view)
		{
			return (string)view.GetValue(IdProperty);
		}

		static void OnIdChanged(BindableObject bindableView, object oldValue, object newValue)
		{
			var view = bindableView as View;
			// Only View instances have Effects, so other bindable objects are ignored.
			if (view == null)
			{
				return;
			}

			var automationId = (string)newValue;
			// A null value adds no effect.
			if (automationId != null)
			{
				// Add AutomationEffect when Id is set 
				view.Effects.Add(new AutomationEffect());
				// Stores the same value that triggered this callback.
				SetId(view, automationId);
			}
		}
	}
}
