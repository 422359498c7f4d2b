/*
 * Declares a Xamarin.Forms content page whose whole layout comes from its compiled XAML.
 */
namespace Fenrorex.Mobile.Scanner.Views.Products {
    
    
    /// <summary>
    /// ProductPage
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ProductPage : global::Xamarin.Forms.ContentPage {
        
        public ProductPage() {
            // Builds the controls declared in the XAML; named elements are unset until this runs.
            this.InitializeComponent();
        }
    }
}
