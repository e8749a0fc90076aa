using System.Threading;
using System.Threading.Tasks;
using ElvaFen.Forms.Models.PrintHistory;

namespace ElvaFen.Forms.Models.ApplicationLink
{
    public enum LinkApplication
    {
        CPIS,
    }

    /// <summary>
    /// Can: the app can be opened; Canot: it is not installed; Invalid: the check failed.
    /// </summary>
    public enum CanOpenApplicationStatus
    {
        Can,
        Canot,
        Invalid,
    }

    /// <summary>
    /// Opens other apps: the printing app (CPIS) with the images to print, or its store page.
    /// </summary>
    public interface IApplicationLinkManager
    {
        Task<CanOpenApplicationStatus> CanOpenApplication(LinkApplication app);
        Task<bool> OpenApplicationStore(LinkApplication app);
        void OpenCPIS(HistoryImage[] images, CancellationToken? cancelToken = null);
    }
}
