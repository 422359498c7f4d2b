/*
 * Code-behind for a Xamarin.Forms page whose layout comes from build-time-compiled XAML.
 */
using Xamarin.Forms.Xaml;
namespace Fenrorex.Mobile.Scanner.Views.Products
{
    [XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SearchProductPage : global::Xamarin.Forms.ContentPage
    {
		public SearchProductPage()
		{
			// Builds the XAML-defined content; named elements stay null until this runs.
			InitializeComponent(); 
		}
    }
}
