/*
 * Tablet page whose layout comes from its XAML and which is tied to AppDescriptionViewModel
 * through INavigationView; when the page leaves the screen on iOS, it turns its navigation bar
 * back on.
 */
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.ViewModels.Pages;
using ElvaFen.Forms.Views.Pages.Base;
using Xamarin.Forms;

namespace ElvaFen.Forms.Views.Pages
{
    /// <summary>
    /// アプリ説明画面(タブレット用)
    /// </summary>
    public partial class AppDescriptionPage_Tablet : BasePage, INavigationView<AppDescriptionViewModel>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AppDescriptionPage_Tablet()
        {
            // Loads the XAML layout; it must run before any named element is used.
            InitializeComponent();
        }

        #region プロパティ

        #endregion

        #region オーバーライド
        /// <summary>
        /// ページが消えるときの処理
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Only iOS gets the bar turned on; other platforms keep whatever setting they already
            // have.
            if (Device.RuntimePlatform == Device.iOS)
            {
                NavigationPage.SetHasNavigationBar(this, true);
            }
        }

        #endregion

        #region メソッド

        #endregion

        #region イベント
        #endregion
    }
}
