/*
 * Code-behind for another XAML-compiled content page that only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Fenrorex.Mobile.Scanner.ViewModels;
using Fenrorex.Mobile.Common.Controls;

namespace Fenrorex.Mobile.Scanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : ContentPage
    {
        public StartPage()
        {
            // Builds the controls declared in the matching XAML file.
            InitializeComponent();
        }
    }
}
