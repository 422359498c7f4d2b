/*
 * Code-behind for a XAML resource dictionary; the constructor loads its markup-defined entries,
 * compiled at build time.
 */
namespace Fenrorex.Mobile.Scanner.ResourceDictionaries
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConstResourceDictionary : ResourceDictionary
    {
        public ConstResourceDictionary()
        {
            this.InitializeComponent();
        }
    }
}
