/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
namespace Fenrorex.Mobile.Scanner.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        public MenuPage()
        {
            // Creates the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
