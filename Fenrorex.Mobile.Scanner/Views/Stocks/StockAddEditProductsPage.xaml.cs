/*
 * Code-behind for a Xamarin.Forms page whose layout and controls come from its compiled XAML.
 */
using System.CodeDom.Compiler;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Stocks
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class StockAddEditProductsPage : ContentPage
	{
		public StockAddEditProductsPage ()
		{
			// Builds the controls declared in XAML; named elements are unset until this runs.
			InitializeComponent ();
		}
	}
}
