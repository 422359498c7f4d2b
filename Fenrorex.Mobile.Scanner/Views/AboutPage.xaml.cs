/*
 * Code-behind for a XAML-compiled page whose constructor only builds the page from its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fenrorex.Mobile.Scanner.ViewModels;

namespace Fenrorex.Mobile.Scanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            // Creates the XAML-declared controls, so it must run before any of them are used.
            InitializeComponent();

            
        }
    }
}
