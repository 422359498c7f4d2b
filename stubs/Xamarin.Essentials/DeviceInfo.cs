// Stand-in for Xamarin.Essentials' DeviceInfo: the facts of the machine the app runs on.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Name => Environment.MachineName;

        /// <summary>
        /// Fixed here: always Physical, even in a virtual machine, unlike Xamarin.Essentials, which
        /// reports Virtual on emulators.
        /// </summary>
        public static DeviceType DeviceType => DeviceType.Physical;

        public static string Idiom => "Desktop";

        public static string Manufacturer => ReadDmi("sys_vendor");

        public static string Model => ReadDmi("product_name");

        public static string Platform => RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "Windows"
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? "macOS" : "Linux";

        public static string VersionString => Version.ToString();

        public static Version Version => Environment.OSVersion.Version;

        static string ReadDmi(string name)
        {
            var path = Path.Combine("/sys/class/dmi/id", name);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "Unknown";
        }
    }
}
