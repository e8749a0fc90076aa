using System.Collections.Generic;
using System.Threading.Tasks;
using ElvaFen.Forms.Common.Binding;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Models.CellItem;
using ElvaFen.Forms.Models.PrintHistory;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Forms.ViewModels.Pages.Base;
using ElvaFen.Models.Preference;
using Xamarin.Forms;

namespace ElvaFen.Forms.ViewModels.Pages.Information
{
    /// <summary>
    /// Represents the View Model of the AppSettingsPage.
    /// </summary>
    public class AppSettingsViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Enum of the item ID.
        /// </summary>
        private enum CellId
        {
            /// <summary>
            /// The numeric values are the CellItem.Id values that SelectSettingItem matches
            /// against, so renumbering must keep both sides in step.
            /// </summary>
            IsSavePrintHistoryCell = 0,
            DeletePrintHistoryCell = 1,
        }

        private IEnumerable<CellItem> _cellItems;
        private AsyncDelegateCommand<CellItem> _cellTapped;

        #endregion

        #region Properties

        /// <summary>
        /// Get or set the CellItems to display on the AppSettingsPage.
        /// </summary>
        public IEnumerable<CellItem> CellItems
        {
            get => _cellItems;
            set => SetProperty(ref _cellItems, value);
        }

        /// <summary>
        /// Get the command that selected item.
        /// </summary>
        public AsyncDelegateCommand<CellItem> CellTapped => _cellTapped ?? (
            _cellTapped = new AsyncDelegateCommand<CellItem>(SelectSettingItem));

        #endregion

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the AppSettingsViewModel class.
        /// </summary>
        public AppSettingsViewModel()
        {
            // Get the flag whether to save print history from app preferences.
            var preference = DependencyService.Get<IPreference>();
            // History saving defaults to on when the preference has never been written.
            var isSavePrintHistory = preference.GetBool(PreferenceKey.IsSavePrintHistory, true);

            // Create the cell items to display on the AppSettingsPage.
            CellItems = new List<CellItem>
            {
                new CellItem
                {
                    // ChangeValue is what persists the switch; SelectSettingItem only flips IsOn
                    // and relies on this callback to store the new value.
                    Id = (int) CellId.IsSavePrintHistoryCell,
                    Type = CellItem.CellType.SwitchCell,
                    Title = LocalizeStrings.gl_AppSetting_Save_PrintHistory,
                    IsOn = isSavePrintHistory,
                    ChangeValue = IsSavePrintHistorySwitchCanged,
                },
                new CellItem
                {
                    Id = (int) CellId.DeletePrintHistoryCell,
                    Type = CellItem.CellType.TextCell,
                    Title = LocalizeStrings.gl_AppSettingt_Delete_All_PrintHistory,
                }
            };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tapping the switch row toggles it like tapping the switch itself; any other Id is
        /// ignored.
        /// </summary>
        private async Task SelectSettingItem(CellItem item)
        {
            // Toggle the value when tap the IsSavePrintHistorySwitchCell.
            if (item.Id == (int)CellId.IsSavePrintHistoryCell)
            {
                // Flipping IsOn is expected to raise ChangeValue, which writes the preference;
                // setting it here without that callback would leave the stored flag stale.
                item.IsOn = !item.IsOn;
            }
            // Execute DeletePrintHistoryCommand when tap the DeletePrintHistoryCell.
            else if (item.Id == (int)CellId.DeletePrintHistoryCell)
            {
                await DeletePrintHistoryCommand();
            }
        }

        /// <summary>
        /// Execute when the value of switch in the AppSettingsPage has changed.
        /// </summary>
        private void IsSavePrintHistorySwitchCanged(CellItem item)
        {
            // Save the flag whether to save print history to app preferences.
            var preference = DependencyService.Get<IPreference>();
            // The stored flag is read again the next time this view model is constructed, so the
            // switch reflects the last saved state.
            preference.SetBool(PreferenceKey.IsSavePrintHistory, item.IsOn);
        }

        /// <summary>
        /// Execute when the PrintHistoryDeleteButton tapped.
        /// </summary>
        private async Task DeletePrintHistoryCommand()
        {
            // Deletion cannot be undone, so it waits for explicit confirmation; result is true
            // only for the Yes button.
            var result = await NavigationService.Instance.DisplayAlertAsync(
                LocalizeStrings.ms_Confirm_Delete_PrintHistory,
                LocalizeStrings.gl_Yes,
                LocalizeStrings.gl_No);

            if (result)
            {
                // Clear the print history.
                PrintHistoryService.Instance.ClearHistoryImages();

                // Temporary images are cleared along with the history so no leftover copy of a
                // deleted print remains.
                PrintHistoryService.Instance.ClearTmpImages();
            }
            else
            {
                // DO NOTHING.
            }
        }

        #endregion
    }
}
