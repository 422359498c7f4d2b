/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Stocks
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class StocksPage : ContentPage
  {
    public StocksPage()
    {
      // Builds the controls declared in XAML; named elements stay null until this runs.
      this.InitializeComponent();
    }    
  }
}
