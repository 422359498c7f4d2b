/*
 * Code-behind for a Xamarin.Forms page built from compiled XAML, with no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Stocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeQuantityPage : ContentPage
    {
        public ChangeQuantityPage()
        {
            // Builds the controls declared in the XAML before the page is used.
            InitializeComponent();
        }
    }
}
