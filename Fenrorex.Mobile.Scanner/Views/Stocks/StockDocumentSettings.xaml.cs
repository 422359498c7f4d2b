/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Stocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockDocumentSettings : ContentPage
    {
        public StockDocumentSettings()
        {
            // Builds the XAML-declared controls; they stay null until this call runs.
            InitializeComponent();
        }
    }
}
