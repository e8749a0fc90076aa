/*
 * Lists the permission groups and the statuses a check or request can return.
 */
namespace ElvaFen.Models.Permission
{
    public enum PermissionGroup
    {
        PhotoLibrary,
        Storage,
        Unknown
    }

    public enum PermissionStatus
    {
        Granted,
        Denied,
        Restricted,
        Unknown
    }
}
