/*
 * Code-behind for a popup page; its layout comes from XAML compiled at build time.
 */
using Fenrorex.Mobile.Common.Services;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Converters.TypeConverters;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.BehaviorsPack;
using Xamarin.Forms.Xaml;
namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageCarousel: PopupPage
    {
        public ImageCarousel()
		{
            // This builds the XAML-defined elements, so named elements stay null until it runs.
            InitializeComponent();         
		}
	}
}
