/*
 * A Xamarin.Forms page whose content comes entirely from its compiled XAML markup.
 */
namespace Fenrorex.Mobile.Scanner.Views.Orders {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyOrderPage : ContentPage {

        public VerifyOrderPage() {
            // Creates the controls declared in XAML; they don't exist before this call.
            InitializeComponent();
        }
    }
}
