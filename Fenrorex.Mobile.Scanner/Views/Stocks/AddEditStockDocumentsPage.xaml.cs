/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Stocks
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddEditStockDocumentsPage : ContentPage
	{
		public AddEditStockDocumentsPage()
		{
			// Creates the controls declared in the XAML.
			InitializeComponent();
		}
	}
}
