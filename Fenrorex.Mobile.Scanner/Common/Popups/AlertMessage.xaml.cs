/*
 * Popup page loaded from compiled XAML that the device back button cannot dismiss.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertMessage : PopupPage
    {
        public AlertMessage()
        {
            InitializeComponent();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so neither the popup nor the page
            // beneath closes.
            return true;
        }
    }
}
