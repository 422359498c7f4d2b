/*
 * A content view for one product row, exposing localized label texts and bindable settings that
 * its XAML can bind to. The label properties are looked up again on every read. Page and Type each
 * have a change callback that writes the current value back through the setter, so a change made
 * by a binding also raises a plain PropertyChanged for that name. The constructor only loads the
 * XAML.
 */
using System;
using Fenrorex.Mobile.Common.Localize;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockVerifyProductCell : ContentView
    {
		/// <summary>
		/// Each label calls Loc.ByKeyDefault with a key and a default string on every get, so
		/// nothing is cached here.
		/// </summary>
		public string LabelProductName => Loc.ByKeyDefault("NazwaProduktu", "Nazwa towaru");
		public string LabelProductDescription => Loc.ByKeyDefault("Opis", "Opis");
		public string LabelProductCodes => Loc.ByKeyDefault("Kody", "Kody");
		public string LabelCodeFenrorex => Loc.ByKeyDefault("KodFENROREX", "Kod FENROREX");
		public string LabelCodeProducer => Loc.ByKeyDefault("KodProducenta", "Kod producenta");
		public string LabelCodeExternal => Loc.ByKeyDefault("KodZewnetrznegoSystemu", "Kod zewnętrznego systemu");
		public string LabelProductQuantity => Loc.ByKeyDefault("PotrzebnaIlosc", "Potrzebna ilość");
		public string LabelProductLocationQuantity => Loc.ByKeyDefault("IloscTowaruWLokalizacji", "Ilość towaru w lokalizacji");
		public string LabelProductSizeName => Loc.ByKeyDefault("NazwaRozmiaru", "Nazwa rozmiaru");
		/// <summary>
		/// Joins two lookups into the form "first (second)".
		/// </summary>
		public string LabelProductLocationOnStock => Loc.ByKeyDefault("LokalizacjaGlownaWMagazynie", "Lokalizacja główna w magazynie") + " (" + Loc.ByKeyDefault("kodLokalizacji", "kod lokalizacji") + ")";
		public string LabelLocationOnStockToAssigne => Loc.ByKeyDefault("LokalizacjaWMagazynie", "Lokalizacja w magazynie") + " (" + Loc.ByKeyDefault("naDokumencie", "na dokumencie") + ")";
		public string LabelCorrectQuantity => Loc.ByKeyDefault("KorygujStanTowaru", "Koryguj stan towaru");

		/// <summary>
		/// Defaults to true and binds one way.
		/// </summary>
		public static readonly BindableProperty SeparatorIsVisieProperty = BindableProperty.Create(
			nameof(SeparatorIsVisie),
			typeof(bool),
			typeof(StockVerifyProductCell),
			true,
			BindingMode.OneWay);

		public bool SeparatorIsVisie
		{
			get { return (bool) GetValue(SeparatorIsVisieProperty); }
			set
			{
				SetValue(SeparatorIsVisieProperty, value);
			}
		}

		/// <summary>
		/// Defaults to false.
		/// </summary>
		public static readonly BindableProperty TreatTempProdDifferentProperty = BindableProperty.Create(
			nameof(TreatTempProdDifferent),
			typeof(bool),
			typeof(StockVerifyProductCell),
			false,
			BindingMode.OneWay);

		public bool TreatTempProdDifferent
		{
			get { return (bool) GetValue(TreatTempProdDifferentProperty); }
			set
			{
				SetValue(TreatTempProdDifferentProperty, value);
			}
		}

		/// <summary>
		/// Typed as object with a null default, so any value can be bound here.
		/// </summary>
		public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
			nameof(ParentContext),
			typeof(object),
			typeof(StockVerifyProductCell),
			null,
			BindingMode.OneWay);

		public object ParentContext
		{
			get => GetValue(ParentContextProperty);
			set => SetValue(ParentContextProperty, value);
		}

		/// <summary>
		/// Defaults to ProductListPages.Single and runs OnPageChanged after each change of value.
		/// </summary>
		public static readonly BindableProperty PageProperty =
			BindableProperty.Create(nameof(Page), typeof(ProductListPages), typeof(StockVerifyProductCell), ProductListPages.Single, propertyChanged: OnPageChanged);

		public ProductListPages Page
		{
			get => (ProductListPages) GetValue(PageProperty);
			set
			{
				// The explicit OnPropertyChanged call runs even when SetValue sees no change.
				SetValue(PageProperty, value);
				OnPropertyChanged(nameof(Page));
			}
		}

		/// <summary>
		/// Reassigning Page to itself goes through the setter: SetValue gets an unchanged value, so
		/// this callback does not fire again, and the setter then raises PropertyChanged for Page.
		/// </summary>
		private static void OnPageChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var cell = bindable as StockVerifyProductCell;
			cell.Page = cell.Page;
		}

		/// <summary>
		/// Defaults to DocumentProductOperationTypes.Stocktaking and runs OnTypeChanged after each
		/// change.
		/// </summary>
		public static readonly BindableProperty TypeProperty =
			BindableProperty.Create(nameof(Type), typeof(DocumentProductOperationTypes), typeof(StockVerifyProductCell), DocumentProductOperationTypes.Stocktaking, propertyChanged: OnTypeChanged);

		public DocumentProductOperationTypes Type
		{
			get => (DocumentProductOperationTypes) GetValue(TypeProperty);
			set
			{
				SetValue(TypeProperty, value);
				OnPropertyChanged(nameof(Type));
			}
		}

		/// <summary>
		/// Works like OnPageChanged, raising PropertyChanged for Type through the setter.
		/// </summary>
		private static void OnTypeChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var cell = bindable as StockVerifyProductCell;
			cell.Type = cell.Type;
		}

		public StockVerifyProductCell()
        {
            InitializeComponent();
        }
    }
}
