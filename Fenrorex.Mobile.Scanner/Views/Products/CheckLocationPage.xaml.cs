/*
 * Code-behind for a Xamarin.Forms content page whose XAML is compiled at build time; it adds no
 * behavior of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Fenrorex.Mobile.Scanner.ViewModels.Products;

namespace Fenrorex.Mobile.Scanner.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckLocationPage : ContentPage
    {
        public CheckLocationPage()
        {
            // Builds the controls declared in the XAML; named elements are only set after this
            // call returns.
            InitializeComponent();
        }
    }
}
