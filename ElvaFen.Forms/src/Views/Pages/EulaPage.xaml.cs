/*
 * Code-behind for a XAML page marked as the navigation view for EulaViewModel; it only builds its
 * compiled XAML.
 */
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.ViewModels.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElvaFen.Forms.Views.Pages.Base;

namespace ElvaFen.Forms.Views.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EulaPage : BasePage,
		INavigationView<EulaViewModel>
	{
		public EulaPage ()
		{
			// Creates the controls declared in the XAML; they are unavailable until this runs.
			InitializeComponent ();
		}
	}
}
