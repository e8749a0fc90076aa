using System.Collections.Generic;
using System.Threading.Tasks;
using ElvaFen.Forms.Common.Binding;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Models.AppInfo;
using ElvaFen.Forms.Models.CellItem;
using ElvaFen.Forms.Models.NavigationItem;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Forms.ViewModels.Pages.Base;

namespace ElvaFen.Forms.ViewModels.Pages.Information
{
    public class AppInfoViewModel : BaseViewModel
    {
        public const string CopylightYear = "2018";
        string _versionText;
        string _copylightText;
        IEnumerable<CellItem> _cellItems;
        AsyncDelegateCommand<CellItem> _toLicence;
        DelegateCommand _onDoubleTapVersionText;
        bool _showVersionCode;

        public string VersionText { get => _versionText; set => SetProperty(ref _versionText, value); }
        public string CopylightText { get => _copylightText; set => SetProperty(ref _copylightText, value); }
        public IEnumerable<CellItem> CellItems { get => _cellItems; set => SetProperty(ref _cellItems, value); }

        /// <summary>
        /// Created on first read and stored, so every later read returns the same command instance.
        /// </summary>
        public AsyncDelegateCommand<CellItem> ToLicence
        {
            get
            {
                if (_toLicence == null)
                {
                    _toLicence = new AsyncDelegateCommand<CellItem>(ToLicenceCommand);
                }
                return _toLicence;
            }
        }

        public DelegateCommand OnDoubleTapVersionText
        {
            get
            {
                if (_onDoubleTapVersionText == null)
                {
                    _onDoubleTapVersionText = new DelegateCommand(OnDoubleTapVersionTextCommand);
                }
                return _onDoubleTapVersionText;
            }
        }

        public AppInfoViewModel()
        {
            VersionText = LocalizeStrings.gl_AboutApp_Version + " " + AppInfo.VersionName;
            CopylightText = string.Format(LocalizeStrings.gl_AboutApp_Copyright, CopylightYear);
            CellItems = new List<CellItem>
            {
                new CellItem() { Type = CellItem.CellType.TextDisclosureCell, Title = LocalizeStrings.gl_AboutApp_LicenseInfo },
            };
        }

        /// <summary>
        /// The tapped cell is not looked at; the licence page is pushed for any cell, and the list
        /// holds only one.
        /// </summary>
        async Task ToLicenceCommand(CellItem item)
        {
            await NavigationService.Instance.PushAsync<LicenceViewModel>();
        }

        void OnDoubleTapVersionTextCommand()
        {
            // _showVersionCode starts false, so the first double tap shows the build code, the
            // second returns to the version name, and so on; the flag is flipped after the text is
            // set, so it describes what is now shown.
            if (_showVersionCode)
            {
                VersionText = LocalizeStrings.gl_AboutApp_Version + " " + AppInfo.VersionName;
            }
            else
            {
                VersionText = LocalizeStrings.gl_AboutApp_Build + " " + AppInfo.VersionCode;
            }
            _showVersionCode = !_showVersionCode;
        }
    }
}
