/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcesDataPage : ContentPage
    {
        public ProcesDataPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
