/*
 * Declares platform permission checks for photo library and storage access: initialize, ask
 * whether a rationale should be shown, check the current status, and request access, each made
 * with a context.
 */
using ElvaFen.Models.Common;
using System.Threading.Tasks;

namespace ElvaFen.Models.Permission
{
    public interface IPermissions
    {
        void Initialize();
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Common.IContextService context, PermissionGroup permission);
        Task<PermissionStatus> CheckPermissionStatusAsync(Common.IContextService context, PermissionGroup permission);
        Task<PermissionStatus> RequestPermissionsAsync(Common.IContextService context, PermissionGroup permission);
    }
}
