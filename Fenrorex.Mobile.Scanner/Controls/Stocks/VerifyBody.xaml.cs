/*
 * Code-behind for a XAML content view whose constructor only loads its build-time compiled markup.
 */
using System.Xml.Serialization;
using Fenrorex.Mobile.Common.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls.Stocks
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VerifyBody : ContentView
	{
		public VerifyBody ()
		{
			// Builds the child controls declared in the XAML; named elements stay null until this
			// runs.
			InitializeComponent ();
		}
	}
}
