using System;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Common.MarkupExtensions
{
    /// <summary>
    /// Value for iOS that depends on the system version: iOS from version VersioniOS on,
    /// BeforeVersioniOS below it. Other platforms get the default value.
    /// </summary>
    public class FenrorexPlatformExtension<T> : IMarkupExtension<T>
    {
        public T iOS { get; set; }

        public T BeforeVersioniOS { get; set; }

        public int VersioniOS { get; set; }

        public T ProvideValue(IServiceProvider serviceProvider)
        {
            if (Xamarin.Forms.Device.RuntimePlatform != Xamarin.Forms.Device.iOS)
            {
                return default(T);
            }

            return Device.GetMajorSystemVersion() >= VersioniOS ? iOS : BeforeVersioniOS;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
