/*
 * Defines a tabbed Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderProductsPage : TabbedPage
    {
        public OrderProductsPage()
        {
            // Builds the XAML-declared tabs; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
