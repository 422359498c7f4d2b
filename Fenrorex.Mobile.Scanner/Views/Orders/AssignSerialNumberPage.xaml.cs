/*
 * Code-behind for a XAML-compiled Xamarin.Forms page that only loads its markup-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Orders {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignSerialNumberPage : ContentPage {

        public AssignSerialNumberPage() {
            InitializeComponent();
        }
    }
}
