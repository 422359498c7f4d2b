/*
 * A XAML-compiled popup page that ignores the hardware back button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace Fenrorex.Mobile.Scanner.Views.Stocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentOptionsPage : PopupPage
    {
        public DocumentOptionsPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the popup stays open.
            return true;
        }
    }
}
