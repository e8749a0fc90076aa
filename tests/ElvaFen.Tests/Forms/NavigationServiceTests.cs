using System.Threading.Tasks;
using ElvaFen.Forms;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.ViewModels.Pages;
using ElvaFen.Forms.Views.Pages;
using ElvaFen.Forms.Views.Pages.Base;
using Xunit;

namespace ElvaFen.Tests.Forms
{
    [Collection("Forms")]
    public class NavigationServiceTests
    {
        [Fact]
        public async Task PhonesGetThePlainPageAndAnExplicitRegisterWins()
        {
            FormsTestPlatform.Init();
            new App();
            var navigation = NavigationService.Instance;
            navigation.RegisterViewModels(typeof(App).Assembly);

            await navigation.PushAsync<AppDescriptionViewModel>(null, false);
            Assert.IsType<AppDescriptionPage>(navigation.CurrentPage);
            Assert.Equal(NavigationState.Push, ((BasePage)navigation.CurrentPage).ViewModel.NavigationState);

            navigation.Register(typeof(AppDescriptionViewModel), typeof(AppDescriptionPage_Tablet));
            navigation.RegisterViewModels(typeof(App).Assembly);
            await navigation.PushAsync<AppDescriptionViewModel>(null, false);
            Assert.IsType<AppDescriptionPage_Tablet>(navigation.CurrentPage);

            await navigation.PopAsync(false);
            Assert.IsType<AppDescriptionPage>(navigation.CurrentPage);
            navigation.Register(typeof(AppDescriptionViewModel), typeof(AppDescriptionPage));
        }
    }
}
