/*
 * Code-behind for a Xamarin.Forms page whose compiled XAML layout is built when the page is
 * constructed.
 */
using Fenrorex.Mobile.Scanner.ViewModels.Orders;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Orders
{
	[XamlCompilation(XamlCompilationOptions.Compile)]    
	public partial class AssignPackageNumberPage : ContentPage
	{
        public AssignPackageNumberPage()
        {
            // Named XAML elements stay null until this call returns, so any setup that uses them
            // must come after it.
            InitializeComponent();
        }        
    }
}
