/*
 * Code-behind for a Xamarin.Forms view whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls.Stocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentResult : ContentView
    {
        public DocumentResult()
        {
            // Builds the child controls declared in the XAML markup.
            InitializeComponent();
        }
    }
}
