/*
 * Shows a popup page, built from its compiled XAML, that the device back button cannot dismiss.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CameraPopup : PopupPage
	{
		public CameraPopup()
		{
			// Builds the controls declared in the paired XAML markup.
			InitializeComponent();
		}

		protected override bool OnBackButtonPressed()
		{
			// Return true to NOT close this popup
			return true;
		}
	}
}
