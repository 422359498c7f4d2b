/*
 * Popup page whose layout is built from its compiled XAML, and which stays open when the device
 * back button is pressed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Converters.TypeConverters;
using Rg.Plugins.Popup.Converters;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms.BehaviorsPack;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HelpMessage : PopupPage
	{
		public HelpMessage()
		{
			// Builds the XAML-declared content, so it must run before any element from it is used.
			InitializeComponent();
		}

		protected override bool OnBackButtonPressed()
		{
			// True marks the back press as handled, so it does not dismiss this popup.
			return true;
		}
	}
}
