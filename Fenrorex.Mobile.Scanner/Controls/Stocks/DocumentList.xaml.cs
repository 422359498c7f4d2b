
/*
 * Backs a Xamarin.Forms view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls.Stocks
{

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DocumentList : ContentView
	{
		public DocumentList ()
		{
			// Builds the child controls declared in this view's XAML.
			InitializeComponent ();
        }
    }
}
