/*
 * Popup page that builds its layout from compiled XAML and keeps the hardware back button from
 * closing it.
 */
using Fenrorex.Mobile.Scanner.Services;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyOrderOptions : PopupPage
    {
        public VerifyOrderOptions()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true reports the back press as handled.
            return true;
        }
    }
}
