/*
 * Supplies a XAML product view with localized caption texts and bindable settings for a separator,
 * temporary-product handling, a parent context, a page and an operation type. The Page and Type
 * setters store the value and then raise a property-changed notification. The two static change
 * handlers route through those setters, so anything bound to Page or Type sees an update.
 */
using Fenrorex.Mobile.Common.Localize;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductCell : ContentView
    {
        /// <summary>
        /// Each caption is rebuilt on every read from Loc, which is given a key and the Polish text
        /// to use as its default.
        /// </summary>
        public string LabelProductName => Loc.ByKeyDefault("NazwaProduktu", "Nazwa towaru");
        public string LabelProductDescription => Loc.ByKeyDefault("Opis", "Opis");
        public string LabelProductCodes => Loc.ByKeyDefault("Kody", "Kody");
        /// <summary>
        /// Padded with one space on each side so it can sit between two values, as in "3 z 5".
        /// </summary>
        public string LabelOf => " " + Loc.ByKeyDefault("z", "z") + " ";
        public string LabelCodeFenrorex => Loc.ByKeyDefault("KodFENROREX", "Kod FENROREX");
        public string LabelCodeProducer => Loc.ByKeyDefault("KodProducenta", "Kod producenta");
        public string LabelCodeExternal => Loc.ByKeyDefault("KodZewnetrznegoSystemu", "Kod zewnętrznego systemu");
        public string LabelProductQuantity => Loc.ByKeyDefault("PotrzebnaIlosc", "Potrzebna ilość");
        public string LabelProductLocationQuantity => Loc.ByKeyDefault("IloscTowaruWLokalizacji", "Ilość towaru w lokalizacji");
        public string LabelProductSizeName => Loc.ByKeyDefault("NazwaRozmiaru", "Nazwa rozmiaru");
        /// <summary>
        /// With the defaults this reads "Lokalizacja główna w magazynie (kod lokalizacji)".
        /// </summary>
        public string LabelProductLocationOnStock => Loc.ByKeyDefault("LokalizacjaGlownaWMagazynie", "Lokalizacja główna w magazynie") + " (" + Loc.ByKeyDefault("kodLokalizacji", "kod lokalizacji") + ")";
        public string LabelCorrectQuantity => Loc.ByKeyDefault("KorygujStanTowaru", "Koryguj stan towaru");

        public bool SeparatorIsVisie
        {
            get { return (bool)GetValue(SeparatorIsVisieProperty); }
            set { SetValue(SeparatorIsVisieProperty, value); }
        }

        public bool TreatTempProdDifferent
        {
            get { return (bool)GetValue(TreatTempProdDifferentProperty); }
            set { SetValue(TreatTempProdDifferentProperty, value); }
        }

        public object ParentContext
        {
            get { return GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        public ProductListPages Page
        {
            get { return (ProductListPages)GetValue(PageProperty); }
            // The explicit OnPropertyChanged raises a notification even when SetValue stores an
            // equal value and raises none itself.
            set
            {
                SetValue(PageProperty, value);
                OnPropertyChanged(nameof(Page));
            }
        }
        public DocumentProductOperationTypes Type
        {
            get { return (DocumentProductOperationTypes)GetValue(TypeProperty); }
            set
            {
                SetValue(TypeProperty, value);
                OnPropertyChanged(nameof(Type));
            }
        }

        /// <summary>
        /// Reassigns Page to its current value so the setter's notification fires. For any bindable
        /// that is not a ProductCell, the cast yields null and this throws a
        /// NullReferenceException.
        /// </summary>
        private static void OnPageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ProductCell).Page = (bindable as ProductCell).Page;
        }

        /// <summary>
        /// Works the same way as OnPageChanged, but for Type.
        /// </summary>
        private static void OnTypeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ProductCell).Type = (bindable as ProductCell).Type;
        }

        public ProductCell()
        {
            // Builds the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
