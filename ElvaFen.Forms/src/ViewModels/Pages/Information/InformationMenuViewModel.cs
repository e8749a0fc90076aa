using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElvaFen.Forms.Common.Binding;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Models.CellItem;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Forms.ViewModels.Pages.Base;
using ElvaFen.Forms.Views.Pages.Information;
using ElvaFen.Models.Log;
using Xamarin.Forms;

namespace ElvaFen.Forms.ViewModels.Pages.Information
{
    /// <summary>
    /// Represents the View Model of the InformationPage.
    /// </summary>
    public class InformationMenuViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Enum of the item ID.
        /// </summary>
        private enum CellId
        {
            /// <summary>
            /// These values are the CellItem.Id values matched in ToNextCommand; keep them distinct
            /// and in step with the list below.
            /// </summary>
            AboutAppCell = 0,
            ShowIntroductionCell = 1,
            AppSettingCell = 2,
            PrintHistoryCell = 3,
        }

        private IEnumerable<CellItem> _cellItems;
        private AsyncDelegateCommand<CellItem> _toNext;

        #endregion

        #region Properties

        /// <summary>
        /// Get or set the CellItems to display on the InformationPage.
        /// </summary>
        public IEnumerable<CellItem> CellItems
        {
            get => _cellItems;
            set => SetProperty(ref _cellItems, value);
        }

        /// <summary>
        /// Get the command that jump next page.
        /// </summary>
        public AsyncDelegateCommand<CellItem> ToNext => _toNext ?? (
            _toNext = new AsyncDelegateCommand<CellItem>(ToNextCommand));

        #endregion

        #region Constructors

        /// <summary>
        /// Inisializes a new instance of the InformationMenuViewModel class.
        /// </summary>
        public InformationMenuViewModel()
        {
            // Title image display on phone mode.
            TitleImageName = "img_common_title_applogo";

            // Create the cell items to display on the InformationPage.
            CellItems = new List<CellItem>
            {
                new CellItem
                {
                    // Each row's Id selects the page opened by ToNextCommand; a row with an Id
                    // outside CellId does nothing.
                    Id = (int) CellId.AboutAppCell,
                    Type = CellItem.CellType.TextDisclosureCell,
                    Title = LocalizeStrings.gl_Menu_AboutApp,
                },
                new CellItem
                {
                    Id = (int) CellId.ShowIntroductionCell,
                    Type = CellItem.CellType.TextDisclosureCell,
                    Title = LocalizeStrings.gl_Menu_Show_Introduction,
                },
                new CellItem
                {
                    Id = (int) CellId.AppSettingCell,
                    Type = CellItem.CellType.TextDisclosureCell,
                    Title = LocalizeStrings.gl_Menu_AppSetting,
                },
                new CellItem
                {
                    Id = (int) CellId.PrintHistoryCell,
                    Type = CellItem.CellType.TextDisclosureCell,
                    Title = LocalizeStrings.gl_Menu_PrintHistory,
                },
            };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Jump next page.
        /// </summary>
        private async Task ToNextCommand(CellItem item)
        {
            // Ignores taps unless the menu page is on top, so a second tap during a push cannot
            // open another page on top of the first.
            if (NavigationService.Instance.CurrentPage.GetType() != typeof(InfomationMenuPage)) { return; }
            // Jump "AppInfoPage" when tap the AboutAppCell.
            if (item.Id == (int)CellId.AboutAppCell)
            {
                await ToAppInfoCommand();
            }
            // Jump "AppDescriptionPage" when tap the ShowIntroductionCell.
            else if (item.Id == (int)CellId.ShowIntroductionCell)
            {
                await ToAppDescriptionCommand();
            }
            else if (item.Id == (int)CellId.AppSettingCell)
            {
                await ToAppSettingCommand();
            }
            // Jump "PrintHistoryPage" when tap the PrintHistoryCell.
            else if (item.Id == (int)CellId.PrintHistoryCell)
            {
                await ToPrintHistoryCommand();
            }
        }

        /// <summary>
        /// Jump AppInfoPage
        /// </summary>
        private async Task ToAppInfoCommand()
        {
            // Each push builds a new view model, so page state is not kept between visits.
            await NavigationService.Instance.PushAsync<AppInfoViewModel>();
        }

        /// <summary>
        /// Jump PrintHistoryPage.
        /// </summary>
        private async Task ToPrintHistoryCommand()
        {
            await NavigationService.Instance.PushAsync<PrintHistoryViewModel>();
        }

        /// <summary>
        /// Jump AppSettingsPage.
        /// </summary>
        private async Task ToAppSettingCommand()
        {
            await NavigationService.Instance.PushAsync<AppSettingsViewModel>();
        }

        /// <summary>
        /// Jump AppDescriptionPage.
        /// </summary>
        private async Task ToAppDescriptionCommand()
        {
            await NavigationService.Instance.PushAsync<AppDescriptionViewModel>();
        }
        #endregion
    }
}
