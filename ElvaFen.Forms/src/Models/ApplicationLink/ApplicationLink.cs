/*
 * Checks whether the CPIS application can be opened. If it cannot, the user is asked to install it
 * and, on agreement, its store page is opened. The caller should continue only when the result is
 * true.
 */
using System;
using System.Threading.Tasks;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Resources.Localize;

namespace ElvaFen.Forms.Models.ApplicationLink
{
    public static class ApplicationLink
    {
        /// <summary>
        /// Checks the CPIS.
        /// </summary>
        /// <returns>The CPIS.</returns>
        /// <param name="linkManager">Link manager.</param>
        public static async Task<bool> CanOpenCPISAsync(IApplicationLinkManager linkManager)
        {
            // default continue
            var isContinue = true;

            // check CPIS
            if (CanOpenApplicationStatus.Can != await linkManager.CanOpenApplication(LinkApplication.CPIS))
            {
                // Localized prompt with the app name inserted; the result is whether the user
                // chose Yes.
                var accepted = await NavigationService.Instance.DisplayAlertAsync(string.Format(LocalizeStrings.ms_Install_App_CPIS, LocalizeStrings.gl_App_Name), LocalizeStrings.gl_Yes, LocalizeStrings.gl_No);

                if (accepted)
                {
                    // go to store.
                    if (!await linkManager.OpenApplicationStore(LinkApplication.CPIS))
                    {
                        // not action.
                    }
                }
                // not continue
                isContinue = false;
            }

            // False whenever CPIS could not be opened, even if the store page was opened, so the
            // caller stops its current flow.
            return isContinue;
        }
    }
}
