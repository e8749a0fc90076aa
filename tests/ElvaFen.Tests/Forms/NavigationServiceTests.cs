/*
 * Checks which page NavigationService pushes for AppDescriptionViewModel on the phone app started
 * by Launcher, and that an explicit Register mapping survives a later RegisterViewModels scan. The
 * device folder is deleted in Dispose.
 */
using System;
using System.IO;
using ElvaFen.AndroidHost;
using ElvaFen.Forms;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.ViewModels.Pages;
using ElvaFen.Forms.Views.Pages;
using ElvaFen.Forms.Views.Pages.Base;
using Xunit;

namespace ElvaFen.Tests.Forms
{
    public class NavigationServiceTests : IDisposable
    {
        readonly string _device = Path.Combine(Path.GetTempPath(), "elvafen-test-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => Directory.Delete(_device, true);

        // The app started on a phone has its view models mapped by RegisterViewModels alone.
        [Fact]
        public void PhonesGetThePlainPageAndAnExplicitRegisterWins()
        {
            var app = Launcher.Launch(_device);
            var navigation = NavigationService.Instance;

            app.Run(() => navigation.PushAsync<AppDescriptionViewModel>(null, false));
            Assert.IsType<AppDescriptionPage>(app.CurrentPage);
            Assert.Equal(NavigationState.Push, ((BasePage)app.CurrentPage).ViewModel.NavigationState);

            // Register comes before RegisterViewModels here, and the push that follows still gives
            // the tablet page, so the scan does not replace an explicit mapping.
            navigation.Register(typeof(AppDescriptionViewModel), typeof(AppDescriptionPage_Tablet));
            navigation.RegisterViewModels(typeof(App).Assembly);
            app.Run(() => navigation.PushAsync<AppDescriptionViewModel>(null, false));
            Assert.IsType<AppDescriptionPage_Tablet>(app.CurrentPage);
            // NavigationService.Instance is shared across the test process, so the plain mapping
            // is put back for the tests that follow.
            navigation.Register(typeof(AppDescriptionViewModel), typeof(AppDescriptionPage));
        }
    }
}
