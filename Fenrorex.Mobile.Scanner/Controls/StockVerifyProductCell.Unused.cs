/*
 * Registers the bindable properties of the StockVerifyProductCell content view so that a list's
 * item template can set them through bindings: separator visibility, a flag about temporary
 * products, a parent context, a page and an operation type. Every property uses two-way binding by
 * default. The two boolean flags default to true, and the other three default to null. Only the
 * page and type properties register change callbacks.
 */
using System;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Scanner.Base;
using Fenrorex.Mobile.Scanner.Enums;
using Fenrorex.Mobile.Scanner.Services;
using Type = Fenrorex.Mobile.Scanner.Services.Type;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls
{
    public partial class StockVerifyProductCell : ContentView
    {
        #region Bindable Properties

        /// <summary>
        /// Identifies the SeparatorIsVisie bindable property.
        /// </summary>
        public static readonly BindableProperty SeparatorIsVisieProperty =
            BindableProperty.Create(
                                    nameof(SeparatorIsVisie),
                                    typeof(bool),
                                    typeof(StockVerifyProductCell),
                                    true,
                                    BindingMode.TwoWay
                                );

        /// <summary>
        /// Identifies the TreatTempProdDifferent bindable property.
        /// </summary>
        public static readonly BindableProperty TreatTempProdDifferentProperty =
            BindableProperty.Create(
                                    nameof(TreatTempProdDifferent),
                                    typeof(bool),
                                    typeof(StockVerifyProductCell),
                                    true,
                                    BindingMode.TwoWay
                                );


        /// <summary>
        /// Identifies the ParentContext bindable property.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create(
                nameof(ParentContext),
                typeof(object),
                typeof(StockVerifyProductCell),
                null,
            BindingMode.TwoWay
            );

        /// <summary>
        /// Holds which ProductListPages value the cell is shown on. Each change to this value, from
        /// code or from a binding, calls OnPageChanged, so the cell can react to the page it is
        /// placed on.
        /// </summary>
        public static readonly BindableProperty PageProperty =
            BindableProperty.Create(
                nameof(PageProperty),
                typeof(ProductListPages),
                typeof(StockVerifyProductCell),
                null,
                BindingMode.TwoWay,
                propertyChanged: OnPageChanged
            );

        /// <summary>
        /// Holds the DocumentProductOperationTypes value for the product in the cell. Each change
        /// calls OnTypeChanged, which works the same way as the page property's callback.
        /// </summary>
        public static readonly BindableProperty TypeProperty =
            BindableProperty.Create(
                nameof(TypeProperty),
                typeof(DocumentProductOperationTypes),
                typeof(StockVerifyProductCell),
                null,
                BindingMode.TwoWay,
                propertyChanged: OnTypeChanged
            );


        #endregion
    }
}
