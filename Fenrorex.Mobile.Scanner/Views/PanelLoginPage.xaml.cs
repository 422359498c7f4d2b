/*
 * A XAML-compiled login page that builds its controls from markup and ignores the hardware back
 * button.
 */
using Fenrorex.Mobile.Scanner.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.BehaviorsPack;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelLoginPage : ContentPage
    {
        //========================================
        // Constructor
        //========================================
        public PanelLoginPage()
        {
            // Builds the controls declared in the page's XAML, so nothing defined there exists
            // before this call.
            InitializeComponent();
        }

        //========================================
        // Events
        //========================================
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the page is not popped.
            return (true);
        }
    }
}
