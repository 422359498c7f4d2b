// Stand-in for ZXing.Net.Mobile.Forms (not served here): the overlay drawn over the camera picture.
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
	public class ZXingDefaultOverlay : Grid
	{
	}
}
