/*
 * Code-behind for a XAML-compiled content page whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersPage : ContentPage
    {
        public OrdersPage()
        {
            // Must run before anything uses elements named in the XAML, which stay null until
            // then.
            InitializeComponent();
        }
    }
}
