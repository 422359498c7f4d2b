/*
 * Code-behind for a compiled XAML content page, built the same way as ChangeStatusOrderPage.
 */
using Fenrorex.Mobile.Scanner.ViewModels.Orders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeStatusPackagePage : ContentPage
    {
        public ChangeStatusPackagePage()
        {
            // Creates the markup-declared controls; nothing else runs when the page is
            // constructed.
            InitializeComponent();
        }
    }
}
