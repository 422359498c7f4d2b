/*
 * Page code-behind whose XAML is compiled at build time; construction only loads that markup.
 */
using Fenrorex.Mobile.Scanner.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Returns
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeStatusReturnPage : ContentPage
    {
        public ChangeStatusReturnPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
