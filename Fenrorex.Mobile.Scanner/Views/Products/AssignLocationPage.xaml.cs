/*
 * A Xamarin.Forms page whose layout comes entirely from its XAML, with no code-behind logic.
 */
namespace Fenrorex.Mobile.Scanner.Views.Products {
    
    
    /// <summary>
    /// AssignLocationPage
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AssignLocationPage : global::Xamarin.Forms.ContentPage {
        
        public AssignLocationPage() {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            this.InitializeComponent();
        }
    }
}
