/*
 * Code-behind for a Xamarin.Forms content page whose XAML markup is compiled at build time.
 */
using Fenrorex.Mobile.Scanner.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventLogPage : ContentPage
    {
        public EventLogPage()
        {
            // Builds the controls declared in the page's XAML, so named elements are null until
            // this call runs.
            InitializeComponent();
        }
    }
}
