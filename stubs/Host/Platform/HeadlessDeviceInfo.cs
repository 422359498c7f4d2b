// Stand-in for the Android head (no Android here): the screen of a handheld scanner.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Fenrorex.Mobile.Scanner.Host.Platform
{
	internal class HeadlessDeviceInfo : DeviceInfo
	{
		public override Size PixelScreenSize => new Size(480, 800);

		public override Size ScaledScreenSize => new Size(480, 800);

		public override double ScalingFactor => 1;
	}
}
