/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
namespace Fenrorex.Mobile.Scanner.Views.Orders
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class VerifyReturnPage : global::Xamarin.Forms.ContentPage
	{
		public VerifyReturnPage()
		{
			// Builds the controls defined in XAML; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
