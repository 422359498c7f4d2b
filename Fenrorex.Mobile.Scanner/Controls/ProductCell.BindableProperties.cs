/*
 * Declares the bindable properties that ProductCell exposes for data binding. All five default to
 * two-way binding, and changes to the page and operation-type values are passed to the
 * OnPageChanged and OnTypeChanged callbacks.
 */
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Controls
{
    public partial class ProductCell : ContentView
    {
        /// <summary>
        /// Defaults to true, so the cell starts with this setting on until a binding sets it to
        /// false.
        /// </summary>
        public static readonly BindableProperty SeparatorIsVisieProperty = BindableProperty.Create("SeparatorIsVisie", typeof(bool), typeof(ProductCell), true, BindingMode.TwoWay);

        public static readonly BindableProperty TreatTempProdDifferentProperty = BindableProperty.Create("TreatTempProdDifferent", typeof(bool), typeof(ProductCell), true, BindingMode.TwoWay);

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(ProductCell), null, BindingMode.TwoWay);

        /// <summary>
        /// Each new value set through this property triggers OnPageChanged.
        /// </summary>
        public static readonly BindableProperty PageProperty = BindableProperty.Create("PageProperty", typeof(ProductListPages), typeof(ProductCell), null,
           BindingMode.TwoWay, propertyChanged: OnPageChanged);

        public static readonly BindableProperty TypeProperty = BindableProperty.Create("TypeProperty", typeof(DocumentProductOperationTypes), typeof(ProductCell), null, 
            BindingMode.TwoWay, propertyChanged: OnTypeChanged);
    }
}
