/*
 * A compiled-XAML popup page that loads its markup on construction and cannot be dismissed by the
 * back button.
 */
namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    using Rg.Plugins.Popup.Pages;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentNotePopup : PopupPage
    {
        public DocumentNotePopup()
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
