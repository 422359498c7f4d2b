/*
 * Backs the screens for a stock document on a handheld scanner. It joins the products already on
 * the document (ProductList) with quantity deltas scanned on the device and kept in the local
 * SaveState table, and lets the user correct quantity, purchase price and storage location per
 * product and size. After construction, Init resolves document rows against the local product
 * database and loads the location list, and CheckStockSave loads the saved rows into StockProducts
 * and evens out their prices and locations. BeforeStockProducts, AfterStockProducts and
 * AllStockProducts rebuild grouped views by ProductId and SizeId on every read. A correction is
 * stored as a new row holding the difference from the current total, through ChangeSelectedProduct
 * and StockProductAdd, and OnStockHelperChanged then refreshes bindings and StockHelperChanged
 * listeners.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services.Models.Locations;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.ViewModels.Products;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

// ReSharper disable once CheckNamespace
namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    /// <summary>
    /// Inherits Config, IsBusy, Page, detailPage, MessageBox and the focus helpers from
    /// BaseScannerViewModel. One instance serves both the document page and the
    /// ChangeQuantityQuestion popup, which is pushed with this instance as its binding context, so
    /// selection and entry state set on one side is read on the other.
    /// </summary>
    public class StockHelper : BaseScannerViewModel
    {
        /// <summary>
        /// Save-state type fixed by the constructor. It selects the labels, which features apply
        /// (prices, locations, combined quantities) and which SaveState rows are read, written and
        /// purged. SaveStateTypes.No comes from the shortest constructor, and it turns off the
        /// merging of document and saved quantities in FindProductQuantityAll and
        /// RemoveProductProc.
        /// </summary>
        private readonly Scanner.Sql.Models.SaveStateTypes _type;
        /// <summary>
        /// Message for the ArgumentFenrorexException that the main constructor throws when
        /// productList or documentNr is null.
        /// </summary>
        private const string _ArgumentExceptionMsg = "Required parameter.";
        private readonly Scanner.Sql.IEventLogSqlHelper eventHelper;
        /// <summary>
        /// Location text that is typed, scanned or picked for the product being corrected.
        /// ChangeProc turns it into a GetLocations, while OnLocationSetOptionChange, CancelProc and
        /// a failed lookup clear it back to empty.
        /// </summary>
        private string locationOnStockToAssigne;
        private List<string> locationSetOptions;
        private string locationSetOption;
        private bool isLocationEntryVisible;
        /// <summary>
        /// Entry for the row most recently saved by StockProductAdd. ChangeSelectedProduct clears
        /// it when the wanted quantity is zero or less, so a removed product is no longer offered
        /// as the last scan.
        /// </summary>
        private SaveStateExtend lastScannedProduct;
        private SaveStateExtend beforeProductsSelectedItem;
        /// <summary>
        /// Item under correction: an aggregate taken from AfterProducts or BeforeProducts, or a
        /// merged copy built by FindProductQuantityAll. ChangeSelectedProduct measures its delta
        /// against this item's Quantity, so the item must hold the full current total before a
        /// change is applied.
        /// </summary>
        private SaveStateExtend quantityChangeSelectedItem;
        private SaveStateExtend afterProductsSelectedItem;
        private SaveStateExtend singleProductsSelectedItem;
        private DocumentModel workDocument;
        private string productCount;
        private string productPrice;
        private bool findProduct;
        /// <summary>
        /// The Before fields are a snapshot of the selection taken before a correction, and the
        /// After fields are set by StockProductAdd and ChangeSelectedProduct. Together with the
        /// change flags they give a from-to pair for quantity, price and location.
        /// </summary>
        private decimal lastProductQuantityCountBefore;
        private decimal lastProductPriceBefore;
        private string lastProductLocationOnStockBefore;
        private string lastProductLocationOnStockAfter;
        private decimal lastProductQuantityCount;
        private decimal lastProductPriceAfter;

        private Controls.DocumentProductOperationTypes type =
            Controls.DocumentProductOperationTypes.Stock;

        #region Public labels

        /// <summary>
        /// Text for temporary document products. Init skips these products and
        /// ChangeQuantityCanExecute refuses to correct them.
        /// </summary>
        public string LabeltTemporaryProduct =>
            Loc.ByKeyDefault("KorygowanieStanuJestObecnieDostepneTylkoDlaTowarowIstniejacychWBazieSklepu",
                "Korygowanie stanu jest obecnie dostępne tylko dla towarów istniejących w bazie sklepu");

        public string LabelProductId => Loc.ByKeyDefault("KodTowaru", "Kod towaru");
        public string LabelAfterNo => Loc.ByKeyDefault("DoWyslania", "Do wysłania");
        public string LabelBeforeNo => Loc.ByKeyDefault("Wyslane", "Wysłane");

        /// <summary>
        /// Puts the product code into the title that ShowProductDetail uses when the panel API
        /// reports an error for that product.
        /// </summary>
        public string LabelGetProductInfoErrorTitle(string productId) => Loc.ByKeyDefault("PrzyProbiePobraniaInformacjiOTowarzeXWystapilBlad", "Przy próbie pobrania informacji o towarze {0} wystąpił błąd", productId);
        public string LabelProductName => Loc.ByKeyDefault("Nazwa", "Nazwa");
        public string LabelProductDescription => Loc.ByKeyDefault("Opis", "Opis");
        public string LabelProductCodes => Loc.ByKeyDefault("Kody", "Kody");
        public string LabelCodeFenrorex => Loc.ByKeyDefault("KodFENROREX", "Kod FENROREX");
        public string LabelCodeProducer => Loc.ByKeyDefault("KodProducenta", "Kod producenta");
        public string LabelCodeExternal => Loc.ByKeyDefault("KodZewnetrznegoSystemu", "Kod zewnętrznego systemu");
        public string LabelProductQuantity => Loc.ByKeyDefault("Stan", "Stan");
        public string LabelProductSizeName => Loc.ByKeyDefault("NazwaRozmiaru", "Nazwa rozmiaru");
        public string LabelProductLocationOnStock => Loc.ByKeyDefault("LokalizacjaGlownaWMagazynie", "Lokalizacja główna w magazynie") + " (" + Loc.ByKeyDefault("kodLokalizacji", "kod lokalizacji") + ")";
        public string LabelLocationOnStockToAssigne => Loc.ByKeyDefault("LokalizacjaWMagazynie", "Lokalizacja w magazynie") + " (" + Loc.ByKeyDefault("naDokumencie", "na dokumencie") + ")";
        public string LabelErrorFindLocation => Loc.ByKeyDefault("BlednaLokalizacjaTowarowWMagazynie", "Błędna lokalizacja towarów w magazynie");
        /// <summary>
        /// Puts the rejected location text into the message shown by ChangeProc and
        /// SearchLocationProc when no matching location exists in LocationList.
        /// </summary>
        public string LabelErrorFindLocationInfo(string locationName) => Loc.ByKeyDefault("PodanaLokalizacjaMagazynowaXNieZostalaOdnalezionaWPaneluGarveRelShop", "Podana lokalizacja magazynowa {0} nie została odnaleziona w panelu GarveRel Shop", locationName);
        public string LabelProductQuantityChange => Loc.ByKeyDefault("KorektaDanychTowaru", "Korekta danych towaru");
        public string LabelProductQuantityNow => Loc.ByKeyDefault("stanTowaru", "Stan towaru") + " (" + Loc.ByKeyDefault("naDokumencie", "na dokumencie") + ")";
        public string LabelProductQuantityNew => Loc.ByKeyDefault("PodajNowyStanTowaru", "Podaj nowy stan towaru");
        public string LabelProductPriceNet => Loc.ByKeyDefault("CenaJednZakupuNetto", "Cena jedn. zakupu netto");
        public string LabelProductPriceGross => Loc.ByKeyDefault("CenaJednZakupuBrutto", "Cena jedn. zakupu brutto");
        public string LabelProductPriceNetNow => Loc.ByKeyDefault("CenaJednZakupuNetto", "Cena jedn. zakupu netto") + " (" + Loc.ByKeyDefault("naDokumencie", "na dokumencie") + ")";
        public string LabelProductPriceNetNew => Loc.ByKeyDefault("PodajNowaCeneZakupuNetto", "Podaj nową cenę zakupu netto");
        public string LabelProductPriceGrossNow => Loc.ByKeyDefault("CenaJednZakupuBrutto", "Cena jedn. zakupu brutto") + " (" + Loc.ByKeyDefault("naDokumencie", "na dokumencie") + ")";
        public string LabelProductPriceGrossNew => Loc.ByKeyDefault("PodajNowaCeneZakupuBrutto", "Podaj nową cenę zakupu brutto");
        /// <summary>
        /// Adds the F2 hint to the caption. OnKeyPress maps F2 to ChangeProc and F1 to cancel or
        /// back, unless Config.DisabledFunctionKeys is set.
        /// </summary>
        public string LabelChange => Loc.ByKeyDefault("Zmien", "Zmień") + FunctionKey(Fenrorex.Mobile.Common.Events.Keys.F2);
        public string LabelCancel => Loc.ByKeyDefault("Anuluj", "Anuluj") + FunctionKey(Fenrorex.Mobile.Common.Events.Keys.F1);

        public string LabelLastProductCount => Loc.ByKeyDefault("LacznaLiczbaZeskanowanegoTowaru", "Łączna liczba zeskanowanego towaru");
        /// <summary>
        /// Message used by FindProductProc when the code is unknown in the local product database,
        /// or the product is neither on the document nor among the saved rows.
        /// </summary>
        public string LabelProductNotFind(string code) => Loc.ByKeyDefault("NieMozeszSkorygowacIlosciDlaTowaruXPoniewazTowarTenNieBylJeszczePrzezCiebieZeskanowany", "Nie możesz skorygować ilości dla towaru {0}, ponieważ towar ten nie był jeszcze przez Ciebie zeskanowany", code) + ".";

        public string LabelLocationProduct => Loc.ByKeyDefault("LokalizacjaGlownaWMagazynie", "Lokalizacja główna w magazynie") + " (" + Loc.ByKeyDefault("kodLokalizacji", "kod lokalizacji") + ")";
        public string LabelNameProduct => Loc.ByKeyDefault("NazwaTowaru", "Nazwa towaru");
        public string LabelNameSizeProduct => Loc.ByKeyDefault("NazwaRozmiaru", "Nazwa rozmiaru");
        public string LabelIdProduct => Loc.ByKeyDefault("IdentyfikatorTowaru", "Identyfikator towaru");
        public string LabelProductState => Loc.ByKeyDefault("stanTowaru", "Stan towaru") + " ";
        public string LabelPriceState => Loc.ByKeyDefault("CenaJednZakupu", "Cena jedn. zakupu") + " ";
        public string LabelLocationOnStockState => Loc.ByKeyDefault("LokalizacjaTowaruWMagazynie", "Lokalizacja towaru w magazynie") + " ";
        /// <summary>
        /// These fragments carry their own spaces, so a sentence such as "state changed from X to
        /// Y" can be built by joining them with the Before and After values.
        /// </summary>
        public string LabelProductStateChange => " " + Loc.ByKeyDefault("zostalZmieniony", "został zmieniony") + " " + Loc.ByKeyDefault("z", "z") + " ";
        public string LabelPriceStateChange => " " + Loc.ByKeyDefault("zostalaZmieniona", "została zmieniona") + " " + Loc.ByKeyDefault("z", "z") + " ";
        public string LabelProductStateChangedTo => " " + Loc.ByKeyDefault("na", "na") + " ";
        public string LabelBeforeButton => Loc.ByKeyDefault("KorygujDaneTowaru", "Koryguj dane towaru");
        public string LabelAfterButton => Loc.ByKeyDefault("KorygujDaneTowaru", "Koryguj dane towaru");
        public string LabelRemoveProductButton => Loc.ByKeyDefault("UsunTowarZDokumentu", "Usuń towar z dokumentu");
        public string LabelProductCount => Loc.ByKeyDefault("Liczba", "Liczba");
        public string LabelProductsToSend => Loc.ByKeyDefault("IloscPozycjiDoWyslania", "Ilość pozycji do wysłania");
        public string LabelProductsInPanel => Loc.ByKeyDefault("IloscPozycjiNaDokumencieWPanelu", "Ilość pozycji na dokumencie w panelu");
        public string LabelProductsInBuffer => Loc.ByKeyDefault("IloscPozycjiWBuforzeInwentaryzacjiWPanelu", "Ilość pozycji w buforze inwentaryzacji w panelu");
        public string LabelQuantityAndPriceChanged => ", " + Loc.ByKeyDefault("aJegoCenaJednZakupuZ", "a jego cena jedn. zakupu z") + " ";
        public string LabelListProductsOnDocument => Loc.ByKeyDefault("ListaTowarow", "Lista towarów");
        public string LabelStockLocation => Loc.ByKeyDefault("UstawLokalizacjeDlaTowaru", "Ustaw lokalizację dla towaru");
        public string LabelLocationSetFromList => Loc.ByKeyDefault("UstawWybranaZListy", "Ustaw wybraną z listy");
        public string LabelLocationSet => Loc.ByKeyDefault("UstawPodana", "Ustaw podaną");
        public string LabelLocationTitle => Loc.ByKeyDefault("LokalizacjaTowarowWMagazynie", "Lokalizacja towarów w magazynie");
        public string LabelPlaceholderSelect => "* " + Loc.ByKeyDefault("wybierz", "wybierz");

        public Controls.DocumentProductOperationTypes Type
        {
            get => type;
            set => SetProperty(ref type, value);
        }

        /// <summary>
        /// Raised by OnStockHelperChanged after saved rows are loaded, added, changed or deleted,
        /// so owners can refresh totals that are not bound through this view model.
        /// </summary>
        public event EventHandler StockHelperChanged;

        /// <summary>
        /// Location assignment applies only to Pw, Px, Pz and Mm. For other types CheckStockSave,
        /// StockProductAdd and ChangeProc skip all location handling.
        /// </summary>
        public bool IsLocationAssignEnable => _type == Scanner.Sql.Models.SaveStateTypes.Pw || _type == Scanner.Sql.Models.SaveStateTypes.Px || _type == Scanner.Sql.Models.SaveStateTypes.Pz || _type == Scanner.Sql.Models.SaveStateTypes.Mm;

        public string LocationOnStockToAssigne
        {
            get { return locationOnStockToAssigne; }
            set { SetProperty(ref locationOnStockToAssigne, value); }
        }

        public List<string> LocationSetOptions
        {
            get { return locationSetOptions; }
            set { SetProperty(ref locationSetOptions, value); }
        }

        public string LocationSetOption
        {
            get { return locationSetOption; }
            // OnLocationSetOptionChange runs on every assignment, even when SetProperty finds the
            // value unchanged, so setting the option always clears the location entry.
            set
            {
                SetProperty(ref locationSetOption, value);
                OnLocationSetOptionChange();
            }
        }

        public bool IsLocationEntryVisible
        {
            get { return isLocationEntryVisible; }
            set { SetProperty(ref isLocationEntryVisible, value); }
        }

        /// <summary>
        /// Caption for the document-side count. Stocktaking uses the inventory buffer label, the
        /// six document types use the panel document label, and any other type, including No, uses
        /// the plain state label.
        /// </summary>
        public string ProductCountBefore
        {
            get
            {
                switch (_type)
                {
                    case Scanner.Sql.Models.SaveStateTypes.Stocktaking:
                        return LabelProductsInBuffer;
                    case Scanner.Sql.Models.SaveStateTypes.Pz:
                    case Scanner.Sql.Models.SaveStateTypes.Mm:
                    case Scanner.Sql.Models.SaveStateTypes.Pw:
                    case Scanner.Sql.Models.SaveStateTypes.Px:
                    case Scanner.Sql.Models.SaveStateTypes.Rx:
                    case Scanner.Sql.Models.SaveStateTypes.Rw:
                        return LabelProductsInPanel;
                    default:
                        return LabelProductQuantity;
                }
            }
        }

        /// <summary>
        /// Caption for the device-side count, chosen by the same grouping of types as
        /// ProductCountBefore.
        /// </summary>
        public string ProductCountAfter
        {
            get
            {
                switch (_type)
                {
                    case Scanner.Sql.Models.SaveStateTypes.Stocktaking:
                        return LabelProductsToSend;
                    case Scanner.Sql.Models.SaveStateTypes.Pz:
                    case Scanner.Sql.Models.SaveStateTypes.Mm:
                    case Scanner.Sql.Models.SaveStateTypes.Pw:
                    case Scanner.Sql.Models.SaveStateTypes.Px:
                    case Scanner.Sql.Models.SaveStateTypes.Rx:
                    case Scanner.Sql.Models.SaveStateTypes.Rw:
                        return LabelProductCount;
                    default:
                        return LabelProductQuantity;
                }
            }
        }

        /// <summary>
        /// Null while WorkDocument is unset. The price labels below then fall back to the gross
        /// variants, because a null priceType does not equal netto.
        /// </summary>
        public string ProductCurrencyPrice => WorkDocument?.currencyForPurchasePrice;

        public string LabelProductPrice => WorkDocument?.priceType == StockDocumentPriceType.netto ? LabelProductPriceNet : LabelProductPriceGross;
        public string LabelProductPriceNow => WorkDocument?.priceType == StockDocumentPriceType.netto ? LabelProductPriceNetNow : LabelProductPriceGrossNow;
        public string LabelProductPriceNew => WorkDocument?.priceType == StockDocumentPriceType.netto ? LabelProductPriceNetNew : LabelProductPriceGrossNew;

        /// <summary>
        /// Prices apply only to Pw and Pz documents, and only when the panel has KWSP enabled.
        /// Config.ShopData.result.panelSettings is read with no null checks, so it must be loaded
        /// before this property is read.
        /// </summary>
        public bool IsPriceVisible => Config.ShopData.result.panelSettings.isKWSPEnabled && (_type == Scanner.Sql.Models.SaveStateTypes.Pw || _type == Scanner.Sql.Models.SaveStateTypes.Pz);

        /// <summary>
        /// Price of the selection in the document's price type. The setters of
        /// QuantityChangeSelectedItem and WorkDocument raise change notifications for it because it
        /// depends on both.
        /// </summary>
        public decimal? PriceGrossNet => WorkDocument?.priceType == StockDocumentPriceType.netto ? QuantityChangeSelectedItem?.ProductExtensions.PriceNet : QuantityChangeSelectedItem?.ProductExtensions.PriceGross;

        public bool IsPriceGrossVisible => WorkDocument?.priceType == StockDocumentPriceType.brutto;

        public string LabelBefore
        {
            get
            {
                switch (_type)
                {
                    default:
                        return LabelBeforeNo;
                }
            }
        }

        public string LabelAfter
        {
            get
            {
                switch (_type)
                {
                    default:
                        return LabelAfterNo;
                }
            }
        }

        public string DocumentNr { get; }

        /// <summary>
        /// False only for SaveStateTypes.No, the type for which saved and document quantities are
        /// not merged.
        /// </summary>
        public bool InAfterChangeIsVisible => _type != Scanner.Sql.Models.SaveStateTypes.No;

        #endregion

        #region Properties

        /// <summary>
        /// BeforeProducts and AfterProducts map every type to the stock views, and each read builds
        /// a new list.
        /// </summary>
        public IEnumerable<SaveStateExtend> BeforeProducts
        {
            get
            {
                switch (_type)
                {
                    case Scanner.Sql.Models.SaveStateTypes.No:
                    default:
                        return BeforeStockProducts;
                }
            }
        }

        public IEnumerable<SaveStateExtend> AfterProducts
        {
            get
            {
                switch (_type)
                {
                    case Scanner.Sql.Models.SaveStateTypes.No:
                    default:
                        return AfterStockProducts;
                }
            }
        }

        /// <summary>
        /// Products already on the document, passed to the constructor and never replaced. Init
        /// fills in each row's ProductExtensions in place, and the grouped views read those values.
        /// </summary>
        public readonly IEnumerable<SaveStateExtend> ProductList;

        public SaveStateExtend LastScannedProduct
        {
            get { return lastScannedProduct; }
            set { SetProperty(ref lastScannedProduct, value); }
        }

        /// <summary>
        /// One entry per ProductId and SizeId from the document rows, with quantities summed. For
        /// example, two document rows of the same product and size with 3 and 2 become one entry of
        /// 5. Code, location and extension come from the first row of each group. Each read builds
        /// new objects, so a change made to a returned entry does not reach ProductList.
        /// </summary>
        public IEnumerable<SaveStateExtend> BeforeStockProducts
        {
            get
            {
                if (StockProducts == null)
                    return Enumerable.Empty<SaveStateExtend>();

                // False sorts before true, so products with a location on stock come first,
                // ordered by location and then by code. Products with no location follow, ordered
                // by code.
                return ProductList
                    .GroupBy(x => new { x.ProductExtensions.ProductId, x.ProductExtensions.SizeId })
                    .Select(g => new SaveStateExtend(new Scanner.Sql.Models.SaveState()
                    {
                        Code = g.First().Code,
                        Extension = JsonConvert.SerializeObject(g.First().ProductExtensions,
                            Formatting.None,
                            new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }),
                        Quantity = g.Sum(x => x.Quantity),
                        LocationId = g.First().LocationId,
                        LocationCode = g.First().LocationCode,
                        LocationPath = g.First().LocationPath
                    }))
                    .OrderBy(product => string.IsNullOrWhiteSpace(product.ProductExtensions.LocationOnStock))
                    .ThenBy(product => product.ProductExtensions.LocationOnStock).ThenBy(product => product.Code)
                    .ToList();
            }
        }

        /// <summary>
        /// One entry per ProductId and SizeId from the saved rows, with deltas summed. For example,
        /// scans of +3 and +2 followed by a correction of -1 give 4. CreationDate is the latest in
        /// the group, which AllStockProducts uses for ordering. Extension is copied from the first
        /// row, which is why CheckStockSave and StockProductAdd keep price and location equal
        /// across a product's rows.
        /// </summary>
        public IEnumerable<SaveStateExtend> AfterStockProducts
        {
            get
            {
                if (StockProducts == null)
                    return Enumerable.Empty<SaveStateExtend>();

                return StockProducts.GroupBy(x => new { x.ProductExtensions.ProductId, x.ProductExtensions.SizeId })
                    .Select(g => new SaveStateExtend(new Scanner.Sql.Models.SaveState()
                    {
                        Code = g.First().Code,
                        Extension = g.First().Extension,
                        Quantity = g.Sum(x => x.Quantity),
                        CreationDate = g.OrderByDescending(x => x.CreationDate).First().CreationDate,
                        LocationId = g.First().LocationId,
                        LocationCode = g.First().LocationCode,
                        LocationPath = g.First().LocationPath
                    }))
                    .OrderBy(product => string.IsNullOrWhiteSpace(product.ProductExtensions.LocationOnStock))
                    .ThenBy(product => product.ProductExtensions.LocationOnStock).ThenBy(product => product.Code)
                    .ToList();
            }
        }

        /// <summary>
        /// Merged list of document and saved quantities per product and size, used for the list of
        /// products on the document and for the totals. Both views are materialised once so that
        /// the Contains checks below compare against the same objects.
        /// </summary>
        public IEnumerable<SaveStateExtend> AllStockProducts
        {
            get
            {
                var afterProducts = AfterProducts.ToList();
                var beforeProducts = BeforeProducts.ToList();

                var allProducts = afterProducts.Concat(beforeProducts).GroupBy(x => new { x.ProductExtensions.ProductId, x.ProductExtensions.SizeId });

                var products = new List<SaveStateExtend>();

                foreach (var all in allProducts)
                {
                    string extension = null;
                    SaveStateExtend product = null;
                    var afterProductStock = false;
                    SaveStateExtend afterProduct = null;
                    SaveStateExtend beforeProduct = null;

                    // A group holds at most one entry from each source because both views are
                    // already grouped by the same key. The loop only finds out which side each
                    // entry came from.
                    foreach (var single in all)
                    {
                        if (afterProducts.Contains(single))
                        {
                            afterProduct = single;
                            afterProductStock = true;
                        }
                        if (beforeProducts.Contains(single))
                        {
                            beforeProduct = single;
                        }
                    }

                    // The saved entry's extension is used when it carries a gross price. Otherwise
                    // the document entry's extension is used, falling back to the saved one if
                    // that is empty. For example, saved scans without a price on a document row
                    // priced 4.00 keep the document's 4.00.
                    extension = afterProduct?.ProductExtensions.PriceGross == null ? beforeProduct?.Extension : afterProduct?.Extension;
                    if (string.IsNullOrEmpty(extension))
                    {
                        extension = afterProduct?.Extension;
                    }

                    // Code and location come from the saved entry when one exists. Document-only
                    // products get a default CreationDate, which puts them after all scanned
                    // products in the descending sort below.
                    if (afterProductStock)
                    {
                        product = new SaveStateExtend(new Scanner.Sql.Models.SaveState()
                        {
                            Code = afterProduct.Code,
                            Extension = extension,
                            Quantity = all.Sum(x => x.Quantity),
                            CreationDate = afterProduct.CreationDate,
                            LocationId = afterProduct.LocationId,
                            LocationCode = afterProduct.LocationCode,
                            LocationPath = afterProduct.LocationPath
                        });
                    }
                    else
                    {
                        product = new SaveStateExtend(new Scanner.Sql.Models.SaveState()
                        {
                            Code = beforeProduct.Code,
                            Extension = extension,
                            Quantity = all.Sum(x => x.Quantity),
                            CreationDate = new DateTime(),
                            LocationId = beforeProduct.LocationId,
                            LocationCode = beforeProduct.LocationCode,
                            LocationPath = beforeProduct.LocationPath
                        });
                    }

                    products.Add(product);
                }

                // Totals that net to zero are dropped: a document quantity of 5 with saved deltas
                // of -5 removes the product from the list. The rest are ordered from the most
                // recent scan down, then by code.
                return products
                    .Where(product => product.Quantity != decimal.Zero)
                    .OrderByDescending(product => product.CreationDate).ThenBy(product => product.Code)
                    .ToList();
            }
        }

        /// <summary>
        /// Document rows ungrouped, ordered by code only.
        /// </summary>
        public IEnumerable<SaveStateExtend> SingleStockProducts
        {
            get
            {
                if (ProductList == null)
                    return Enumerable.Empty<SaveStateExtend>();

                return ProductList.OrderBy(product => product.Code).ToList();
            }
        }

        public SaveStateExtend BeforeProductsSelectedItem
        {
            get { return beforeProductsSelectedItem; }
            set { SetProperty(ref beforeProductsSelectedItem, value); }
        }

        public SaveStateExtend QuantityChangeSelectedItem
        {
            get { return quantityChangeSelectedItem; }
            set
            {
                SetProperty(ref quantityChangeSelectedItem, value);
                OnPropertyChanged(nameof(PriceGrossNet));
            }
        }

        public SaveStateExtend AfterProductsSelectedItem
        {
            get { return afterProductsSelectedItem; }
            set { SetProperty(ref afterProductsSelectedItem, value); }
        }

        public SaveStateExtend SingleProductsSelectedItem
        {
            get { return singleProductsSelectedItem; }
            set { SetProperty(ref singleProductsSelectedItem, value); }
        }

        public DocumentModel WorkDocument
        {
            get => workDocument;
            set
            {
                SetProperty(ref workDocument, value);
                OnPropertyChanged(nameof(PriceGrossNet));
                OnPropertyChanged(nameof(ProductCurrencyPrice));
                OnPropertyChanged(nameof(LabelProductPriceNow));
                OnPropertyChanged(nameof(LabelProductPriceNew));
                OnPropertyChanged(nameof(LabelProductPrice));
            }
        }

        public string ProductCount
        {
            get { return productCount; }
            set { SetProperty(ref productCount, value); }
        }

        public string ProductPrice
        {
            get { return productPrice; }
            set { SetProperty(ref productPrice, value); }
        }

        string productId = string.Empty;
        public string ProductId
        {
            get { return productId; }
            set { SetProperty(ref productId, value); }
        }

        public bool FindProduct
        {
            get { return findProduct; }
            set { SetProperty(ref findProduct, value); }
        }

        /// <summary>
        /// Counts products with a non-zero merged total, so it matches the number of rows in
        /// AllStockProducts.
        /// </summary>
        public int AllProductFullCount
        {
            get
            {
                var count = 0;

                if (AllStockProducts != null)
                {
                    count = AllStockProducts.Select(x => x).Count();
                }

                return count;
            }
        }

        /// <summary>
        /// Sum of the merged totals, that is, the document quantities plus the saved deltas.
        /// </summary>
        public decimal AllProductFullQuantityCount
        {
            get
            {
                var quantity = default(decimal);

                if (ProductList != null)
                {
                    quantity = AllStockProducts.Sum(x => x.Quantity);
                }

                return quantity;
            }
        }

        /// <summary>
        /// Document rows with a non-zero quantity, counted one per row, so two rows for the same
        /// product and size count as 2.
        /// </summary>
        public int AllProductCount
        {
            get
            {
                var count = 0;

                if (ProductList != null)
                {
                    count = ProductList.Where(x => x.Quantity != 0).Count();
                }

                return count;
            }
        }

        /// <summary>
        /// Counts distinct products and sizes whose saved deltas do not cancel out. A product
        /// scanned and then fully corrected back to zero is not counted.
        /// </summary>
        public int ToSendProductCount
        {
            get
            {
                if (StockProducts == null)
                    return 0;

                return StockProducts
                    .GroupBy(x => new { x.ProductExtensions.ProductId, x.ProductExtensions.SizeId })
                    .Where(g => g.Sum(x => x.Quantity) != decimal.Zero).Count();
            }
        }

        public decimal AllProductQuantityCount
        {
            get
            {
                var quantity = default(decimal);

                if (ProductList != null)
                {
                    quantity = ProductList.Sum(x => x.Quantity);
                }

                return quantity;
            }
        }

        /// <summary>
        /// Net of all saved deltas, with no grouping, so corrections lower it. For example, +4 and
        /// -1 give 3.
        /// </summary>
        public decimal ToSendProductQuantityCount
        {
            get
            {
                if (StockProducts == null)
                    return decimal.Zero;

                return StockProducts.Select(x => x.Quantity).Sum();
            }
        }

        string lastProduct = string.Empty;

        /// <summary>
        /// Clearing LastProduct also clears the Fenrorex code that LastProductAllQuantityCount
        /// filters on. AppearingProc clears it on every appearance.
        /// </summary>
        public string LastProduct
        {
            get { return lastProduct; }
            set
            {
                SetProperty(ref lastProduct, value);
                if (string.IsNullOrEmpty(value))
                {
                    lastProductByFenrorexCode = string.Empty;
                }
            }
        }

        public decimal LastProductQuantityCountBefore
        {
            get { return lastProductQuantityCountBefore; }
            private set { SetProperty(ref lastProductQuantityCountBefore, value); }
        }

        public decimal LastProductPriceBefore
        {
            get { return lastProductPriceBefore; }
            private set { SetProperty(ref lastProductPriceBefore, value); }
        }

        public string LastProductLocationOnStockBefore
        {
            get { return lastProductLocationOnStockBefore; }
            private set { SetProperty(ref lastProductLocationOnStockBefore, value); }
        }

        public string LastProductLocationOnStockAfter
        {
            get { return lastProductLocationOnStockAfter; }
            private set { SetProperty(ref lastProductLocationOnStockAfter, value); }
        }

        public decimal LastProductQuantityCount
        {
            get { return lastProductQuantityCount; }
            private set { SetProperty(ref lastProductQuantityCount, value); }
        }

        /// <summary>
        /// Saved plus document quantity of the last scanned product. LastProduct clears the
        /// Fenrorex code when it is set empty.
        /// </summary>
        public decimal LastProductAllQuantityCount
        {
            // For example, saved deltas of 3 and -1 plus a document row of 5 under the same code
            // give 7.
            get
            {
                if (string.IsNullOrWhiteSpace(LastProduct)) return 0;
                return StockProducts.Where(x => x.ProductExtensions.CodeFenrorex == lastProductByFenrorexCode).Select(x => x.Quantity).Sum() +
                       ProductList.Where(x => x.Code == lastProductByFenrorexCode).Select(x => x.Quantity).Sum();
            }
        }

        public decimal LastProductPriceAfter
        {
            get { return lastProductPriceAfter; }
            private set { SetProperty(ref lastProductPriceAfter, value); }
        }

        /// <summary>
        /// Locations of the stock, loaded by Init. ChangeProc, SearchLocationProc and the
        /// auto-complete popup look up the typed text here.
        /// </summary>
        ObservableCollection<GetLocations> locationList;
        public ObservableCollection<GetLocations> LocationList
        {
            get => locationList;
            set => SetProperty(ref locationList, value);
        }

        /// <summary>
        /// The three change flags are set at the start of each ChangeSelectedProduct call, before
        /// the row is saved, and keep their values until the next correction.
        /// </summary>
        bool quantityHasChanged;
        public bool QuantityHasChanged
        {
            get => quantityHasChanged;
            private set => SetProperty(ref quantityHasChanged, value);
        }

        bool priceHasChanged;
        public bool PriceHasChanged
        {
            get => priceHasChanged;
            private set => SetProperty(ref priceHasChanged, value);
        }

        bool locationOnStockChanged;
        public bool LocationOnStockChanged
        {
            get => locationOnStockChanged;
            private set => SetProperty(ref locationOnStockChanged, value);
        }

        /// <summary>
        /// Saved rows for this panel, type and document that are not yet marked Added, in memory.
        /// CheckStockSave replaces the list, StockProductAdd appends to it and DeleteStockSave
        /// empties it.
        /// </summary>
        List<SaveStateExtend> StockProducts = new List<SaveStateExtend>();

        readonly Scanner.Sql.SqlHelper<Scanner.Sql.Models.SaveState> SaveStateSqlHelper =
            new Scanner.Sql.SqlHelper<Scanner.Sql.Models.SaveState>();

        /// <summary>
        /// Fenrorex code of the product last saved by StockProductAdd. LastProductAllQuantityCount
        /// reads it.
        /// </summary>
        string lastProductByFenrorexCode = string.Empty;
        #endregion

        #region Command

        /// <summary>
        /// Each command is created on first read and cached in its field. The second constructor
        /// argument is its can-execute check, and the Proc methods repeat that check themselves.
        /// </summary>
        CommandAsync productDetailForLastScannedCommand;
        public ICommand ProductDetailForLastScannedCommand => productDetailForLastScannedCommand ?? (productDetailForLastScannedCommand = new CommandAsync(ProductDetailForLastScanned, CanExecute));
        CommandAsync<Xamarin.Forms.ContentPage> appearingCommand;
        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync<Xamarin.Forms.ContentPage>(AppearingProc, CanExecute));
        CommandAsync<string> productDetailCommand;
        public ICommand ProductDetailCommand => productDetailCommand ?? (productDetailCommand = new CommandAsync<string>(ProductDetail, CanExecute));
        CommandAsync<object> beforeProductCommand;
        /// <summary>
        /// The before and after lists share ChangeQuantityProc. The command parameter is the
        /// product code, which is compared in lower case.
        /// </summary>
        public ICommand BeforeProductCommand => beforeProductCommand ?? (beforeProductCommand = new CommandAsync<object>(ChangeQuantityProc, ChangeQuantityCanExecute));
        CommandAsync<object> afterProductCommand;
        public ICommand AfterProductCommand => afterProductCommand ?? (afterProductCommand = new CommandAsync<object>(ChangeQuantityProc, ChangeQuantityCanExecute));
        CommandAsync<object> removeProductCommand;
        public ICommand RemoveProductCommand => removeProductCommand ?? (removeProductCommand = new CommandAsync<object>(RemoveProductProc, ChangeQuantityCanExecute));
        CommandAsync changeCommand;
        /// <summary>
        /// Change and Cancel have no can-execute check, and ChangeProc does nothing unless a page
        /// has appeared.
        /// </summary>
        public ICommand ChangeCommand => changeCommand ?? (changeCommand = new CommandAsync(ChangeProc));
        CommandAsync cancelCommand;
        public ICommand CancelCommand => cancelCommand ?? (cancelCommand = new CommandAsync(CancelProc));
        CommandAsync findProductCommand;
        public ICommand FindProductCommand => findProductCommand ?? (findProductCommand = new CommandAsync(FindProductProc, FindProductCanExecute));
        CommandAsync scanningProductCommand;
        public ICommand ScanningProductCommand => scanningProductCommand ?? (scanningProductCommand = new CommandAsync(ScanningProductProc, ScanningCanExecute));
        CommandAsync locationTapCommand;
        public ICommand LocationTapCommand => locationTapCommand ?? (locationTapCommand = new CommandAsync(LocationAutoCompleteSearchProc, CanExecute));
        CommandAsync scanningLocationCommand;
        public ICommand ScanningLocationCommand => scanningLocationCommand ?? (scanningLocationCommand = new CommandAsync(ScanningLocationProc, ScanningCanExecute));
        CommandAsync searchLocationCommand;
        public ICommand SearchLocationCommand => searchLocationCommand ?? (searchLocationCommand = new CommandAsync(SearchLocationProc, CanExecute));
        #endregion

        #region Constructors

        /// <summary>
        /// Uses SaveStateTypes.No, for which IsSaveTyp is false, so CheckStockSave returns false
        /// and no saved rows are read or deleted.
        /// </summary>
        public StockHelper(
            string documentNr,
            IEnumerable<SaveStateExtend> productList,
            string helpId) : this(documentNr, productList, helpId, Scanner.Sql.Models.SaveStateTypes.No,
            DependencyService.Get<Common.IConfig>(), DependencyService.Get<Scanner.Sql.IEventLogSqlHelper>())
        {

        }

        /// <summary>
        /// Resolves the config and the event log from DependencyService, so the services must be
        /// registered before construction.
        /// </summary>
        public StockHelper(
            string documentNr,
            IEnumerable<SaveStateExtend> productList,
            string helpId,
            Scanner.Sql.Models.SaveStateTypes type) : this(documentNr, productList, helpId, type,
            DependencyService.Get<Common.IConfig>(), DependencyService.Get<Scanner.Sql.IEventLogSqlHelper>())
        {

        }

        /// <summary>
        /// Only this constructor holds logic; the other two delegate to it. helpId is stored as
        /// given, even when null.
        /// </summary>
        public StockHelper(
            string documentNr,
            IEnumerable<SaveStateExtend> productList,
            string helpId,
            Scanner.Sql.Models.SaveStateTypes type,
            Common.IConfig config,
            Scanner.Sql.IEventLogSqlHelper eventLogSqlHelper)
        {
            // ProductList must not be null because most views and ChangeQuantityCanExecute read it
            // without a check.
            if (productList == null)
            {
                throw new ArgumentFenrorexException(_ArgumentExceptionMsg, nameof(productList));
            }

            if (documentNr == null)
            {
                throw new ArgumentFenrorexException(_ArgumentExceptionMsg, nameof(documentNr));
            }

            ProductList = productList;
            this.DocumentNr = documentNr;
            HelpId = helpId;
            this.Config = config;
            eventHelper = eventLogSqlHelper;
            _type = type;
        }

        #endregion

        #region Commands Entities

        public async Task ProductDetailForLastScanned()
        {
            // A null last scan reaches ShowProductDetail as a null code and does nothing.
            await ShowProductDetail(LastScannedProduct?.Code);
        }

        /// <summary>
        /// Looks the product up in the panel as the product search does: a found product opens its
        /// details, a missing one or an API error gives its message.
        /// </summary>
        async Task ShowProductDetail(string code)
        {
            // Returns early while another operation is running or when there is no code.
            if (!CanExecute() || string.IsNullOrEmpty(code))
                return;

            try
            {
                // IsBusy is cleared after the try and catch blocks, so it is reset whether the
                // lookup succeeds or throws.
                IsBusy = true;
                var productHelper = new ProductsHelper();
                switch (await productHelper.GetProductsInfo(code))
                {
                    case ProductOperations.ProductsFound:
                        await detailPage.Navigation.PushAsync(new Views.Products.ProductDetailPage { BindingContext = new ViewModels.Products.ProductDetailViewModel { Product = productHelper.Product } }, Fenrorex.Mobile.Common.Settings.WithAnimatePage);
                        break;
                    case ProductOperations.ProductNotFound:
                        await MessageBox.Show(LabelError, LabelEmpty, MessageBoxTypes.ErrorProductNotFound);
                        break;
                    case ProductOperations.ProductApiError:
                        await MessageBox.Show(LabelGetProductInfoErrorTitle(code), productHelper.ErrorProduct.faultString, MessageBoxTypes.Error);
                        break;
                }
            }
            catch (Exception e)
            {
                // The failure is written to the event log before it is shown. The inner exception
                // message is preferred when there is one.
                await eventHelper.AddEvent(Scanner.Sql.Models.EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Picking from the list hides the free entry, and the other options show it. Either way
        /// the previous location text is cleared so that a value from the old mode is not applied.
        /// </summary>
        void OnLocationSetOptionChange()
        {
            if (LocationSetOption == Config.MapLocationSetOptionName(Scanner.Common.LocationSetOption.SetFromList))
            {
                IsLocationEntryVisible = false;
                LocationOnStockToAssigne = string.Empty;
            }
            else
            {
                IsLocationEntryVisible = true;
                LocationOnStockToAssigne = string.Empty;
            }
        }

        /// <summary>
        /// Opens a searchable list of LocationList keyed on LocationPathCode. The choice comes back
        /// through LocationAutoCompleteSearchCallBack.
        /// </summary>
        public async Task LocationAutoCompleteSearchProc()
        {
            await Scanner.Common.Popups.AutoCompleteSearchPopup.Show(LabelLocationTitle, LocationList,
                "LocationPathCode", LocationAutoCompleteSearchCallBack);
        }

        public async Task LocationAutoCompleteSearchCallBack(CallBackTypes type, object item)
        {
            // Only an Ok result copies the picked location's LocationPathCode into the entry.
            // Other results leave the entry as it was.
            if (type == CallBackTypes.Ok)
            {
                var location = item as GetLocations;
                LocationOnStockToAssigne = location.LocationPathCode;
            }
        }

        /// <summary>
        /// Looks up the typed or scanned code, fills the count and price entries from the merged
        /// selection, and switches into find mode. FindProductCanExecute stays false until
        /// CancelProc resets FindProduct.
        /// </summary>
        async Task FindProductProc()
        {
            if (!FindProductCanExecute())
                return;

            if (!await FindProductQuantityAll(ProductId, false))
            {
                await MessageBox.Show(LabelError, LabelProductNotFind(ProductId), MessageBoxTypes.Error);
                return;
            }

            // Trims the F6 text down to its significant digits. For example, 2.500000 becomes 2.5,
            // and 3.000000 becomes "3." and then 3. The comma trim covers cultures with a comma
            // separator, where 3,000000 also ends as 3.
            ProductCount = QuantityChangeSelectedItem?.Quantity.ToString("F6").TrimEnd('0').TrimEnd('.').TrimEnd(',');
            // The price entry shows net or gross according to the document price type, with two
            // decimals. It is empty when the selection has no price.
            ProductPrice = WorkDocument?.priceType == StockDocumentPriceType.netto ? QuantityChangeSelectedItem?.ProductExtensions.PriceNet?.ToString("F2") : QuantityChangeSelectedItem?.ProductExtensions.PriceGross?.ToString("F2");
            FindProduct = true;
            await EntryFocus(nameof(ProductCount));
        }

        /// <summary>
        /// Builds QuantityChangeSelectedItem from the local product record and both grouped views,
        /// and records the before values for the change flags. Returns false for a blank or unknown
        /// code, or when the product has no saved rows and no document rows.
        /// </summary>
        async Task<bool> FindProductQuantityAll(string code, bool searchOnlyInCodeFenrorex = false)
        {
            if (string.IsNullOrWhiteSpace(code))
                return false;

            // Lower-cased to match the lower-case codes that StockProductAdd saves.
            code = code.ToLower();

            var productsSqlHelper = DependencyService.Get<Scanner.Sql.IProductsSqlHelper>();
            var product = await productsSqlHelper.GetProductFirst(code, searchOnlyInCodeFenrorex);

            if (product == null)
                return false;

            // Matching is by ProductId and SizeId, so any code of the product, such as a producer
            // or external code, finds the same entry.
            var afterProduct = AfterProducts
                .Where(x =>
                    x.ProductExtensions.ProductId == product.ProductID && x.ProductExtensions.SizeId == product.SizeID)
                .FirstOrDefault();

            var beforeProduct = BeforeProducts
                .Where(x =>
                    x.ProductExtensions.ProductId == product.ProductID && x.ProductExtensions.SizeId == product.SizeID)
                .FirstOrDefault();

            if (beforeProduct == null && afterProduct == null)
                return false;

            // Cleared first so that a false return never leaves the previous selection in place.
            QuantityChangeSelectedItem = null;

            if (afterProduct != null)
            {
                QuantityChangeSelectedItem = afterProduct;
                // For every type but No, the document quantity is added to the saved aggregate.
                // For example, saved +2 and -1 (1) plus a document quantity of 5 give 6.
                // AfterProducts builds new objects on each read, so the addition changes only this
                // selection. Missing prices are taken from the document entry.
                if (beforeProduct != null && _type != Scanner.Sql.Models.SaveStateTypes.No)
                {
                    QuantityChangeSelectedItem.Quantity += beforeProduct.Quantity;
                    if (QuantityChangeSelectedItem.ProductExtensions.PriceNet == null)
                        QuantityChangeSelectedItem.ProductExtensions.PriceNet = beforeProduct.ProductExtensions.PriceNet;
                    if (QuantityChangeSelectedItem.ProductExtensions.PriceGross == null)
                        QuantityChangeSelectedItem.ProductExtensions.PriceGross = beforeProduct.ProductExtensions.PriceGross;
                }
            }
            else if (_type != Scanner.Sql.Models.SaveStateTypes.No)
            {
                // The product is on the document with no saved rows, so a selection is built from
                // the document quantity and filled with the local product record, keeping the
                // document's prices. For SaveStateTypes.No this branch is skipped and the method
                // returns false.
                var selectedItem = new SaveStateExtend(
                    new Scanner.Sql.Models.SaveState()
                    {
                        Code = beforeProduct.Code,
                        Quantity = beforeProduct.Quantity,
                        LocationId = beforeProduct.LocationId,
                        LocationCode = beforeProduct.LocationCode,
                        LocationPath = beforeProduct.LocationPath
                    });
                selectedItem.ProductExtensions.Name = product.NameLanguage;
                selectedItem.ProductExtensions.Description = product.DescriptionLanguage;
                selectedItem.ProductExtensions.CodeExtern = product.CodeExtern;
                selectedItem.ProductExtensions.CodeFenrorex = product.CodeFenrorex;
                selectedItem.ProductExtensions.CodeProducer = product.CodeProducer;
                selectedItem.ProductExtensions.IconPath = product.IconPath;
                selectedItem.ProductExtensions.LocationOnStock = product.LocationWithCodeOnStock;
                selectedItem.ProductExtensions.ProductId = product.ProductID;
                selectedItem.ProductExtensions.SizeId = product.SizeID;
                selectedItem.ProductExtensions.SizeName = product.SizeName;
                selectedItem.ProductExtensions.PriceGross = beforeProduct.ProductExtensions.PriceGross;
                selectedItem.ProductExtensions.PriceNet = beforeProduct.ProductExtensions.PriceNet;
                QuantityChangeSelectedItem = selectedItem;
            }

            // Only reached as null under SaveStateTypes.No when the product is on the document
            // alone.
            if (QuantityChangeSelectedItem == null)
                return false;

            // Raised again because the quantity may have changed on the same object, which
            // SetProperty does not report.
            OnPropertyChanged(nameof(QuantityChangeSelectedItem));
            // These before values feed the change flags in ChangeSelectedProduct. The price is
            // taken from PriceGross, which StockProductAdd sets equal to PriceNet.
            LastProductQuantityCountBefore = QuantityChangeSelectedItem.Quantity;
            LastProductLocationOnStockBefore = QuantityChangeSelectedItem.LocationPathCode;
            if (QuantityChangeSelectedItem.ProductExtensions.PriceGross.HasValue)
                LastProductPriceBefore = QuantityChangeSelectedItem.ProductExtensions.PriceGross.Value;

            return true;
        }

        /// <summary>
        /// Blocked while busy and while a found product is waiting to be changed or cancelled.
        /// </summary>
        public bool FindProductCanExecute() => !IsBusy && !FindProduct;

        async Task ScanningProductProc()
        {
            if (!ScanningCanExecute())
                return;

            // Opens the camera scanner modally. Its result comes back through
            // ScanningProductFinish.
            var viewModel = new ScannerViewModel() { ScanningFinish = ScanningProductFinish };
            var page = new Scanner.Views.ScannerPage() { BindingContext = viewModel };

            await detailPage.Navigation.PushModalAsync(page, Fenrorex.Mobile.Common.Settings.WithAnimatePage);
        }

        async Task ScanningProductFinish(string result)
        {
            await RunOnUIThread(() =>
            {
                // The modal page is closed first, on the UI thread, whether or not a code was
                // read.
                detailPage.Navigation.PopModalAsync(Fenrorex.Mobile.Common.Settings.WithAnimatePage);
            });

            if (string.IsNullOrEmpty(result))
                return;

            // The scanned code runs through the same path as a typed one.
            await RunOnUIThread(async () =>
            {
                ProductId = result;
                await FindProductProc();
            });
        }

        /// <summary>
        /// Raises notifications for values that depend on StockProducts or the last scan, then the
        /// StockHelperChanged event.
        /// </summary>
        protected void OnStockHelperChanged()
        {
            OnPropertyChanged(nameof(LastProductAllQuantityCount));
            OnPropertyChanged(nameof(LabelProductPrice));
            OnPropertyChanged(nameof(ProductCurrencyPrice));
            StockHelperChanged?.Invoke(this, new EventArgs());
        }

        #endregion

        #region Commands

        /// <summary>
        /// Loads the location list and the location options, then fills ProductExtensions of every
        /// non-temporary document row from the local product database. Codes that are not found
        /// locally go through UpdateProductByCodeFromPanel and a second lookup.
        /// </summary>
        public async Task Init(bool searchOnlyInCodeFenrorex = false)
        {
            var productsSqlHelper = DependencyService.Get<Scanner.Sql.IProductsSqlHelper>();
            var toFind = new List<string>();

            IsBusy = true;
            // For Mm documents, locations come from the document's own stock, so WorkDocument with
            // a stockId must be set before Init. All other types use Config.StockId.
            LocationList = await Scanner.Common.LocationHelper.GetLocationListProc(_type == Scanner.Sql.Models.SaveStateTypes.Mm ? WorkDocument.stockId.Value : Config.StockId, ApiErrorCallback);
            IsBusy = false;

            // When no location list comes back, Init stops before any product is resolved.
            if (LocationList == null)
            {
                return;
            }

            // Keeps one display name per possible option, in the order of
            // PossibleLocationSetOptionList. ToDictionary throws if that list holds the same
            // option twice.
            LocationSetOptions = Config.PossibleLocationSetOptionList.ToDictionary(locationSetOption => locationSetOption, locationSetOption => Config.MapLocationSetOptionName(locationSetOption)).Values.ToList();
            // Setting the option also clears the location entry through OnLocationSetOptionChange.
            LocationSetOption = Config.MapLocationSetOptionName(Config.LocationSetOption);

            foreach (var item in ProductList)
            {
                // Temporary products have no local record and are left as they are.
                if (item.ProductExtensions.TypeOnDocument == GetProductsFromDocumentTypeOnDocument.temporaryProduct)
                {
                    continue;
                }

                Scanner.Sql.Models.ProductFull product;

                // When searchOnlyInCodeFenrorex is set, each row is looked up by the Fenrorex code
                // already in its extensions instead of by its document code.
                if (searchOnlyInCodeFenrorex)
                {
                    product = await productsSqlHelper
                                     .GetProductFirst(item.ProductExtensions.CodeFenrorex, searchOnlyInCodeFenrorex);
                }
                else
                {
                    product = await productsSqlHelper
                                     .GetProductFirst(item.Code, searchOnlyInCodeFenrorex);
                }

                // Unresolved codes are collected for a single batch request.
                if (product == null)
                {
                    toFind.Add(item.Code);
                    continue;
                }

                // product found in local database
                item.ProductExtensions.ProductId = product.ProductID;
                item.ProductExtensions.SizeId = product.SizeID;
                item.ProductExtensions.Name = product.NameLanguage;
                item.ProductExtensions.Description = product.DescriptionLanguage;
                item.ProductExtensions.SizeName = product.SizeName;
                item.ProductExtensions.CodeFenrorex = product.CodeFenrorex;
                item.ProductExtensions.CodeExtern = product.CodeExtern;
                item.ProductExtensions.CodeProducer = product.CodeProducer;
                item.ProductExtensions.LocationOnStock = product.LocationWithCodeOnStock;
                item.ProductExtensions.IconPath = product.IconPath;
            }

            // Every row was resolved or skipped, so the panel is not contacted.
            if (toFind.Count <= 0)
            {
                return;
            }

            // Passes all unresolved codes at once before the second lookup pass below.
            await productsSqlHelper.UpdateProductByCodeFromPanel(toFind, searchOnlyInCodeFenrorex);

            // Rows that already have a name were resolved in the first pass and are skipped, so
            // only the refreshed codes are queried again. The second pass always searches by Code,
            // even when searchOnlyInCodeFenrorex is set.
            foreach (var item in ProductList)
            {
                if (!string.IsNullOrWhiteSpace(item.ProductExtensions?.Name))
                {
                    continue;
                }

                if (item.ProductExtensions.TypeOnDocument == GetProductsFromDocumentTypeOnDocument.temporaryProduct)
                {
                    continue;
                }

                var product = await productsSqlHelper.GetProductFirst(item.Code, searchOnlyInCodeFenrorex);

                if (product == null)
                    continue;

                item.ProductExtensions.ProductId = product.ProductID;
                item.ProductExtensions.SizeId = product.SizeID;
                item.ProductExtensions.Name = product.NameLanguage;
                item.ProductExtensions.Description = product.DescriptionLanguage;
                item.ProductExtensions.SizeName = product.SizeName;
                item.ProductExtensions.CodeFenrorex = product.CodeFenrorex;
                item.ProductExtensions.CodeExtern = product.CodeExtern;
                item.ProductExtensions.CodeProducer = product.CodeProducer;
                item.ProductExtensions.LocationOnStock = product.LocationWithCodeOnStock;
                item.ProductExtensions.IconPath = product.IconPath;
            }
        }

        /// <summary>
        /// Loads the saved rows for this document into StockProducts and evens out their price and
        /// location in memory. Returns true only when saved rows exist. Returns false at once for
        /// SaveStateTypes.No.
        /// </summary>
        public async Task<bool> CheckStockSave()
        {
            if (!IsSaveTyp(_type))
            {
                return false;
            }

            // Rows of this type older than 14 days are deleted for every panel and document,
            // counted from the device clock. Stocktaking rows are exempt from this purge.
            if (_type != Scanner.Sql.Models.SaveStateTypes.Stocktaking)
            {
                await SaveStateSqlHelper.Database.ExecuteScalarAsync<int>(
                    "DELETE FROM [SaveState] WHERE [CreationDate] < ? AND [Type] = ?",
                    DateTime.Now.AddDays(-14), (int)_type);
            }

            // Only rows not yet marked Added are loaded.
            StockProducts = await GetSave();

            if (_type == Scanner.Sql.Models.SaveStateTypes.Pz || _type == Scanner.Sql.Models.SaveStateTypes.Pw)
            {
                // For Pz and Pw, each product and size gets the net price of its latest row that
                // has one. For example, rows priced 4.00 at 10:00, without a price at 10:05 and
                // priced 5.00 at 10:10 all get 5.00 as net and gross. A product with no priced row
                // gets null.
                var productsPrice = StockProducts
                        .GroupBy(x => new { x.ProductExtensions.ProductId, x.ProductExtensions.SizeId })
                        .Select(g => new Tuple<int, string, decimal?>(
                                g.Key.ProductId,
                                g.Key.SizeId,
                                g.Where(x => x.ProductExtensions.ProductId == g.Key.ProductId && x.ProductExtensions.SizeId == g.Key.SizeId && x.ProductExtensions.PriceNet.HasValue).OrderByDescending(x => x.CreationDate).Select(x => x.ProductExtensions.PriceNet).FirstOrDefault()))
                    .ToList();

                foreach (var item in StockProducts)
                {
                    var price = productsPrice
                        .Where(x => x.Item1 == item.ProductExtensions.ProductId && x.Item2 == item.ProductExtensions.SizeId)
                        .Select(x => x.Item3)
                        .FirstOrDefault();

                    item.ProductExtensions.PriceNet = price;
                    item.ProductExtensions.PriceGross = price;
                    // Extension is rewritten because AfterStockProducts rebuilds its entries from
                    // Extension alone. Only the in-memory rows change; nothing is written back
                    // here.
                    item.Extension = JsonConvert.SerializeObject(item.ProductExtensions, Formatting.None, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                }
            }

            if (IsLocationAssignEnable)
            {
                // The location of the latest row that has a LocationId is copied to every row of
                // the same product and size. If no row has one, all three location fields are set
                // to null.
                var productLocation = StockProducts
                    .GroupBy(x => new { x.ProductExtensions.ProductId, x.ProductExtensions.SizeId })
                    .Select(g => new Tuple<int, string, Tuple<int?, string, string>>(
                            g.Key.ProductId,
                            g.Key.SizeId,
                            g.Where(x => x.ProductExtensions.ProductId == g.Key.ProductId && x.ProductExtensions.SizeId == g.Key.SizeId && x.LocationId.HasValue).OrderByDescending(x => x.CreationDate).Select(x => new Tuple<int?, string, string>(x.LocationId, x.LocationCode, x.LocationPath)).FirstOrDefault()))
                    .ToList();

                foreach (var stockProd in StockProducts)
                {
                    var location = productLocation
                        .Where(x => x.Item1 == stockProd.ProductExtensions.ProductId && x.Item2 == stockProd.ProductExtensions.SizeId)
                        .Select(x => x.Item3)
                        .FirstOrDefault();

                    stockProd.LocationId = location?.Item1;
                    stockProd.LocationCode = location?.Item2;
                    stockProd.LocationPath = location?.Item3;
                }
            }

            // Bound totals and listeners are refreshed even when no rows were loaded.
            OnStockHelperChanged();

            if (StockProducts?.Count() > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Deletes the Stocktaking rows of the current panel for every document, not only this one.
        /// </summary>
        public async Task DeleteStocktakingSave()
        {
            var panelName = Config.PanelName;

            await SaveStateSqlHelper.Database.ExecuteScalarAsync<int>(
                "DELETE FROM [SaveState] WHERE [PanelName] = ? AND [Type] = ?",
                panelName, (int)Scanner.Sql.Models.SaveStateTypes.Stocktaking);
        }

        /// <summary>
        /// Deletes every row for this panel, type and document, including rows already marked
        /// Added, then empties the in-memory list and notifies listeners.
        /// </summary>
        public async Task DeleteStockSave()
        {
            if (!IsSaveTyp(_type))
            {
                return;
            }

            var stockProducts = await GetSaveAll();
            await Task.Run(() =>
            {
                stockProducts
                    .ForEach(async (x) =>
                {
                    await SaveStateSqlHelper.DeleteItemAsync(x.Id);
                });
            });

            StockProducts.Clear();
            OnStockHelperChanged();
        }

        public async Task<List<SaveStateExtend>> GetSave()
        {
            var panelName = Config.PanelName;

            // Rows already marked Added are excluded, so UpdateToSend hides rows from later loads.
            return SaveStateExtend
                .Convert(
                    await SaveStateSqlHelper.GetItemsAsync(x =>
                        x.PanelName == panelName && x.Type == _type && x.DocumentCode == DocumentNr && !x.Added))
                .ToList();
        }

        /// <summary>
        /// Same filter as GetSave, but rows marked Added are included.
        /// </summary>
        public async Task<List<SaveStateExtend>> GetSaveAll()
        {
            var panelName = Config.PanelName;

            return SaveStateExtend
                .Convert(
                    await SaveStateSqlHelper.GetItemsAsync(x =>
                        x.PanelName == panelName && x.Type == _type && x.DocumentCode == DocumentNr))
                .ToList();
        }

        /// <summary>
        /// Marks each given row as Added and saves it. GetSave no longer returns these rows, while
        /// GetSaveAll and DeleteStockSave still do.
        /// </summary>
        public async Task UpdateToSend(List<SaveStateExtend> products)
        {
            var panelName = Config.PanelName;

            foreach (var item in products)
            {
                item.Added = true;
                await SaveStateSqlHelper.SaveItemAsync(item);
            }
        }

        /// <summary>
        /// Moves every saved row of this document, Added or not, to documentNr. DocumentNr has no
        /// setter, so this instance still reads and writes under the number it was built with.
        /// </summary>
        public async Task UpdateTempNumber(string documentNr)
        {
            var saveState = await GetSaveAll();

            foreach (var item in saveState)
            {
                item.DocumentCode = documentNr;
                await SaveStateSqlHelper.SaveItemAsync(item);
            }
        }

        /// <summary>
        /// Saves one SaveState row holding a quantity delta, which may be negative or zero, then
        /// updates the in-memory rows of the same product and size and the last-scan state. Nothing
        /// is saved when the code is blank or the product is null.
        /// </summary>
        public async Task StockProductAdd(string code, Scanner.Sql.Models.ProductFull product, decimal quantity, decimal? price = null, GetLocations location = null)
        {
            if (string.IsNullOrWhiteSpace(code) || product == null)
            {
                return;
            }

            // LocationPath is null when no location is given, empty for a location that
            // LocationHelper reports as undefined, and the location's path otherwise. The same
            // price, or null, is stored as both net and gross.
            var stockProductSaveState = new Scanner.Sql.Models.SaveState()
            {
                Code = code.ToLower(),
                DocumentCode = DocumentNr,
                PanelName = Config.PanelName,
                Quantity = quantity,
                LocationId = location?.locationId,
                LocationCode = location?.locationCode,
                LocationPath = location == null ? null : LocationHelper.IsUndefinedLocation(location.locationId) ? string.Empty : location.locationPath,
                Extension = JsonConvert.SerializeObject(new Scanner.Sql.Models.ProductExtensions
                {
                    ProductId = product.ProductID,
                    SizeId = product.SizeID,
                    Name = product.NameLanguage,
                    Description = product.DescriptionLanguage,
                    SizeName = product.SizeName,
                    CodeExtern = product.CodeExtern,
                    CodeFenrorex = product.CodeFenrorex,
                    CodeProducer = product.CodeProducer,
                    LocationOnStock = product.LocationWithCodeOnStock,
                    IconPath = product.IconPath,
                    PriceGross = price,
                    PriceNet = price
                }, Formatting.None, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }),
                Type = _type
            };

            // The row is saved before the in-memory updates below, so it holds the location given
            // by the caller, if any.
            await SaveStateSqlHelper.SaveItemAsync(stockProductSaveState);

            // For Pz and Pw, a new price is copied to every in-memory row of the same product and
            // size, with Extension rewritten. This gives them the same result that CheckStockSave
            // would give on the next load.
            if (price != null)
            {
                if (_type == Scanner.Sql.Models.SaveStateTypes.Pz || _type == Scanner.Sql.Models.SaveStateTypes.Pw)
                {
                    foreach (var stockProduct in StockProducts.Where(x => x.ProductExtensions.ProductId == product.ProductID && x.ProductExtensions.SizeId == product.SizeID))
                    {
                        stockProduct.ProductExtensions.PriceNet = price;
                        stockProduct.ProductExtensions.PriceGross = price;
                        stockProduct.Extension = JsonConvert.SerializeObject(stockProduct.ProductExtensions, Formatting.None, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                    }
                }
            }

            // A given location replaces the location of every in-memory row of the product, so the
            // latest choice wins, as in CheckStockSave.
            if (location != null && IsLocationAssignEnable)
            {
                foreach (var stockProduct in StockProducts.Where(x => x.ProductExtensions.ProductId == product.ProductID && x.ProductExtensions.SizeId == product.SizeID))
                {
                    stockProduct.LocationId = location.locationId;
                    stockProduct.LocationCode = location.locationCode;
                    stockProduct.LocationPath = LocationHelper.IsUndefinedLocation(location.locationId) ? string.Empty : location.locationPath;
                }
            }

            // With no location given, the new entry takes the location of the product's current
            // merged row. That row is read before the new entry joins StockProducts and only when
            // its total is non-zero. The values are copied onto the object after it was saved, so
            // they reach the in-memory entry added below.
            if (location == null && IsLocationAssignEnable)
            {
                var existingProduct = AllStockProducts
                    .Where(x => x.ProductExtensions.ProductId == product.ProductID && x.ProductExtensions.SizeId == product.SizeID)
                    .GroupBy(x => new { x.ProductExtensions.ProductId, x.ProductExtensions.SizeId })
                    .Select(g => new SaveStateExtend(new Scanner.Sql.Models.SaveState()
                    {
                        Code = g.First().Code,
                        LocationId = g.First().LocationId,
                        LocationCode = g.First().LocationCode,
                        LocationPath = g.First().LocationPath
                    }))
                    .FirstOrDefault();

                stockProductSaveState.LocationId = existingProduct?.LocationId;
                stockProductSaveState.LocationCode = existingProduct?.LocationCode;
                stockProductSaveState.LocationPath = existingProduct?.LocationPath;
            }

            // The saved object is wrapped for LastScannedProduct and appended to StockProducts, so
            // the grouped views include it without reloading from the database.
            LastScannedProduct = new SaveStateExtend(stockProductSaveState);
            StockProducts.Add(LastScannedProduct);
            LastProduct = stockProductSaveState.Code;
            // LastProductAllQuantityCount filters on this code: saved rows by their Fenrorex code,
            // and document rows by Code.
            lastProductByFenrorexCode = product.CodeFenrorex;
            // The delta just saved, not the product's running total, which
            // LastProductAllQuantityCount gives.
            LastProductQuantityCount = stockProductSaveState.Quantity;
            OnStockHelperChanged();
        }

        /// <summary>
        /// Applies the count, price and location entries to the current selection. Text that does
        /// not parse counts as zero, so an empty count sets the total to zero, and an empty price
        /// stores no price. Parsing uses the current culture.
        /// </summary>
        async Task ChangeProc()
        {
            if (Page == null)
                return;

            if (!decimal.TryParse(ProductCount, out decimal quantity))
                quantity = 0;
            if (!decimal.TryParse(productPrice, out decimal price))
                price = 0;

            var location = LocationOnStockToAssigne?.Trim();
            GetLocations stockLocation = null;
            // A location is applied only for types that allow it and only when the entry is not
            // blank.
            if (IsLocationAssignEnable && !string.IsNullOrWhiteSpace(location))
            {
                if (LocationSetOption == Config.MapLocationSetOptionName(Scanner.Common.LocationSetOption.SetByName))
                {
                    // When the option is set by name, the typed text becomes the path of a new
                    // location with locationId int.MinValue, without a lookup in LocationList.
                    stockLocation = new GetLocations()
                    {
                        locationId = int.MinValue,
                        locationPath = location
                    };
                }
                else
                {
                    // Otherwise the text must equal a LocationPathCode exactly or a location code
                    // in any case. A miss shows an error, clears the entry and saves nothing.
                    stockLocation = LocationList.Where(loc => loc.LocationPathCode == location || loc.locationCode?.ToUpper() == location.ToUpper()).Select(loc => loc).FirstOrDefault();
                    if (stockLocation == null)
                    {
                        await MessageBox.Show(LabelErrorFindLocation, LabelErrorFindLocationInfo(LocationOnStockToAssigne), MessageBoxTypes.Error, null);
                        LocationOnStockToAssigne = string.Empty;
                        return;
                    }
                }
            }

            await ChangeSelectedProduct(quantity, price, stockLocation);
        }

        /// <summary>
        /// Sets the product's total to zero by saving the opposite of its current quantity. For
        /// example, a merged total of 6 saves -6, and the product then drops out of
        /// AllStockProducts.
        /// </summary>
        public async Task RemoveProductProc(object code)
        {
            if (!ChangeQuantityCanExecute(code))
                return;

            if (code == null)
                return;

            AfterProductsSelectedItem = null;
            BeforeProductsSelectedItem = null;
            SingleProductsSelectedItem = null;
            // Codes are compared in lower case, as saved by StockProductAdd. Saved aggregates are
            // searched before document entries.
            QuantityChangeSelectedItem = AfterProducts.Where(x => x.Code == code.ToString().ToLower()).FirstOrDefault();

            if (QuantityChangeSelectedItem == null)
                QuantityChangeSelectedItem = BeforeProducts.Where(x => x.Code == code.ToString().ToLower())
                    .FirstOrDefault();

            if (QuantityChangeSelectedItem == null)
                return;

            LastProductQuantityCountBefore = QuantityChangeSelectedItem.Quantity;

            if (_type != Scanner.Sql.Models.SaveStateTypes.No)
            {
                // Rebuilds the selection as the saved plus document quantity by Fenrorex code. The
                // snapshot taken just above is overwritten with the combined value.
                await FindProductQuantityAll(QuantityChangeSelectedItem?.ProductExtensions.CodeFenrorex, true);
            }

            await ChangeSelectedProduct(decimal.Zero);
        }

        bool isInChangeProc = false;

        /// <summary>
        /// Saves the difference between desiredQuantity and the selection's current quantity
        /// through StockProductAdd, together with any price and location, then clears the selection
        /// and closes the popup or resets the page. A price of 0 means no price.
        /// </summary>
        async Task ChangeSelectedProduct(decimal desiredQuantity, decimal price = 0, GetLocations location = null)
        {
            if (QuantityChangeSelectedItem == null)
            {
                return;
            }

            // Guards against a second call, for example from F2 while a change is still being
            // saved; that call returns without saving anything.
            if (isInChangeProc == true)
            {
                return;
            }
            isInChangeProc = true;

            // For example, a selection of 6 with 4 entered saves -2. Entering 6 again saves a row
            // of 0, which still carries a new price or location to the product's rows.
            var quantity = desiredQuantity - QuantityChangeSelectedItem.Quantity;

            QuantityHasChanged = quantity != 0;
            // Counts as a price change only when a non-zero price differs from the gross price
            // recorded for the selection. For example, 4.50 before and 4.50 entered gives false.
            PriceHasChanged = price != 0 && LastProductPriceBefore - price != 0;
            // An undefined location is compared as an empty path, matching the empty LocationPath
            // that StockProductAdd stores for it.
            LocationOnStockChanged = location != null && LastProductLocationOnStockBefore != (LocationHelper.IsUndefinedLocation(location.locationId) ? string.Empty : location.LocationPathCode);

            var productsSqlHelper = DependencyService.Get<Scanner.Sql.IProductsSqlHelper>();
            // The product record is looked up by Fenrorex code only, so the saved row gets the
            // record's current extensions whatever code the selection was reached by.
            var product = await productsSqlHelper
                .GetProductFirst(QuantityChangeSelectedItem.ProductExtensions.CodeFenrorex, true);

            if (price == 0)
            {
                await StockProductAdd(QuantityChangeSelectedItem.Code, product, quantity, null, location);
            }
            else
            {
                await StockProductAdd(QuantityChangeSelectedItem.Code, product, quantity, price, location);
            }

            LastProductPriceAfter = price;
            // Empty when no location was given or the location is undefined; otherwise the path
            // and code shown for the location.
            LastProductLocationOnStockAfter = location == null || LocationHelper.IsUndefinedLocation(location.locationId) ? string.Empty : location.LocationPathCode;

            // The row just saved became LastScannedProduct, which is cleared again when the
            // product was set to zero or below.
            if (desiredQuantity <= 0)
            {
                LastScannedProduct = null;
            }

            // Both lists are rebuilt on read, so raising these notifications makes bound views
            // query them again.
            OnPropertyChanged(nameof(AfterProducts));
            OnPropertyChanged(nameof(AllStockProducts));
            OnStockHelperChanged();

            // clean
            QuantityChangeSelectedItem = null;

            // Released before CancelProc, which navigates, so the next change can start once the
            // popup closes.
            isInChangeProc = false;

            await CancelProc();
        }

        /// <summary>
        /// Inside the popup this pops it and drops the selection. On the page it leaves find mode,
        /// clears the entries and puts focus back on the product code.
        /// </summary>
        private async Task CancelProc()
        {
            if (Page == null)
                return;

            // Only pages whose direct base type is PopupPage count as the popup.
            if (Page.GetType().BaseType == typeof(PopupPage))
            {
                Page = null;
                QuantityChangeSelectedItem = null;
                LocationOnStockToAssigne = string.Empty;
                await PopupNavigation.Instance.PopAsync(Fenrorex.Mobile.Common.Settings.WithAnimatePage);
            }
            else
            {
                BeforeProductsSelectedItem = null;
                AfterProductsSelectedItem = null;
                SingleProductsSelectedItem = null;
                LocationOnStockToAssigne = string.Empty;
                ProductId = string.Empty;
                FindProduct = false;
                await EntryFocus(nameof(ProductId));
            }
        }

        /// <summary>
        /// Refuses while busy and for codes that belong to a temporary product on the document. A
        /// null code passes this check, and the callers return on it right after.
        /// </summary>
        public bool ChangeQuantityCanExecute(object code) => !IsBusy && !ProductList.Where(product => product.Code == code?.ToString().ToLower() && product.ProductExtensions.TypeOnDocument == GetProductsFromDocumentTypeOnDocument.temporaryProduct).Any();

        /// <summary>
        /// Selects the product by code and opens the correction popup. The popup shares this
        /// instance, so ChangeProc works on the selection made here.
        /// </summary>
        public async Task ChangeQuantityProc(object code)
        {
            if (!ChangeQuantityCanExecute(code))
                return;

            if (code == null)
                return;

            AfterProductsSelectedItem = null;
            BeforeProductsSelectedItem = null;
            SingleProductsSelectedItem = null;
            QuantityChangeSelectedItem = AfterProducts.Where(x => x.Code == code.ToString().ToLower()).FirstOrDefault();

            if (QuantityChangeSelectedItem == null)
                QuantityChangeSelectedItem = BeforeProducts.Where(x => x.Code == code.ToString().ToLower())
                    .FirstOrDefault();

            if (QuantityChangeSelectedItem == null)
                return;

            // Recorded before the popup opens. AppearingProc may rebuild the selection afterwards
            // for every type but No.
            LastProductQuantityCountBefore = QuantityChangeSelectedItem.Quantity;

            await PopupNavigation.Instance.PushAsync(new Views.Stocks.ChangeQuantityQuestion() { BindingContext = this }, Fenrorex.Mobile.Common.Settings.WithAnimatePage);
        }

        /// <summary>
        /// The mode names the list whose selected item is shown (Before, After or Single).
        /// </summary>
        public async Task ProductDetail(string mode)
        {
            // Any mode other than "Before" or "After" reads the single-products selection.
            var item = mode == "Before" ? BeforeProductsSelectedItem : mode == "After" ? AfterProductsSelectedItem : SingleProductsSelectedItem;
            await ShowProductDetail(item?.Code);
        }

        /// <summary>
        /// Runs each time a bound page appears. In the popup it loads the merged selection into the
        /// entries; on the page it resets selections, location, code and find mode and focuses the
        /// code entry.
        /// </summary>
        async Task AppearingProc(Xamarin.Forms.ContentPage page)
        {
            Page = page;
            if (Page == null)
                return;

            // Clearing LastProduct also clears the Fenrorex code, so LastProductAllQuantityCount
            // reads 0 until the next save.
            LastProduct = string.Empty;

            if (Page.GetType().BaseType == typeof(PopupPage))
            {
                await EntryFocus(nameof(ProductCount));
                // The selection is rebuilt by Fenrorex code so the entries show the saved plus
                // document total rather than the saved aggregate alone.
                if (_type != Scanner.Sql.Models.SaveStateTypes.No)
                {
                    await FindProductQuantityAll(QuantityChangeSelectedItem?.ProductExtensions.CodeFenrorex, true);
                }
                ProductCount = QuantityChangeSelectedItem?.Quantity.ToString("F6").TrimEnd('0').TrimEnd('.').TrimEnd(',');
                ProductPrice = WorkDocument?.priceType == StockDocumentPriceType.netto ? QuantityChangeSelectedItem?.ProductExtensions.PriceNet?.ToString("F2") : QuantityChangeSelectedItem?.ProductExtensions.PriceGross?.ToString("F2");
                return;
            }

            BeforeProductsSelectedItem = null;
            AfterProductsSelectedItem = null;
            SingleProductsSelectedItem = null;
            LocationOnStockToAssigne = string.Empty;
            ProductId = string.Empty;
            FindProduct = false;
            await EntryFocus(nameof(ProductId));
        }

        /// <summary>
        /// Opens the camera scanner modally for a location code. The result comes back through
        /// ScanningLocationFinish.
        /// </summary>
        async Task ScanningLocationProc()
        {
            if (!ScanningCanExecute())
                return;

            var viewModel = new ViewModels.ScannerViewModel() { ScanningFinish = ScanningLocationFinish };
            var page = new Scanner.Views.ScannerPage() { BindingContext = viewModel };

            await detailPage.Navigation.PushModalAsync(page, Fenrorex.Mobile.Common.Settings.WithAnimatePage);
        }

        async Task ScanningLocationFinish(string result)
        {
            await RunOnUIThread(() =>
            {
                detailPage.Navigation.PopModalAsync(Fenrorex.Mobile.Common.Settings.WithAnimatePage);
            });

            if (string.IsNullOrEmpty(result))
                return;

            await RunOnUIThread(async () =>
            {
                // The scanned text is checked at once by SearchLocationProc.
                LocationOnStockToAssigne = result;
                await SearchLocationProc();
            });
        }

        private async Task SearchLocationProc()
        {
            if (!CanExecute() && !string.IsNullOrEmpty(LocationOnStockToAssigne))
            {
                return;
            }

            GetLocations foundLocation = null;

            // Lookup happens only when the option is set by code, and the trimmed text is compared
            // in any case. A match replaces the text with the location's LocationPathCode and a
            // miss clears it. Other options leave the entry unchecked until ChangeProc.
            if (LocationSetOption == Config.MapLocationSetOptionName(Scanner.Common.LocationSetOption.SetByCode))
            {
                foundLocation = LocationList.Where(loc => loc.locationCode?.ToUpper() == LocationOnStockToAssigne?.Trim().ToUpper()).Select(loc => loc).FirstOrDefault();

                if (foundLocation == null)
                {
                    await MessageBox.Show(LabelErrorFindLocation, LabelErrorFindLocationInfo(LocationOnStockToAssigne), MessageBoxTypes.Error, null);
                    LocationOnStockToAssigne = string.Empty;
                }
                else
                {
                    LocationOnStockToAssigne = foundLocation.LocationPathCode;
                    await Task.Run(() =>
                    {
                        Unfocus(nameof(LocationOnStockToAssigne));
                    });
                }
            }
        }

        /// <summary>
        /// Called by the location loader on an API error: it clears the busy flag and navigates
        /// back.
        /// </summary>
        async Task ApiErrorCallback(CallBackTypes type)
        {
            IsBusy = false;
            await BackProc();
        }

        #endregion

        #region functions
        /// <summary>
        /// Types that keep saved rows. For any other, CheckStockSave returns false and
        /// DeleteStockSave does nothing.
        /// </summary>
        static bool IsSaveTyp(Scanner.Sql.Models.SaveStateTypes typ)
        {
            return
                typ == Scanner.Sql.Models.SaveStateTypes.Stocktaking ||
                typ == Scanner.Sql.Models.SaveStateTypes.Pz ||
                typ == Scanner.Sql.Models.SaveStateTypes.Mm ||
                typ == Scanner.Sql.Models.SaveStateTypes.Pw ||
                typ == Scanner.Sql.Models.SaveStateTypes.Px ||
                typ == Scanner.Sql.Models.SaveStateTypes.Rw ||
                typ == Scanner.Sql.Models.SaveStateTypes.Rx;
        }

        /// <summary>
        /// Maps the six panel document types to their save-state types.
        /// </summary>
        public static Scanner.Sql.Models.SaveStateTypes ConvertType(StockDocumentTypes stockDocumentTypes)
        {
            switch (stockDocumentTypes)
            {
                case StockDocumentTypes.pw:
                    return Scanner.Sql.Models.SaveStateTypes.Pw;
                case StockDocumentTypes.px:
                    return Scanner.Sql.Models.SaveStateTypes.Px;
                case StockDocumentTypes.rw:
                    return Scanner.Sql.Models.SaveStateTypes.Rw;
                case StockDocumentTypes.rx:
                    return Scanner.Sql.Models.SaveStateTypes.Rx;
                case StockDocumentTypes.mm:
                    return Scanner.Sql.Models.SaveStateTypes.Mm;
                case StockDocumentTypes.pz:
                    return Scanner.Sql.Models.SaveStateTypes.Pz;
            }
            // Any other document type gives SaveStateTypes.No, which turns off saved rows.
            return Scanner.Sql.Models.SaveStateTypes.No;
        }

        #endregion

        #region events

        protected override async Task OnKeyPress(Fenrorex.Mobile.Common.Events.KeyFenrorexEventArgs e)
        {
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Fenrorex.Mobile.Common.Events.Keys.F1)
                {
                    // F1 cancels the found product while in find mode, and otherwise leaves the
                    // page.
                    if (FindProduct)
                    {
                        await CancelProc();
                    }
                    else
                    {
                        await BackProc();
                    }
                }
                else if (e.Key == Fenrorex.Mobile.Common.Events.Keys.F2)
                {
                    await ChangeProc();
                }
            }
            // The base handler runs for every key, whether or not function keys are disabled.
            await base.OnKeyPress(e);
        }

        #endregion

    }

}
