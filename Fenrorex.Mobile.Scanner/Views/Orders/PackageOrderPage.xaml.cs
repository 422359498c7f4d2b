/*
 * Xamarin.Forms page built from compiled XAML, whose order list creates its cells through
 * CreateOrderListCell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackageOrderPage : ContentPage
    {
        public PackageOrderPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns the OrderList field.
            OrderList.ItemTemplate = new DataTemplate(CreateOrderListCell);
        }
    }
}
