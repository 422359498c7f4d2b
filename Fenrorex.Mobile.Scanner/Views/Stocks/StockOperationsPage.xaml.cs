/*
 * Code-behind for a Xamarin.Forms page built entirely from its compiled XAML markup.
 */
using Fenrorex.Mobile.Common.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Stocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockOperationsPage : ContentPage
    {
        public StockOperationsPage()
        {
            // Builds the XAML-declared controls, so named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
