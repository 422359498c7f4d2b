using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common
{
    /// <summary>
    /// The device the app runs on: its id and closing from the platform's IDevice, its facts from
    /// DeviceInfo.
    /// </summary>
    public static class Device
    {
        static IDevice PlatformDevice => DependencyService.Get<IDevice>();

        public static string Id => PlatformDevice.GetIdentifier();

        public static void CloseApplication()
        {
            PlatformDevice.CloseApplication();
        }

        public static string DeviceName => DeviceInfo.Name;

        public static string DeviceType => DeviceInfo.DeviceType.ToString();

        public static string Idiom => DeviceInfo.Idiom;

        public static string Manufacturer => DeviceInfo.Manufacturer;

        public static string Model => DeviceInfo.Model;

        public static string Platform => DeviceInfo.Platform;

        public static string Version => DeviceInfo.VersionString;

        public static int GetMajorSystemVersion()
        {
            return DeviceInfo.Version.Major;
        }

        /// <summary>
        /// Asks for the permissions; true only when every one of them is granted.
        /// </summary>
        public static async Task<bool> RequestPermission(List<Permission> permissions)
        {
            var result = await CrossPermissions.Current.RequestPermissionsAsync(permissions.ToArray());
            return permissions.All(x => result.TryGetValue(x, out var status) && status == PermissionStatus.Granted);
        }
    }
}
