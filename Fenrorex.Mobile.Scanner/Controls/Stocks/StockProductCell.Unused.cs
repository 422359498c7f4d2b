/*
 * Registers five two-way bindable properties on the stock product cell so a list template can bind
 * them; changes to the page and type values call OnPageChanged and OnTypeChanged.
 */
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Controls.Stocks {
    public partial class StockProductCell : ContentView {
        /// <summary>
        /// Defaults to true, so the separator flag starts on unless a binding sets it.
        /// </summary>
        public static readonly BindableProperty SeparatorIsVisieProperty = BindableProperty.Create("SeparatorIsVisie",
           typeof(bool),
           typeof(StockProductCell),
           true,
           BindingMode.TwoWay);

        public static readonly BindableProperty TreatTempProdDifferentProperty = BindableProperty.Create("TreatTempProdDifferent",
           typeof(bool),
           typeof(StockProductCell),
           true,
           BindingMode.TwoWay);

        /// <summary>
        /// Typed as object, so any parent binding context can be passed in, and it starts as null.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext",
           typeof(object),
           typeof(StockProductCell),
           null,
           BindingMode.TwoWay);

        /// <summary>
        /// Registered under the name "PageProperty", not "Page", so anything that looks this
        /// property up by name must use that string.
        /// </summary>
        public static readonly BindableProperty PageProperty = BindableProperty.Create("PageProperty",
           typeof(ProductListPages),
           typeof(StockProductCell),
           null,
           BindingMode.TwoWay, propertyChanged: OnPageChanged);

        public static readonly BindableProperty TypeProperty = BindableProperty.Create("TypeProperty",
           typeof(DocumentProductOperationTypes),
           typeof(StockProductCell),
           null,
           BindingMode.TwoWay, propertyChanged: OnTypeChanged);
    }
}
