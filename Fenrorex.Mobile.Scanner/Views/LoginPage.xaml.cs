using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            // Also creates the LoginViewModel set as BindingContext in XAML.
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // The login is modal: back is swallowed, the page closes only after a log in.
            return true;
        }
    }
}
