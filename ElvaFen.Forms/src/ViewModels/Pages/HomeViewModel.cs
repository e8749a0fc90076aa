/*
 * Shows the home screen's list of layout categories and routes from it to the preview, the
 * information menu and, after an update, the introduction. The constructor wraps each
 * PrintSettings category in a LayoutCategoryItem carrying ToPreviewCommand, and a tap pushes
 * LayoutPreviewViewModel with the item's title and settings. Each time the page appears it may
 * push AppDescriptionViewModel with the back key off, and it empties both photo selection lists
 * held by PhotoSelectionService.
 */
using System.Collections.Generic;

using Xamarin.Forms;

using ElvaFen.Forms.Models.NavigationItem;
using ElvaFen.Forms.Models.Layout;
using ElvaFen.Forms.ViewModels.Pages.Base;
using ElvaFen.Forms.ViewModels.Pages.Information;
using ElvaFen.Forms.Views.Pages;

using ElvaFen.Models.PrintSettings;
using ElvaFen.Models.Preference;
using ElvaFen.Forms.Models.Photo;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Models.AppInfo;

namespace ElvaFen.Forms.ViewModels.Pages
{
    public class HomeViewModel : BaseViewModel
    {
        #region Constants

        /// <summary>
        /// Static, so it is shared by all HomeViewModel instances for the life of the process. It
        /// turns false only when a newer version was detected; otherwise the version check repeats
        /// on every appearance.
        /// </summary>
        private static bool _isFirstLaunch = true;

        #endregion Constants

        #region Properties

        private IEnumerable<LayoutCategoryItem> _layoutCategoryItems;

        public IEnumerable<LayoutCategoryItem> LayoutCategoryItems
        {
            get { return _layoutCategoryItems; }
            set { SetProperty(ref _layoutCategoryItems, value, nameof(LayoutCategoryItems)); }
        }

        private LayoutCategoryItem _selectedItem;

        public LayoutCategoryItem SelectedItem
        {
            get { return _selectedItem; }
            set { SetProperty(ref _selectedItem, value, nameof(SelectedItem)); }
        }

        #endregion Properties

        #region Constructors

        public HomeViewModel()
        {
            TitleImageName = "img_common_title_applogo";

            //Initialize.
            RightBarButtonItem = new BarButtonItem
            {
                Icon = BarButtonItem.IconType.Menu,
                Click = OnMenu
            };

            var items = new List<LayoutCategoryItem>();

            //Creates the instance of a list item. (Including the ViewModel's command.)
            foreach (var category in PrintSettings.GetCategoryList())
            {
                items.Add(new LayoutCategoryItem(category, ToPreviewCommand));
            }
            LayoutCategoryItems = items;
        }

        #endregion Constructors

        #region Event Handlers

        public override void OnAppearing()
        {
            base.OnAppearing();

            //初回起動かつアプリが旧バージョンから持ってきて起動している時
            if (_isFirstLaunch)
            {
                if (AppInfo.NewerThenLastLaunchVersion())
                {
                    // The current VersionName is recorded under RecentLaunchVersion and the flag
                    // cleared before navigating, so the introduction is pushed at most once per
                    // process.
                    DependencyService.Get<IPreference>().SetString("RecentLaunchVersion", AppInfo.VersionName, null);

                    _isFirstLaunch = false;

                    ToAppDescription();
                }
            }

            //photoセレクトサービスにて使用した画像のデータを削除
            PhotoSelectionService.Instance.SelectedPhotos.Clear();
            // Both selection lists are emptied in place each time home appears, so an
            // AlbumSelectViewModel created later starts its scratch copy from an empty
            // SelectedPhotos.
            PhotoSelectionService.Instance.TempSelectedPhotos.Clear();

        }

        #endregion Event Handlers

        #region Event Handlers

        public override void OnMenu()
        {
            ToInfomationCommand();
        }

        #endregion Event Handlers

        #region Commands

        private void ToAppDescription()
        {
            // The back key is switched off so the introduction can only be left through its Close
            // command.
            var param = new Dictionary<string, object> { { AppDescriptionViewModel.EnableBackKey, false } };
            NavigationService.Instance.PushAsync<AppDescriptionViewModel>(param, false);
        }


        void ToPreviewCommand(LayoutCategoryItem item)
        {
            //Pass the PrintSettings.
            if (item != null)
            {
                // Navigation is ignored unless HomePage is the current page, so a second tap
                // arriving after the preview was pushed does not push another one.
                if (NavigationService.Instance.CurrentPage.GetType() != typeof(HomePage))
                {
                    return;
                }

                // The preview receives the category title and its PrintSettings under keys defined
                // by LayoutPreviewViewModel.
                var param = new Dictionary<string, object> { { LayoutPreviewViewModel.InitializeParamPageTitle, item.Title }, { LayoutPreviewViewModel.InitializeParamPrintSettings, item.Settings } };
                NavigationService.Instance.PushAsync<LayoutPreviewViewModel>(param, true);
            }
        }

       
        void ToInfomationCommand()
        {
            // Same guard as ToPreviewCommand: the menu opens only while HomePage is the current
            // page.
            if (NavigationService.Instance.CurrentPage.GetType() != typeof(HomePage))
            {
                return;
            }

            NavigationService.Instance.PushAsync<InformationMenuViewModel>(null, false);
        }


        #endregion Commands
    }
}
