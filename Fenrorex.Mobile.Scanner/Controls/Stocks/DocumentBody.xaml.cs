/*
 * Defines a Xamarin.Forms content view whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls.Stocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentBody : ContentView
    {
        public DocumentBody()
        {
            // Builds the child elements declared in XAML; they are unset before this call.
            InitializeComponent();
        }
    }
}
