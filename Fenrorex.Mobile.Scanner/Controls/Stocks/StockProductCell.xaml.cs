/*
 * A Xamarin.Forms view for one stock product entry. It exposes localized label texts for its XAML
 * and bindable properties that a host page sets to configure it. Each label is built on every read
 * by calling Loc.ByKeyDefault with a key and a default text. When Page or Type is changed through
 * its BindableProperty, its change callback runs the CLR setter, so a second PropertyChanged
 * notification is raised under the property name.
 */
using Fenrorex.Mobile.Common.Localize;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls.Stocks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockProductCell : ContentView
    {
        /// <summary>
        /// These label properties have no backing field, so every binding read calls
        /// Loc.ByKeyDefault again and nothing is cached.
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
        /// Joins two separate lookups as "main (sub)"; if they return "A" and "b", the label is "A
        /// (b)".
        /// </summary>
        public string LabelProductLocationOnStock => $"{Loc.ByKeyDefault("LokalizacjaGlownaWMagazynie", "Lokalizacja główna w magazynie")} ({Loc.ByKeyDefault("kodLokalizacji", "kod lokalizacji")})";

        public string LabelLocationOnStockToAssigne => $"{Loc.ByKeyDefault("LokalizacjaWMagazynie", "Lokalizacja w magazynie")} ({Loc.ByKeyDefault("naDokumencie", "na dokumencie")})";

        public string LabelCorrectQuantity => Loc.ByKeyDefault("KorygujStanTowaru", "Koryguj stan towaru");

        /// <summary>
        /// Defaults to true, so a cell whose host never sets it reads true.
        /// </summary>
        public static readonly BindableProperty SeparatorIsVisieProperty = BindableProperty.Create(
            nameof(SeparatorIsVisie),
            typeof(bool),
            typeof(StockProductCell),
            defaultValue: true);

        /// <summary>
        /// Defaults to false when the host does not set it.
        /// </summary>
        public static readonly BindableProperty TreatTempProdDifferentProperty = BindableProperty.Create(
            nameof(TreatTempProdDifferent),
            typeof(bool),
            typeof(StockProductCell),
            defaultValue: false);

        /// <summary>
        /// Typed as object, so any value can be bound; it stays null until set.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
          nameof(ParentContext),
          typeof(object),
          typeof(StockProductCell),
          defaultValue: null);

        /// <summary>
        /// These wrappers only forward to GetValue and SetValue. Bindings call SetValue on the
        /// BindableProperty directly and skip these accessors.
        /// </summary>
        public bool SeparatorIsVisie
        {
            get => (bool)GetValue(SeparatorIsVisieProperty);
            set => SetValue(SeparatorIsVisieProperty, value);
        }

        public bool TreatTempProdDifferent
        {
            get => (bool)GetValue(TreatTempProdDifferentProperty);
            set => SetValue(TreatTempProdDifferentProperty, value);
        }

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }

        public static readonly BindableProperty PageProperty = BindableProperty.Create(
           nameof(Page),
           typeof(ProductListPages),
           typeof(StockProductCell),
           defaultValue: default(ProductListPages),
           propertyChanged: OnPageChanged);

        /// <summary>
        /// A binding changes PageProperty without running the CLR setter. Assigning Page to itself
        /// runs that setter, which raises OnPropertyChanged(nameof(Page)). The inner SetValue
        /// receives an equal value, so this callback does not fire again.
        /// </summary>
        private static void OnPageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as StockProductCell).Page = (bindable as StockProductCell).Page;
        }

        public ProductListPages Page
        {
            get => (ProductListPages)GetValue(PageProperty);
            set
            {
                SetValue(PageProperty, value);
                // Raised explicitly in addition to the notification that SetValue raises for the
                // BindableProperty.
                OnPropertyChanged(nameof(Page));
            }
        }

        public static readonly BindableProperty TypeProperty = BindableProperty.Create(
         nameof(Type),
         typeof(DocumentProductOperationTypes),
         typeof(StockProductCell),
         defaultValue: default(DocumentProductOperationTypes),
         propertyChanged: OnTypeChanged);

        /// <summary>
        /// Works like OnPageChanged: the self-assignment routes the new Type through its CLR
        /// setter.
        /// </summary>
        private static void OnTypeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as StockProductCell).Type = (bindable as StockProductCell).Type;
        }

        public DocumentProductOperationTypes Type
        {
            get => (DocumentProductOperationTypes)GetValue(TypeProperty);
            set
            {
                SetValue(TypeProperty, value);
                OnPropertyChanged(nameof(Type));
            }
        }

        public StockProductCell()
        {
            // Builds the visual tree declared in the XAML. The XamlCompilation attribute has that
            // XAML compiled at build time.
            InitializeComponent();
        }
    }
}
