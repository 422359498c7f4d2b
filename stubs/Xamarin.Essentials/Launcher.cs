// Stand-in for Xamarin.Essentials' Launcher: a device without a browser, which prints one line with
// the address it is asked to open and keeps the last one.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Uri LastOpenedUri { get; private set; }

        public static Task OpenAsync(Uri uri)
        {
            LastOpenedUri = uri ?? throw new ArgumentNullException(nameof(uri));
            Console.WriteLine($"[browser] {uri}");
            return Task.CompletedTask;
        }
    }
}
