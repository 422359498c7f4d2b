/*
 * Code-behind for a content page whose layout is compiled from its XAML markup.
 */
using Fenrorex.Mobile.Scanner.ViewModels.Orders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeStatusOrderPage : ContentPage
    {
        public ChangeStatusOrderPage()
        {
            // Builds the controls declared in the markup; no binding context is set here.
            InitializeComponent();
        }
    }
}
