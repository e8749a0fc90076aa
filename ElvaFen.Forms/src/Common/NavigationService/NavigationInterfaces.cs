namespace ElvaFen.Forms.Common.NavigationService
{
    /// <summary>
    /// How a page was shown: pushed, shown modally, or the root (no back button).
    /// </summary>
    public enum NavigationState
    {
        Push,
        Modal,
        PageNone,
    }

    public enum DeviceOrientation
    {
        None,
        Portrait,
        Landscape,
    }

    /// <summary>
    /// A view model the NavigationService shows: Initialize receives the push parameter before the
    /// page appears.
    /// </summary>
    public interface INavigationViewModel
    {
        NavigationState NavigationState { get; set; }
        string TitleImageName { get; }
        void Initialize(object param);
    }

    /// <summary>
    /// The page callbacks a view model receives.
    /// </summary>
    public interface ILifeCylceViewModel
    {
        void OnAppearing();
        void OnDisappearing();
        bool? OnBackButtonPressed();
        void OnOrientationChange(DeviceOrientation newOrientation);
        bool OnShouldAutorotate();
        void OnSleep();
        void OnResume();
        void OnBack();
    }

    /// <summary>
    /// Marks a page as the view of TViewModel; RegisterViewModels maps the view model to the page.
    /// </summary>
    public interface INavigationView<TViewModel> where TViewModel : INavigationViewModel
    {
    }
}
