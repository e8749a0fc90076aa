/*
 * Shows the licence agreement and lets the user accept or leave. The text is loaded once in the
 * constructor from Eula.Get; ToHome makes HomeViewModel the new navigation root, so there is no
 * back navigation into this page, and ToFinish ends the app through ContextService.
 */
using ElvaFen.Forms.Common.Binding;
using ElvaFen.Forms.Common.ContextService;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Resources.Eula;
using ElvaFen.Forms.ViewModels.Pages.Base;

namespace ElvaFen.Forms.ViewModels.Pages
{
    public class EulaViewModel : BaseViewModel
    {
        #region Variables

        private string _eulaText;

        #endregion

        #region Properties

        public string EulaText {
            get { return _eulaText; }
            set { SetProperty(ref _eulaText, value, nameof(this.EulaText)); }
        }

        private DelegateCommand _toHome;

        public DelegateCommand ToHome
        {
            get
            {
                // Both commands are created on first read and the same instance is returned
                // afterwards.
                if(_toHome == null)
                    _toHome = new DelegateCommand(ToHomeCommand);
                return _toHome;
            }
        }

        private DelegateCommand _toFinish;

        public DelegateCommand ToFinish
        {
            get
            {
                if (_toFinish == null)
                    _toFinish = new DelegateCommand(ToFinishCommand);
                return _toFinish;
            }
        }
        #endregion

        #region Constructor

        public EulaViewModel()
        {
            this.EulaText = Resources.Eula.Eula.Get();
        }

        #endregion

        #region Event Handlers

        void ToHomeCommand()
        {
            // goto home
            NavigationService.Instance.ReplaceRoot<HomeViewModel>();
        }

        void ToFinishCommand()
        {
            ContextService.Get().FinishApp();
        }

        #endregion
    }
}
