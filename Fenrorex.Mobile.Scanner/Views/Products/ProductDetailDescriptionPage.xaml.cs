/*
 * Popup page whose content comes entirely from its compiled XAML, with no added code-behind logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace Fenrorex.Mobile.Scanner.Views.Products
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProductDetailDescriptionPage : PopupPage
	{
		public ProductDetailDescriptionPage()
		{
            // Builds the XAML-defined controls, so named elements stay null until this call runs.
            InitializeComponent();
		}
    }
}
