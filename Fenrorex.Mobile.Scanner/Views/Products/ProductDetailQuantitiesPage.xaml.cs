using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views.Products
{
    /// <summary>
    /// Productdetail Quantities page class.
    /// Inherits <see cref="PopupPage"/>
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailQuantitiesPage : PopupPage
    {
        #region constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductDetailQuantitiesPage"/> class.
        /// </summary>
        public ProductDetailQuantitiesPage()
        {
            // Builds the XAML tree; nothing sets BindingContext here, so labels, rows and the
            // cancel command bind only once the caller assigns one.
            this.InitializeComponent();
        }

        #endregion
    }
}
