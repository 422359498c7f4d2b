/*
 * Code-behind for a XAML converter resource dictionary; the constructor loads its declared entries
 * from the build-compiled markup.
 */
namespace Fenrorex.Mobile.Scanner.ResourceDictionaries
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConverterResourceDictionary : ResourceDictionary
    {
        public ConverterResourceDictionary()
        {
            this.InitializeComponent();
        }
    }
}
