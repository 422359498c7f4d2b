/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time, adding
 * no behavior of its own.
 */
using Fenrorex.Mobile.Common.MarkupExtensions;
using Fenrorex.Mobile.Scanner.Resources;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fenrorex.Mobile.Common.Controls;

namespace Fenrorex.Mobile.Scanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScannerPage : ContentPage
    {
        public ScannerPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this
            // returns.
            InitializeComponent();
        }
    }
}
