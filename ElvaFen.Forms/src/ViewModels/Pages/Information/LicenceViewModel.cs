using ElvaFen.Forms.Resources.Licence;
using ElvaFen.Forms.ViewModels.Pages.Base;

namespace ElvaFen.Forms.ViewModels.Pages.Information
{
    /// <summary>
    /// Represents the View Model of the LicencePage.
    /// </summary>
    public class LicenceViewModel : BaseViewModel
    {
        #region Fields

        private string _licenceText;

        #endregion

        #region Properties

        /// <summary>
        /// Get or set the licence text.
        /// </summary>
        public string LicenceText
        {
            get => _licenceText;
            set => SetProperty(ref _licenceText, value);
        }

        #endregion

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the LicenceViewModel class.
        /// </summary>
        public LicenceViewModel()
        {

            // The text is loaded once at construction and is not refreshed while the page stays
            // alive.
            LicenceText = Licence.Get();
        }

        #endregion

    }
}
