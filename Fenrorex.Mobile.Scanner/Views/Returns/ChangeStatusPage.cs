/*
 * Code-behind for a Xamarin.Forms page with build-time compiled XAML; its constructor only loads
 * that markup.
 */
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.ViewModels.Returns;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Returns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeStatusPage : ContentPage
    {
        public ChangeStatusPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
