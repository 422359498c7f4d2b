/*
 * Code-behind for a Xamarin.Forms page with compiled XAML; it adds no logic beyond loading that
 * markup.
 */
using Fenrorex.Mobile.Scanner.Services;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventDetailPage : ContentPage
    {
        public EventDetailPage()
        {
            // Builds the controls declared in the XAML, so it must run before any named element is
            // touched.
            InitializeComponent();
        }
    }
}
