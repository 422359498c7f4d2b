// Stand-in for Xamarin.Essentials' DeviceType: whether the device is real or an emulator.
namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual
    }
}
