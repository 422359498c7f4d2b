/*
 * Popup page built from compiled XAML that stays open when the back button is pressed.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeStatusQuestion : PopupPage
    {
        public ChangeStatusQuestion()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the popup is not dismissed by it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
