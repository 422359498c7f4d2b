/*
 * Code-behind for a resource dictionary that is compiled from XAML and filled from its markup when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StyleResourceDictionary : ResourceDictionary
    {
        public StyleResourceDictionary()
        {
            // Adds the entries declared in the XAML; without this call the dictionary has none of
            // them.
            InitializeComponent();
        }
    }
}
