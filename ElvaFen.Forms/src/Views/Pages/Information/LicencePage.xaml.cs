/*
 * Code-behind for the licence page, paired with LicenceViewModel through the navigation interface;
 * it only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Forms.ViewModels.Pages.Information;
using ElvaFen.Forms.ViewModels.Pages.Base;
using ElvaFen.Forms.Views.Pages.Base;

namespace ElvaFen.Forms.Views.Pages.Information
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LicencePage : Forms.Views.Pages.Base.BasePage, INavigationView<LicenceViewModel>
	{
		public LicencePage()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent();
		}
	}
}
