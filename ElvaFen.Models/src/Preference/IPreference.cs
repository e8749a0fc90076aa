/*
 * Declares key-based bool and string settings. Each read takes a default, each write reports
 * success, and an optional file name selects the store.
 */
using ElvaFen.Models.Common;

namespace ElvaFen.Models.Preference
{
    public interface IPreference
    {
        void Initialize(IContextService context);
        bool GetBool(string key, bool defaultValue, string fileName = null);
        string GetString(string key, string defaultValue, string fileName = null);
        bool SetBool(string key, bool value, string fileName = null);
        bool SetString(string key, string value, string fileName = null);
    }
}
