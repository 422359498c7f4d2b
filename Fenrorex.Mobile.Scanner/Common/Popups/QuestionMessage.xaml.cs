/*
 * Popup page whose layout comes from compiled XAML and which stays open when the device back
 * button is pressed.
 */
namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    using Rg.Plugins.Popup.Pages;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionMessage : PopupPage
    {
        public QuestionMessage() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so it does not close the popup.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
