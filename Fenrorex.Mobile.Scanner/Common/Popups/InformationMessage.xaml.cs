/*
 * Shows a popup page built from compiled XAML that stays open when the back button is pressed.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationMessage : PopupPage
    {
        public InformationMessage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so it does not close the popup.
            return true;
        }
    }
}
