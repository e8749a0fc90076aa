using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Models.Permission;
using Xamarin.Forms;

namespace ElvaFen.Forms.Common
{
    public static class UIUtils
    {
        public static bool IsTablet()
        {
            return DependencyService.Get<IUIInfo>().IsTablet();
        }

        /// <summary>
        /// Removes the items one by one, so each removal is notified. A null collection is left as it is.
        /// </summary>
        public static void RemoveAll<T>(ObservableCollection<T> items)
        {
            while (items?.Count > 0)
            {
                items.RemoveAt(items.Count - 1);
            }
        }

        /// <summary>
        /// Access to the photo library and then to the storage; false when either is refused.
        /// </summary>
        public static async Task<bool> AccessPhotoLibraryAndStorageAsync()
        {
            return await AccessAsync(PermissionGroup.PhotoLibrary) && await AccessAsync(PermissionGroup.Storage);
        }

        public static Task<bool> AccessStorage()
        {
            return AccessAsync(PermissionGroup.Storage);
        }

        /// <summary>
        /// Checks the permission; when it is not granted, explains why (if the platform asks for that),
        /// requests it, and tells the user where to turn it on when it is still refused.
        /// </summary>
        static async Task<bool> AccessAsync(PermissionGroup permission)
        {
            var permissions = DependencyService.Get<IPermissions>();
            var context = ContextService.ContextService.Get();
            var navigation = NavigationService.NavigationService.Instance;

            if (await permissions.CheckPermissionStatusAsync(context, permission) == PermissionStatus.Granted)
            {
                return true;
            }
            if (await permissions.ShouldShowRequestPermissionRationaleAsync(context, permission))
            {
                await navigation.DisplayAlertAsync(LocalizeStrings.ms_Photo_Access_Rationale_Android, LocalizeStrings.gl_OK);
            }
            if (await permissions.RequestPermissionsAsync(context, permission) == PermissionStatus.Granted)
            {
                return true;
            }
            await navigation.DisplayAlertAsync(
                Device.RuntimePlatform == Device.iOS ? LocalizeStrings.ms_Photo_Access_Denied_iOS : LocalizeStrings.ms_Photo_Access_Denied_Android,
                LocalizeStrings.gl_OK);
            return false;
        }
    }
}
