using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
        public MainPage()
        {
            // Creates the MainViewModel, the menu (hidden until the user logs in) and the
            // ProcesData page as the first Detail.
            InitializeComponent();
        }
    }
}
