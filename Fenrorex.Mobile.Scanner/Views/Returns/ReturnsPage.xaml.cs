/*
 * Content page whose layout comes entirely from its XAML, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fenrorex.Mobile.Scanner.ViewModels;
using Fenrorex.Mobile.Scanner.ViewModels.Returns;

namespace Fenrorex.Mobile.Scanner.Views.Returns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnsPage : ContentPage
    {
        public ReturnsPage()
        {
            // Builds the controls declared in the XAML; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
