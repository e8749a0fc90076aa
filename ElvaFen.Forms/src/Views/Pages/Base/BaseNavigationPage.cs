/*
 * A NavigationPage subclass that only passes its root page to the base constructor and adds
 * nothing else.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace ElvaFen.Forms.Views.Pages.Base
{
	public class BaseNavigationPage : NavigationPage
	{
		public BaseNavigationPage (Page root) : base(root)
		{
		}

	}
}
