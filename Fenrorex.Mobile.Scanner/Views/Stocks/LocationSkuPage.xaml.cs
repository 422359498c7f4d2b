/*
 * Xamarin.Forms page with no logic of its own; its layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Stocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationSkuPage : ContentPage
    {
        public LocationSkuPage()
        {
            // Builds the XAML-declared controls, which are null until this runs.
            InitializeComponent();
        }
    }
}
