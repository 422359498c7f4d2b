// Stand-in for Xamarin.Essentials' Launcher: a device without a browser, which keeps the last
// address it was asked to open.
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
            return Task.CompletedTask;
        }
    }
}
