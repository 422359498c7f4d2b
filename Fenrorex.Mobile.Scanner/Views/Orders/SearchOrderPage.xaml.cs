using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Orders
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchOrderPage : ContentPage
	{
		public SearchOrderPage()
		{
			// Builds the XAML controls; Appearing then reaches AppearingCommand with this page.
			InitializeComponent();
		}
	}
}
