/*
 * Popup page built from compiled XAML that stays open when the hardware back button is pressed.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Stocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeQuantityQuestion : PopupPage
    {
        public ChangeQuantityQuestion()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup does not close.
            return true;
        }
    }
}
