/*
 * A popup page that builds its layout from compiled XAML and stays open when the back button is
 * pressed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

using Fenrorex.Mobile.Common.Resources;
using System.Runtime.CompilerServices;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorMessage : PopupPage
    {
        public ErrorMessage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so it does not close this popup.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;
    }
}
