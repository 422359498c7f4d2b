/*
 * Xamarin.Forms view whose layout comes entirely from its compiled XAML; the code-behind adds no
 * behavior.
 */
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Scanner.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls.Stocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductChangeQuantity : ContentView
    {
        public ProductChangeQuantity()
        {
            // Loads the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
