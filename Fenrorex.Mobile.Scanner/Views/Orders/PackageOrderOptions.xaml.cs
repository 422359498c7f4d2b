/*
 * Popup page code-behind that loads its XAML layout and swallows the hardware back button.
 */
using Fenrorex.Mobile.Scanner.ViewModels.Orders;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackageOrderOptions : PopupPage
    {
        public PackageOrderOptions()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press handled, so the popup stays open.
            return true;
        }
    }
}
