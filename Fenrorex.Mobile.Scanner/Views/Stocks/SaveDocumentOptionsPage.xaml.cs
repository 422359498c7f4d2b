/*
 * Shows a popup page, built from its compiled XAML, that the hardware back button cannot close.
 */
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms.Xaml;
using Xamarin.Forms.BehaviorsPack;
using Fenrorex.Mobile.Scanner.Services;

namespace Fenrorex.Mobile.Scanner.Views.Stocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaveDocumentOptionsPage : PopupPage
    {
        public SaveDocumentOptionsPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup stays open.
            return true;
        }
    }
}
