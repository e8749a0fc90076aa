/*
 * Declares how callers obtain the app's version name and version code as strings.
 */
namespace ElvaFen.Models.AppInfo
{
    public interface IAppInfo
    {
        string GetVersionName();
        string GetVersionCode();
    }
}
