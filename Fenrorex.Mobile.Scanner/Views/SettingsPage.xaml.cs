/*
 * Code-behind for a Xamarin.Forms content page whose XAML is compiled at build time; it holds no
 * logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Scanner.ViewModels;

using Fenrorex.Mobile.Scanner.Services;

namespace Fenrorex.Mobile.Scanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            InitializeComponent();
        }
    }
}
