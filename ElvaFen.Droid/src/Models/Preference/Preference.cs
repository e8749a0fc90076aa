/*
 * Reads and writes boolean and string values in Android SharedPreferences files, opened in private
 * mode from the context supplied through Initialize, using the file Default when no name is given.
 * A null key, or a context that is missing or not an Android Context, makes reads return the given
 * default and writes return false.
 */
using Android.Content;
using ElvaFen.Models.Common;
using ElvaFen.Models.Preference;

[assembly: Xamarin.Forms.Dependency(typeof(ElvaFen.Droid.Models.Preference.Preference))]

namespace ElvaFen.Droid.Models.Preference
{
    public class Preference : IPreference
    {
        private const string DefaultName = "Default";

        /// <summary>
        /// Null until Initialize runs; its current object is resolved again on every access.
        /// </summary>
        private IContextService _contextService;

        public void Initialize(IContextService context)
        {
            _contextService = context;
        }

        public bool GetBool(string key, bool defaultValue, string fileName = null)
        {
            if (key == null)
            {
                return defaultValue;
            }

            return GetSharedPreferences(fileName)?.GetBoolean(key, defaultValue) ?? defaultValue;
        }

        public string GetString(string key, string defaultValue, string fileName = null)
        {
            if (key == null)
            {
                return defaultValue;
            }

            return GetSharedPreferences(fileName)?.GetString(key, defaultValue) ?? defaultValue;
        }

        public bool SetBool(string key, bool value, string fileName = null)
        {
            if (key == null)
            {
                return false;
            }

            var editor = GetSharedPreferences(fileName)?.Edit();
            editor?.PutBoolean(key, value);
            // Commit writes synchronously and returns whether the write succeeded.
            return editor?.Commit() ?? false;
        }

        public bool SetString(string key, string value, string fileName = null)
        {
            if (key == null)
            {
                return false;
            }

            var editor = GetSharedPreferences(fileName)?.Edit();
            editor?.PutString(key, value);
            return editor?.Commit() ?? false;
        }

        private ISharedPreferences GetSharedPreferences(string name)
        {
            var fileName = name ?? DefaultName;
            return (_contextService?.Current as Context)?.GetSharedPreferences(fileName, FileCreationMode.Private);
        }
    }
}
