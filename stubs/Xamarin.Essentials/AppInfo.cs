// Stand-in for Xamarin.Essentials' AppInfo: name and version of the running program.
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        static AssemblyName EntryAssembly => (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName();

        public static string Name => EntryAssembly.Name;

        public static Version Version => EntryAssembly.Version;
    }
}
