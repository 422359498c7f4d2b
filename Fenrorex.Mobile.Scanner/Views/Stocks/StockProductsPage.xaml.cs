/*
 * Code-behind for a tabbed page whose content is defined in XAML, which is compiled at build time.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fenrorex.Mobile.Scanner.Services;
using Fenrorex.Mobile.Scanner.Controls;

namespace Fenrorex.Mobile.Scanner.Views.Stocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockProductsPage : TabbedPage
    {
        public StockProductsPage()
        {
            // Builds the page from its XAML, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}
