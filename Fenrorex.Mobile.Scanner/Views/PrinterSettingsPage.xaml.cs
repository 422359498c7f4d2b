/*
 * Code-behind for a XAML page compiled at build time; its constructor only loads the markup.
 */
using Fenrorex.Mobile.Scanner.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrinterSettingsPage : ContentPage
    {
        public PrinterSettingsPage()
        {
            // Elements named in the markup stay null until this call runs.
            InitializeComponent();
        }
    }
}
