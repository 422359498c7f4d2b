/*
 * Tracks one document's product lines while the user verifies, packs or assigns serial numbers,
 * with the mode fixed by the SaveStateTypes value given to the constructor. Init must be awaited
 * first. It resolves each line against the local product database, fetching missing ones from the
 * panel in one batch, merges lines by product and size into VerifyProducts, and normalizes codes
 * and serials. Scan handlers (Verify, AssignSerialNumber, Packed) and the list commands (the
 * AllOneProduct methods) update per-product counters, set Product as the current item, and return
 * an OrderOperations value that tells the page what to ask for next. In verify modes the progress
 * of each product is also written to a local SaveState table, which CheckVerifySave,
 * RestoreVerifyOrder and DeleteVerifySave read back or clear. Mode-dependent properties supply
 * labels and filtered, sorted views of the list for binding, and OnOrderHelperChanged notifies
 * bindings and subscribers after list commands.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Common.Extensions;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.OrdersImages;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Controls;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.ViewModels.Products;
using Fenrorex.Mobile.Scanner.ViewModels.Stocks;
using Fenrorex.Mobile.Scanner.Views.Orders;
using Fenrorex.Mobile.Scanner.Views.Products;
using Fenrorex.Mobile.Scanner.Views.Stocks;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using common = Fenrorex.Mobile.Common;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    /// <summary>
    /// One instance serves a single document and mode. DocumentNr is readonly, and in this class
    /// _type is assigned only in the constructor, so switching documents or modes means creating a
    /// new helper and running Init again.
    /// </summary>
    public class OrdersHelper : BaseScannerViewModel
    {
        /// <summary>
        /// A public field rather than an event, so assigning it replaces any earlier listener.
        /// While it is null, the IsBusy setter simply skips the call.
        /// </summary>
        public Action<bool> IsBusyParentDelegate = null;

        /// <summary>
        /// The local table of per-product verification progress. Rows are matched by panel name,
        /// save type, document number and first product code, and this class reads or writes them
        /// only when IsSaveTyp accepts the current mode.
        /// </summary>
        private readonly SqlHelper<SaveState> VerifyOrderSqlHelper = new SqlHelper<SaveState>();

        /// <summary>
        /// Drives every mode switch in the class. With the default No, most switches fall to their
        /// verify branches, but IsSaveTyp rejects No, so no progress is written locally.
        /// </summary>
        protected SaveStateTypes _type = SaveStateTypes.No;

        /// <summary>
        /// The message passed to ArgumentFenrorexException when the constructor gets a null product
        /// list or document number.
        /// </summary>
        protected const string _ArgumentExceptionMsg = "Required parameter.";

        /// <summary>
        /// The event log that WaitForInit and SetProductLocation write errors and warnings to
        /// before showing them. It comes from the constructor, while the image upload method
        /// resolves its own copy through DependencyService.
        /// </summary>
        protected IEventLogSqlHelper eventHelper;

        /// <summary>
        /// Read only by PackedAllOneProductProc. When it is false, finishing the packing pops the
        /// top page and sets the flag back to true.
        /// </summary>
        public bool IsMainPage { get; set; } = true;

        /// <summary>
        /// Every label property calls Loc.ByKeyDefault with a key and a fallback text on each read.
        /// Nothing is cached here, so each binding refresh looks the text up again.
        /// </summary>
        public string LabeltTemporaryProduct => Loc.ByKeyDefault("KorygowanieStanuJestObecnieDostepneTylkoDlaTowarowIstniejacychWBazieSklepu", "Korygowanie stanu jest obecnie dostępne tylko dla towarów istniejących w bazie sklepu");

        public string LabelBeforeVerify => Loc.ByKeyDefault("doWeryfikacji", "Do weryfikacji");

        public string LabelAfterVerify => Loc.ByKeyDefault("Zweryfikowane", "Zweryfikowane");

        public string LabelBeforeAssignSerialNumber => Loc.ByKeyDefault("DoPrzypisania", "Do przypisania");

        public string LabelAfterAssignSerialNumber => Loc.ByKeyDefault("Przypisane", "Przypisane");

        public string LabelToPackage => Loc.ByKeyDefault("DoSpakowania", "Do spakowania");

        public string LabelPackage => Loc.ByKeyDefault("Spakowane", "Spakowane");

        /// <summary>
        /// Uses the same key as LabelBeforeAssignSerialNumber. ProductCountBefore reads this one,
        /// while LabelBefore reads the other.
        /// </summary>
        public string LabelProductToSerialNumber => Loc.ByKeyDefault("DoPrzypisania", "Do przypisania");

        public string LabelProductSerialNumber => Loc.ByKeyDefault("Przypisane", "Przypisane");

        public string LabelProductsVeryfied => Loc.ByKeyDefault("Zweryfikowane", "Zweryfikowane");

        public string LabelProductName => Loc.ByKeyDefault("Nazwa", "Nazwa");

        public string LabelProductDescription => Loc.ByKeyDefault("Opis", "Opis");

        public string LabelProductCodes => Loc.ByKeyDefault("Kody", "Kody");

        public string LabelCodeFenrorex => Loc.ByKeyDefault("KodFENROREX", "Kod FENROREX");

        public string LabelCodeProducer => Loc.ByKeyDefault("KodProducenta", "Kod producenta");

        public string LabelCodeExternal => Loc.ByKeyDefault("KodZewnetrznegoSystemu", "Kod zewnętrznego systemu");

        public string LabelProductQuantity => Loc.ByKeyDefault("Stan", "Stan");

        public string LabelProductToPack => Loc.ByKeyDefault("DoSpakowania", "Do spakowania");

        public string LabelProductToVerify => Loc.ByKeyDefault("doWeryfikacji", "Do weryfikacji");

        public string LabelProductPack => Loc.ByKeyDefault("Spakowane", "Spakowane");

        public string LabelProductSizeName => Loc.ByKeyDefault("NazwaRozmiaru", "Nazwa rozmiaru");

        public string LabelProductLocationOnStock => Loc.ByKeyDefault("LokalizacjaWMagazynie", "Lokalizacja w magazynie");

        /// <summary>
        /// The trailing period is added in code, not taken from the looked-up text. The same
        /// applies to the error text below and to the question mark on the location question.
        /// </summary>
        public string LabelGetProductInfoErrorTitle => Loc.ByKeyDefault("PrzyProbiePobraniaInformacjiOTowrzeWystapilBlad", "Przy próbie pobrania informacji o towarze wystąpił błąd") + ".";

        public string LabelGetProductInfoError => Loc.ByKeyDefault("NieUdaloSiePobracInformacjiOTowarze", "Nie udało się pobrać informacji o towarze") + ".";

        public string LabelAssignLocationAndPacked => Loc.ByKeyDefault("PrzypiszNowaLokalizacjeISpakuj", "Przypisz nową lokalizację i spakuj");

        public string LabelMarkProductAsPacked => Loc.ByKeyDefault("OznaczTowarJakoSpakowany", "Oznacz towar jako spakowany");

        public string LabelIgnoreAssignLocationAndMarkProductAsPacked => Loc.ByKeyDefault("PominPrzypisanieNowejLokalizacjiISpakuj", "Pomiń przypisanie nowej lokalizacji i spakuj");

        public string LabelMarkProductAsUnpacked => Loc.ByKeyDefault("OznaczTowarJakoNiespakowany", "Oznacz towar jako niespakowany");

        public string LabelAssignLocationAndVerify => Loc.ByKeyDefault("PrzypiszNowaLokalizacjeIZweryfikuj", "Przypisz nową lokalizację i zweryfikuj");

        public string LabelMarkProductAsVerified => Loc.ByKeyDefault("OznaczTowarJakoZweryfikowany", "Oznacz towar jako zweryfikowany");

        public string LabelIgnoreAssignLocationAndMarkProductAsVerified => Loc.ByKeyDefault("PominPrzypisanieNowejLokalizacjiIZweryfikuj", "Pomiń przypisanie nowej lokalizacji i zweryfikuj");

        public string LabelMarkProductAsUnverified => Loc.ByKeyDefault("OznaczTowarJakoNieZweryfikowany", "Oznacz towar jako niezweryfikowany");

        public string LabelNoGoodsToPack => Loc.ByKeyDefault("BrakTowarowDoSpakowania", "Brak towarów do spakowania");

        public string LabelNoGoodsToVerify => Loc.ByKeyDefault("BrakTowarowDoWeryfikacji", "Brak towarów do weryfikacji");

        public string LabelProductOutOfStock => Loc.ByKeyDefault("BrakWystarczajacejIlosciTowaruWeWskazanejLokalizacji", "Brak wystarczającej ilości towaru we wskazanej lokalizacji");

        public string LabelCancelVerification => Loc.ByKeyDefault("PrzerwijWeryfikacje", "Przerwij weryfikację");

        public string LabelChangeProductMainLocation => Loc.ByKeyDefault("ZmianaUstawieniaGlownejLokalizacjiWMagazynie", "Zmiana ustawienia głównej lokalizacji w magazynie");

        public string LabelChangeProductMainLocationQuestion => Loc.ByKeyDefault("CzyNaPewnoChceszZmienicWskazanieGlownejLokalizacjiTegoTowaruWMagazynie", "Czy na pewno chcesz zmienić wskazanie głównej lokalizacji tego towaru w magazynie") + "?";

        public override bool IsBusy
        {
            get
            {
                return base.IsBusy;
            }
            set
            {
                base.IsBusy = value;
                // The parent view is told on every busy change, so it can mirror the indicator.
                IsBusyParentDelegate?.Invoke(value);
            }
        }

        /// <summary>
        /// This is true for every type except PwVerify and PzVerify, despite what the name
        /// suggests.
        /// </summary>
        public bool IsVerify => _type != SaveStateTypes.PwVerify && _type != SaveStateTypes.PzVerify;

        /// <summary>
        /// This value is the same for every instance and does not depend on _type, so page code
        /// that needs the scanning mode must read PageType or the mode properties instead.
        /// </summary>
        public DocumentProductOperationTypes Type => DocumentProductOperationTypes.Order;

        /// <summary>
        /// The mode name as text, produced by the enum's ToString. For example,
        /// SaveStateTypes.Package gives "Package".
        /// </summary>
        public string PageType => _type.ToString();

        /// <summary>
        /// Set once in the constructor and never null. It is part of every SaveState match, so each
        /// document keeps its own saved progress, separate from the others on the same panel.
        /// </summary>
        public readonly string DocumentNr;

        private DocumentModel workDocument;
        /// <summary>
        /// A bindable holder for the document model. SetProperty stores the value for bindings, and
        /// no other member of this class reads it.
        /// </summary>
        public DocumentModel WorkDocument
        {
            get
            {
                return workDocument;
            }

            set
            {
                SetProperty(ref workDocument, value);
            }
        }

        /// <summary>
        /// The label for the processed count: packed, assigned or verified, depending on the mode.
        /// No, Stocktaking and the plain document modes Pz, Mm, Pw, Px, Rx and Rw are not listed,
        /// so they fall to the default stock label.
        /// </summary>
        public string ProductCountAfter
        {
            get
            {
                switch (_type)
                {
                    case SaveStateTypes.Package:
                        return LabelProductPack;
                    case SaveStateTypes.SerialNumber:
                        return LabelProductSerialNumber;
                    case SaveStateTypes.Verify:
                    case SaveStateTypes.Returns:
                    case SaveStateTypes.PzVerify:
                    case SaveStateTypes.MmVerifyIssuance:
                    case SaveStateTypes.PwVerify:
                    case SaveStateTypes.PxVerify:
                    case SaveStateTypes.RxVerify:
                    case SaveStateTypes.RwVerify:
                    case SaveStateTypes.MmVerifyAcceptance:
                        return LabelProductsVeryfied;
                    default:
                        return LabelProductQuantity;
                }
            }
        }

        /// <summary>
        /// The counterpart of ProductCountAfter, with the same grouping of verify modes.
        /// SerialNumber gets the to-assign label, and the unlisted modes again fall to the stock
        /// label.
        /// </summary>
        public string ProductCountBefore
        {
            get
            {
                switch (_type)
                {
                    case SaveStateTypes.Package:
                        return LabelProductToPack;
                    case SaveStateTypes.Verify:
                    case SaveStateTypes.Returns:
                    case SaveStateTypes.PzVerify:
                    case SaveStateTypes.MmVerifyIssuance:
                    case SaveStateTypes.PwVerify:
                    case SaveStateTypes.PxVerify:
                    case SaveStateTypes.RxVerify:
                    case SaveStateTypes.RwVerify:
                    case SaveStateTypes.MmVerifyAcceptance:
                        return LabelProductToVerify;
                    case SaveStateTypes.SerialNumber:
                        return LabelProductToSerialNumber;
                    default:
                        return LabelProductQuantity;
                }
            }
        }

        /// <summary>
        /// Only SerialNumber and Package have their own text. Every other case ends in the shared
        /// default branch, so the long case list only documents which modes share the verification
        /// label.
        /// </summary>
        public string LabelBefore
        {
            get
            {
                switch (_type)
                {
                    case SaveStateTypes.SerialNumber:
                        return LabelBeforeAssignSerialNumber;
                    case SaveStateTypes.Package:
                        return LabelToPackage;
                    case SaveStateTypes.No:
                    case SaveStateTypes.Verify:
                    case SaveStateTypes.Returns:
                    case SaveStateTypes.Stocktaking:
                    case SaveStateTypes.PzVerify:
                    case SaveStateTypes.Mm:
                    case SaveStateTypes.MmVerifyIssuance:
                    case SaveStateTypes.Pw:
                    case SaveStateTypes.Px:
                    case SaveStateTypes.Rx:
                    case SaveStateTypes.Rw:
                    case SaveStateTypes.PwVerify:
                    case SaveStateTypes.PxVerify:
                    case SaveStateTypes.RxVerify:
                    case SaveStateTypes.RwVerify:
                    case SaveStateTypes.MmVerifyAcceptance:
                    default:
                        return LabelBeforeVerify;
                }
            }
        }

        /// <summary>
        /// Mirrors LabelBefore for the processed column. Again only SerialNumber and Package differ
        /// from the verification wording.
        /// </summary>
        public string LabelAfter
        {
            get
            {
                switch (_type)
                {
                    case SaveStateTypes.SerialNumber:
                        return LabelAfterAssignSerialNumber;
                    case SaveStateTypes.Package:
                        return LabelPackage;
                    case SaveStateTypes.No:
                    case SaveStateTypes.Verify:
                    case SaveStateTypes.Returns:
                    case SaveStateTypes.Stocktaking:
                    case SaveStateTypes.PzVerify:
                    case SaveStateTypes.Mm:
                    case SaveStateTypes.MmVerifyIssuance:
                    case SaveStateTypes.Pw:
                    case SaveStateTypes.Px:
                    case SaveStateTypes.Rx:
                    case SaveStateTypes.Rw:
                    case SaveStateTypes.PwVerify:
                    case SaveStateTypes.PxVerify:
                    case SaveStateTypes.RxVerify:
                    case SaveStateTypes.RwVerify:
                    case SaveStateTypes.MmVerifyAcceptance:
                    default:
                        return LabelAfterVerify;
                }
            }
        }

        /// <summary>
        /// Package yields the assign-and-pack text. Every other mode, Verify included, yields the
        /// assign-and-verify text.
        /// </summary>
        public string LabelAssignLocationBeforeProductButton
        {
            get
            {
                switch (_type)
                {
                    case SaveStateTypes.Package:
                        return LabelAssignLocationAndPacked;
                    case SaveStateTypes.Verify:
                    default:
                        return LabelAssignLocationAndVerify;
                }
            }
        }

        /// <summary>
        /// The pending list for the page. Package uses the to-pack view. Every other mode uses the
        /// to-verify view, including SerialNumber, which is not listed and reaches the default, and
        /// there VerifyQuantity counts assigned serials.
        /// </summary>
        public IEnumerable<GetOrderProductExtend> BeforeProducts
        {
            get
            {
                switch (_type)
                {
                    case SaveStateTypes.Package:
                        return DoPackedProducts;
                    case SaveStateTypes.No:
                    case SaveStateTypes.Verify:
                    case SaveStateTypes.Returns:
                    case SaveStateTypes.Stocktaking:
                    case SaveStateTypes.Pz:
                    case SaveStateTypes.PzVerify:
                    case SaveStateTypes.Mm:
                    case SaveStateTypes.MmVerifyIssuance:
                    case SaveStateTypes.Pw:
                    case SaveStateTypes.Px:
                    case SaveStateTypes.Rx:
                    case SaveStateTypes.Rw:
                    case SaveStateTypes.PwVerify:
                    case SaveStateTypes.PxVerify:
                    case SaveStateTypes.RxVerify:
                    case SaveStateTypes.RwVerify:
                    case SaveStateTypes.MmVerifyAcceptance:
                    default:
                        return BeforeVerifyProducts;
                }
            }
        }

        /// <summary>
        /// The processed list, chosen the same way as BeforeProducts: the packed view for Package
        /// and the verified view for all other modes.
        /// </summary>
        public IEnumerable<GetOrderProductExtend> AfterProducts
        {
            get
            {
                switch (_type)
                {
                    case SaveStateTypes.Package:
                        return PackedProducts;
                    case SaveStateTypes.No:
                    case SaveStateTypes.Verify:
                    case SaveStateTypes.Returns:
                    case SaveStateTypes.Stocktaking:
                    case SaveStateTypes.Pz:
                    case SaveStateTypes.PzVerify:
                    case SaveStateTypes.Mm:
                    case SaveStateTypes.MmVerifyIssuance:
                    case SaveStateTypes.Pw:
                    case SaveStateTypes.Px:
                    case SaveStateTypes.Rx:
                    case SaveStateTypes.Rw:
                    case SaveStateTypes.PwVerify:
                    case SaveStateTypes.PxVerify:
                    case SaveStateTypes.RxVerify:
                    case SaveStateTypes.RwVerify:
                    case SaveStateTypes.MmVerifyAcceptance:
                    default:
                        return AfterVerifyProducts;
                }
            }
        }

        /// <summary>
        /// Each read builds a new deferred LINQ query over VerifyProducts. Results reflect the
        /// counters at the moment they are enumerated, and enumerating the same result twice runs
        /// the filter and sort twice.
        /// </summary>
        public IEnumerable<GetOrderProductExtend> BeforeVerifyProducts
        {
            get
            {
                if (VerifyProducts == null)
                    return Enumerable.Empty<GetOrderProductExtend>();

                // Products with a location sort before those without one, because false sorts
                // before true. After that they sort by location, then by code.
                return VerifyProducts.Where(x => x.BeforeVerifyQuantity > 0)
                    .OrderBy(x => string.IsNullOrWhiteSpace(x.LocationOnStock))
                    .ThenBy(x => x.LocationOnStock)
                    .ThenBy(x => x.Code);
            }
        }

        /// <summary>
        /// Uses the same ordering as the pending view, but keeps products whose VerifyQuantity is
        /// above zero.
        /// </summary>
        public IEnumerable<GetOrderProductExtend> AfterVerifyProducts
        {
            get
            {
                if (VerifyProducts == null)
                    return Enumerable.Empty<GetOrderProductExtend>();

                return VerifyProducts.Where(x => x.VerifyQuantity > 0)
                    .OrderBy(x => string.IsNullOrWhiteSpace(x.LocationOnStock))
                    .ThenBy(x => x.LocationOnStock)
                    .ThenBy(x => x.Code);
            }
        }

        /// <summary>
        /// Unlike the verify views, there is no final sort by Code. Because OrderBy is stable,
        /// products at the same location keep their order in VerifyProducts.
        /// </summary>
        public IEnumerable<GetOrderProductExtend> DoPackedProducts
        {
            get
            {
                if (VerifyProducts == null)
                    return Enumerable.Empty<GetOrderProductExtend>();

                return VerifyProducts.Where(product => product.ToPackedQuantity > 0)
                    .OrderBy(product => string.IsNullOrWhiteSpace(product.LocationOnStock))
                    .ThenBy(product => product.LocationOnStock);
            }
        }

        /// <summary>
        /// Filters on PackedQuantityReal rather than PackedQuantity, and uses the same
        /// location-only ordering as DoPackedProducts.
        /// </summary>
        public IEnumerable<GetOrderProductExtend> PackedProducts
        {
            get
            {
                if (VerifyProducts == null)
                    return Enumerable.Empty<GetOrderProductExtend>();

                return VerifyProducts.Where(product => product.PackedQuantityReal > 0)
                    .OrderBy(product => string.IsNullOrWhiteSpace(product.LocationOnStock))
                    .ThenBy(product => product.LocationOnStock);
            }
        }

        /// <summary>
        /// The first entry of the pending list for the current mode. It is null when that list is
        /// empty, and also before Init, because the views then return an empty sequence.
        /// </summary>
        public GetOrderProductExtend FirstProductOnListBefore
        {
            get
            {
                return BeforeProducts.FirstOrDefault();
            }
        }

        /// <summary>
        /// The first entry of the processed list. ProductDetailForFirst prefers this one over the
        /// pending first entry.
        /// </summary>
        public GetOrderProductExtend FirstProductOnListAfter
        {
            get
            {
                return AfterProducts.FirstOrDefault();
            }
        }

        public bool AnyPackedPartProduct
        {
            get
            {
                // Unlike its siblings, this property has no null check and throws before Init has
                // run.
                return VerifyProducts.Any(product => product.PackedQuantityReal > 0);
            }
        }

        /// <summary>
        /// Counts merged entries, not units. Two document lines for the same product and size count
        /// once after Init.
        /// </summary>
        public int AllProductCount
        {
            get
            {
                return VerifyProducts?.Count ?? 0;
            }
        }

        /// <summary>
        /// A product counts only when VerifyQuantity equals quantity exactly. In SerialNumber mode
        /// Init sets a fractional product's quantity to 1, so one serial completes it.
        /// </summary>
        public int VerifedProductCount
        {
            get
            {
                if (VerifyProducts == null)
                    return 0;

                return VerifyProducts
                    .Where(x => x.quantity == x.VerifyQuantity)
                    .Count();
            }
        }

        /// <summary>
        /// Compares PackedQuantityReal with quantity. AllProductsPacked instead adds aside to
        /// PackedQuantity, so the two can disagree for products with units set aside.
        /// </summary>
        public int PackedProductCount
        {
            get
            {
                if (VerifyProducts == null)
                    return 0;

                return VerifyProducts
                    .Where(product => product.PackedQuantityReal == product.quantity)
                    .Count();
            }
        }

        /// <summary>
        /// Sums the ordered units across merged products. For example, quantities 2, 1.5 and 3 give
        /// 6.5.
        /// </summary>
        public decimal AllProductQuantityCount
        {
            get
            {
                if (VerifyProducts == null)
                    return 0;

                return VerifyProducts.Select(x => x.quantity).Sum();
            }
        }

        public bool AllProductsPacked
        {
            get
            {
                if (VerifyProducts == null)
                    return false;

                // A product counts as packed when packed plus aside equals the quantity exactly.
                // An empty list counts as all packed.
                return !VerifyProducts.Any(product => product.quantity != product.PackedQuantity + product.aside);
            }
        }

        /// <summary>
        /// Sums VerifyQuantity. In SerialNumber mode each product starts at the number of serials
        /// its document lines already held.
        /// </summary>
        public decimal VerifedProductQuantityCount
        {
            get
            {
                if (VerifyProducts == null)
                    return 0;

                return VerifyProducts
                    .Select(x => x.VerifyQuantity)
                    .Sum();
            }
        }

        /// <summary>
        /// Sums PackedQuantityReal over all products, with the same zero result before Init as the
        /// other totals.
        /// </summary>
        public decimal PackedProductQuantityCount
        {
            get
            {
                if (VerifyProducts == null)
                    return 0;

                return VerifyProducts
                     .Select(product => product.PackedQuantityReal)
                    .Sum();
            }
        }

        /// <summary>
        /// The product resolved by the last scan or list command. Verify, AssignSerialNumber,
        /// Packed, the AllOneProduct methods and the location commands set it, and it becomes null
        /// when their lookup fails. SaveVerifyOrder, StopAskSerialNumber, RollbackSerialNumber and
        /// the location callbacks act on whatever it holds at that moment.
        /// </summary>
        public GetOrderProductExtend Product { get; private set; }

        /// <summary>
        /// Verify sets it to the amount scanned. AssignSerialNumber sets it to the units still
        /// unassigned, for example quantity 5 with 2 assigned gives 3. Outside SerialNumber mode,
        /// ProductSerialNumberCount reads it.
        /// </summary>
        public decimal Quantity { get; private set; }

        /// <summary>
        /// In SerialNumber mode the count comes from the product's ordered quantity. In other modes
        /// it comes from the quantity last passed to Verify. Fractional-unit products always need
        /// 1.
        /// </summary>
        public int ProductSerialNumberCount
        {
            get
            {
                if (_type == SaveStateTypes.SerialNumber)
                {
                    if (Product == null)
                        return 0;

                    if (Product.quantity <= 0)
                        return 0;

                    if (Product.unit_fraction)
                        return 1;

                    // Decimal.ToInt32 truncates toward zero. For example, 3.7 becomes 3.
                    return Decimal.ToInt32(Product.quantity);
                }
                else
                {
                    if (Product == null)
                        return 0;

                    if (Quantity <= 0)
                        return 0;

                    if (Product.unit_fraction)
                        return 1;

                    return Decimal.ToInt32(Quantity);
                }
            }
        }

        /// <summary>
        /// Counts the serials taken in the current Verify or AssignSerialNumber sequence. Verify
        /// subtracts it in its overflow check and resets it when a sequence completes.
        /// StopAskSerialNumber adds it to VerifyQuantity, and RollbackSerialNumber decrements it.
        /// </summary>
        public int VerifedProductSerialNumberCount { get; private set; } = 0;

        /// <summary>
        /// Null until Init assigns a list. The guarded properties return empty or zero before that,
        /// while methods such as IsSomethingToVerify, GetProdukt and GetOrderVerificationType
        /// expect Init to have run.
        /// </summary>
        protected List<GetOrderProductExtend> VerifyProducts;

        /// <summary>
        /// The document lines as received. Only Init reads them, turning them into the merged
        /// VerifyProducts entries.
        /// </summary>
        private readonly IEnumerable<IGetProduct> productList;

        private GetOrderProductExtend beforeProductsSelectedItem;
        /// <summary>
        /// Bound to the selection in the pending list. ProductDetail reads it for any mode argument
        /// other than "After".
        /// </summary>
        public GetOrderProductExtend BeforeProductsSelectedItem
        {
            get
            {
                return beforeProductsSelectedItem;
            }

            set
            {
                SetProperty(ref beforeProductsSelectedItem, value);
            }
        }

        private GetOrderProductExtend afterProductsSelectedItem;
        /// <summary>
        /// Bound to the selection in the processed list. ProductDetail reads it when called with
        /// "After".
        /// </summary>
        public GetOrderProductExtend AfterProductsSelectedItem
        {
            get
            {
                return afterProductsSelectedItem;
            }

            set
            {
                SetProperty(ref afterProductsSelectedItem, value);
            }
        }

        private GetOrderProductExtend lastScannedProduct;
        /// <summary>
        /// Set by SaveVerifyOrder after a save, and cleared by UnverifyAllOneProduct when the same
        /// product and size is reset. ProductDetailForLastScanned opens its details.
        /// </summary>
        public GetOrderProductExtend LastScannedProduct
        {
            get
            {
                return lastScannedProduct;
            }

            set
            {
                SetProperty(ref lastScannedProduct, value);
            }
        }

        /// <summary>
        /// Raised by OnOrderHelperChanged after the list commands change counters. Scans through
        /// Verify, AssignSerialNumber and Packed do not raise it.
        /// </summary>
        public event EventHandler OrderHelperChanged;

        /// <summary>
        /// Awaited by the list command wrappers when a command completes the document (NextOrder).
        /// Null skips it.
        /// </summary>
        public Func<Task> AllProductsProcessingDelegate = null;

        /// <summary>
        /// Awaited when work remains after a verify or pack command, and after every unverify. Null
        /// skips it.
        /// </summary>
        public Func<Task> NextProductProcessingDelegate = null;

        /// <summary>
        /// Rows for this panel, mode and document. CheckVerifySave loads them, RestoreVerifyOrder
        /// applies them, and DeleteVerifySave reloads and clears them. RestoreVerifyOrder does
        /// nothing until CheckVerifySave has filled this list.
        /// </summary>
        List<SaveState> VerifySave = null;

        // The saves that Verify starts without awaiting them; DeleteVerifySave waits for them first.
        Task pendingSaves = Task.CompletedTask;

        private CommandAsync<string> productDetailCommand;
        /// <summary>
        /// Each command is created on first read and cached in its backing field, so bindings keep
        /// getting the same instance. All except AfterProductCommand use the base CanExecute as
        /// their guard.
        /// </summary>
        public ICommand ProductDetailCommand => productDetailCommand ?? (productDetailCommand = new CommandAsync<string>(ProductDetail, CanExecute));

        private CommandAsync productDetailForFirstCommand;
        public ICommand ProductDetailForFirstCommand => productDetailForFirstCommand ?? (productDetailForFirstCommand = new CommandAsync(ProductDetailForFirst, CanExecute));

        private CommandAsync<string> beforeProductCommand;
        public ICommand BeforeProductCommand => beforeProductCommand ?? (beforeProductCommand = new CommandAsync<string>(BeforeProductProc, CanExecute));

        private CommandAsync<string> afterProductCommand;
        /// <summary>
        /// Guarded by CanExecuteAfterProductProc, which adds per-product packing rules in Package
        /// mode.
        /// </summary>
        public ICommand AfterProductCommand => afterProductCommand ?? (afterProductCommand = new CommandAsync<string>(AfterProductProc, CanExecuteAfterProductProc));

        private CommandAsync productDetailForLastScannedCommand;
        public ICommand ProductDetailForLastScannedCommand => productDetailForLastScannedCommand ?? (productDetailForLastScannedCommand = new CommandAsync(ProductDetailForLastScanned, CanExecute));

        private CommandAsync<string> setNextLocationCommand;
        public ICommand SetNextLocationCommand => setNextLocationCommand ?? (setNextLocationCommand = new CommandAsync<string>(SetNextLocationProc, CanExecute));

        private CommandAsync<string> assignLocationBeforeProductCommand;
        public ICommand AssignLocationBeforeProductCommand => assignLocationBeforeProductCommand ?? (assignLocationBeforeProductCommand = new CommandAsync<string>(AssignLocationBeforeProductProc, CanExecute));

        /// <summary>
        /// Resolves config and the event log through DependencyService and uses mode No, in which
        /// progress is not saved locally.
        /// </summary>
        public OrdersHelper(string documentNr, IEnumerable<IGetProduct> productList, string helpId)
            : this(documentNr, productList, helpId, SaveStateTypes.No, DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>()) { }

        /// <summary>
        /// Resolves the same services as the overload above, but takes an explicit mode.
        /// </summary>
        public OrdersHelper(string documentNr, IEnumerable<IGetProduct> productList, string helpId, SaveStateTypes type)
            : this(documentNr, productList, helpId, type, DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>()) { }

        /// <summary>
        /// Only stores its arguments. No data is loaded until Init is awaited.
        /// </summary>
        public OrdersHelper(string documentNr, IEnumerable<IGetProduct> productList, string helpId, SaveStateTypes type, IConfig config, IEventLogSqlHelper eventLogSqlHelper)
        {
            // A null product list or document number is rejected, because the lookups and save
            // keys depend on both.
            this.productList = productList ?? throw new ArgumentFenrorexException(_ArgumentExceptionMsg, nameof(productList));

            DocumentNr = documentNr ?? throw new ArgumentFenrorexException(_ArgumentExceptionMsg, nameof(documentNr));

            HelpId = helpId;

            Config = config;

            eventHelper = eventLogSqlHelper;

            _type = type;
        }

        /// <summary>
        /// Works for any product carrying a CodeFenrorex and is keyed by the input items
        /// themselves, so callers get their own objects back paired with local data. For example,
        /// three items with one missing locally cost three reads, one panel update and one more
        /// read.
        /// </summary>
        protected async Task<Dictionary<T, ProductFull>> UpdateAndGetProductDatabase<T>(IEnumerable<T> productListToUpdate) where T : class, common.Services.Models.Products.IProductCodeFenrorex
        {
            Dictionary<T, ProductFull> productListDict = new Dictionary<T, ProductFull>();
            IProductsSqlHelper productsSqlHelper = DependencyService.Get<IProductsSqlHelper>();

            List<T> toFind = new List<T>();
            // The lookup runs in two passes. Items missing locally are fetched from the panel in a
            // single batch, then read back. Items still missing after that are left out of the
            // result.
            foreach (T item in productListToUpdate)
            {
                ProductFull product = await productsSqlHelper.GetProductFirst(item.CodeFenrorex);
                if (product == null)
                {
                    toFind.Add(item);
                    continue;
                }

                // Dictionary.Add throws if the same item instance appears twice in the input.
                productListDict.Add(item, product);
            }

            // When every item was found locally, the panel is not contacted at all.
            if (toFind.Count <= 0)
                return productListDict;

            // A single request covers all the missing codes, rather than one request per item.
            await productsSqlHelper.UpdateProductByCodeFromPanel(toFind.Select(product => product.CodeFenrorex).ToList());

            foreach (T item in toFind)
            {
                ProductFull product = await productsSqlHelper.GetProductFirst(item.CodeFenrorex);
                if (product != null)
                {
                    productListDict.Add(item, product);
                }
            }

            return productListDict;
        }

        /// <summary>
        /// Must be awaited before anything reads the product list. In verify modes, CheckVerifySave
        /// and RestoreVerifyOrder have to follow it, because restoring matches saved rows against
        /// the merged entries this method builds.
        /// </summary>
        public virtual async Task Init()
        {
            // Example of the merge below: two lines for product 7, size 2, with quantities 2 and 3
            // and aside 1 and 0, become one entry with quantity and QuantityReal 5 and aside 1.
            // Names, sizes and locations come from the local product, while codes, serial settings
            // and unit_fraction come from the document line.
            var productListDict = await UpdateAndGetProductDatabase(productList);

            // An empty dictionary still yields an empty, non-null list, so the members that read
            // VerifyProducts directly also work for a document with no resolvable products.
            if (productListDict == null || productListDict.Count() <= 0)
            {
                VerifyProducts = new List<GetOrderProductExtend>();
            }
            else
            {
                // Document lines sharing the same product and size are merged. Quantities and
                // aside amounts are summed and serials are de-duplicated, while descriptive fields
                // come from the first line in the group. Items that could not be found in the
                // local database after the panel refresh are dropped from the list.
                VerifyProducts = productListDict
              .GroupBy(x => new { x.Key.id, x.Key.size_id })
              .Select(
                    g =>
                        new GetOrderProductExtend
                        {
                            stock_id = g.First().Key.stock_id,
                            id = g.Key.id,
                            size_id = g.Key.size_id,
                            name = g.First().Value.NameLanguage,
                            Description = g.First().Value.DescriptionLanguage,
                            codes = g.First().Key.codes,
                            serial_number_config = g.First().Key.serial_number_config,
                            unit_fraction = g.First().Key.unit_fraction,
                            aside = g.Sum(z => z.Key.aside),
                            quantity = g.Sum(z => z.Key.quantity),
                            QuantityReal = g.Sum(z => z.Key.quantity),
                            serial_numbers = g.SelectMany(item => item.Key.serial_numbers).Distinct().ToList(),
                            OperationType = _type,
                            SizeName = g.First().Value.SizeName,
                            LocationOnStock = g.First().Value.LocationOnStock,
                            LocationWithCodeOnStock = g.First().Value.LocationWithCodeOnStock,
                            AdditionalLocationsOnStock = g.First().Value.AdditionalLocationsOnStock,
                            IsAssignedLocationOnInitialized = !string.IsNullOrEmpty(g.First().Value.LocationOnStock),
                            IconPath = g.First().Value.IconPath,
                            CodeFenrorex = g.First().Value.CodeFenrorex,
                            CodeProducer = g.First().Value.CodeProducer,
                            CodeExtern = g.First().Value.CodeExtern
                        }).ToList();
            }

            // Nulls and empty strings are stripped from codes and serials, and the rest are
            // lowercased, so the lowercased scans in GetProdukt and Verify can match them.
            foreach (var product in VerifyProducts)
            {
                ClearProduct(product);
                ClearSerialNumber(product);
            }

            if (_type == SaveStateTypes.SerialNumber)
            {
                var removingProducts = new List<GetOrderProductExtend>();

                foreach (var orderProduct in VerifyProducts)
                {
                    if (orderProduct.serial_number_config == SerialNumberStatuses.na)
                        removingProducts.Add(orderProduct);

                    // In serial assignment a fractional-unit product takes exactly one serial, so
                    // its quantity becomes 1. Serials the document already holds count as
                    // assigned.
                    if (orderProduct.unit_fraction)
                        orderProduct.quantity = 1;

                    // Starting from the serials already held means a product whose lines list all
                    // its serials is complete from the start. For example, quantity 2 with two
                    // serials gives VerifyQuantity 2.
                    orderProduct.VerifyQuantity = orderProduct.serial_numbers.Count;
                    orderProduct.VerifySerialNumbers = orderProduct.serial_numbers;
                }

                // Products with serials disabled are removed after the loop, because removing them
                // inside the foreach would invalidate the enumerator.
                removingProducts.ForEach(x => VerifyProducts.Remove(x));
            }
        }

        /// <summary>
        /// The target of BeforeProductCommand and of AssignLocationCallBack. Package packs the
        /// whole remaining amount. Every other mode, SerialNumber included through the default
        /// branch, marks the product fully verified.
        /// </summary>
        private async Task BeforeProductProc(string codes)
        {

            switch (_type)
            {
                case SaveStateTypes.Package:
                    await PackedAllOneProductProc(codes);
                    break;

                case SaveStateTypes.No:
                case SaveStateTypes.Verify:
                case SaveStateTypes.Returns:
                case SaveStateTypes.Stocktaking:
                case SaveStateTypes.Pz:
                case SaveStateTypes.PzVerify:
                case SaveStateTypes.Mm:
                case SaveStateTypes.MmVerifyIssuance:
                case SaveStateTypes.Pw:
                case SaveStateTypes.PwVerify:
                case SaveStateTypes.Px:
                case SaveStateTypes.PxVerify:
                case SaveStateTypes.Rx:
                case SaveStateTypes.RxVerify:
                case SaveStateTypes.Rw:
                case SaveStateTypes.RwVerify:
                case SaveStateTypes.MmVerifyAcceptance:
                default:
                    await VerifyAllOneProductProcFromList(codes);
                    break;
            }
        }

        /// <summary>
        /// Public so the page can query it. Outside Package the extra check is IsNotBusy, on top of
        /// CanExecute.
        /// </summary>
        public bool CanExecuteAfterProductProc(string codes)
        {
            if (!CanExecute())
                return false;

            switch (_type)
            {
                case SaveStateTypes.Package:
                    if (VerifyProducts != null)
                    {
                        // codes here is the aggregate Code the list passes, compared without
                        // lowercasing, whereas GetProductByAggregateCodes lowercases its argument
                        // first.
                        var product = VerifyProducts.Where(product => product.Code == codes).FirstOrDefault();

                        // Example: quantity 5 and aside 2 with PackedQuantityReal 4 allows
                        // unpacking. PackedQuantityReal 2 does not, and neither does an aside of
                        // 5.
                        if (product != null)
                        {
                            // Unpacking is allowed only when something beyond the aside amount has
                            // been packed and the product is not entirely set aside.
                            if (product.aside >= product.quantity || product.aside >= product.PackedQuantityReal)
                                return false;

                            return true;
                        }
                        else
                            return false;
                    }
                    else return false;

                case SaveStateTypes.No:
                case SaveStateTypes.Verify:
                case SaveStateTypes.Returns:
                case SaveStateTypes.Stocktaking:
                case SaveStateTypes.Pz:
                case SaveStateTypes.PzVerify:
                case SaveStateTypes.Mm:
                case SaveStateTypes.MmVerifyIssuance:
                case SaveStateTypes.Pw:
                case SaveStateTypes.PwVerify:
                case SaveStateTypes.Px:
                case SaveStateTypes.PxVerify:
                case SaveStateTypes.Rx:
                case SaveStateTypes.RxVerify:
                case SaveStateTypes.Rw:
                case SaveStateTypes.RwVerify:
                case SaveStateTypes.MmVerifyAcceptance:
                default:
                    return IsNotBusy;
            }
        }

        /// <summary>
        /// The target of AfterProductCommand. Package clears the packed amount, and every other
        /// mode resets the product's verification.
        /// </summary>
        private async Task AfterProductProc(string codes)
        {

            switch (_type)
            {
                case SaveStateTypes.Package:
                    await UnpackedAllOneProductProc(codes);
                    break;

                case SaveStateTypes.No:
                case SaveStateTypes.Verify:
                case SaveStateTypes.Returns:
                case SaveStateTypes.Stocktaking:
                case SaveStateTypes.Pz:
                case SaveStateTypes.PzVerify:
                case SaveStateTypes.Mm:
                case SaveStateTypes.MmVerifyIssuance:
                case SaveStateTypes.Pw:
                case SaveStateTypes.PwVerify:
                case SaveStateTypes.Px:
                case SaveStateTypes.PxVerify:
                case SaveStateTypes.Rx:
                case SaveStateTypes.RxVerify:
                case SaveStateTypes.Rw:
                case SaveStateTypes.RwVerify:
                case SaveStateTypes.MmVerifyAcceptance:
                default:
                    await UnverifyAllOneProductProc(codes);
                    break;
            }
        }

        /// <summary>
        /// Loads the saved rows for this panel, mode and document into VerifySave and returns true
        /// when at least one exists. A non-save mode returns false without touching VerifySave.
        /// </summary>
        public async Task<bool> CheckVerifySave()
        {
            if (!IsSaveTyp(_type))
                return false;

            string panelName = Config.PanelName;
            VerifySave = await VerifyOrderSqlHelper.GetItemsAsync(x => x.PanelName == panelName && x.Type == _type && x.DocumentCode == DocumentNr);
            // A null list makes the comparison false, so a failed or empty load is treated as no
            // saves.
            if (VerifySave?.Count() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// F1 runs BackProc unless function keys are disabled in config. The base handler runs
        /// afterwards in every case, F1 included.
        /// </summary>
        protected override async Task OnKeyPress(common.Events.KeyFenrorexEventArgs e)
        {
            if (!Config.DisabledFunctionKeys && e.Key == common.Events.Keys.F1)
            {
                await BackProc();
            }
            await base.OnKeyPress(e);
        }

        /// <summary>
        /// Looks up full details for LastScannedProduct by its Fenrorex code and pushes a detail
        /// page once the lookup succeeds. WaitForInit has already reported any failure.
        /// </summary>
        public async Task ProductDetailForLastScanned()
        {
            ProductsHelper productHelper = new ProductsHelper(LastScannedProduct.CodeFenrorex);
            if (await WaitForInit(productHelper.Init(), productHelper))
            {
                return;
            }
            detailPage.Navigation.PushAsync(new ProductDetailPage() { BindingContext = new ProductDetailViewModel() { Product = productHelper.Product } }, Settings.WithAnimatePage);
        }

        /// <summary>
        /// Awaits a product lookup and clears the busy state. Returns true when no product was found
        /// or the lookup failed, after the error has been shown, so the caller stops.
        /// </summary>
        private async Task<bool> WaitForInit(Task<ProductOperations> init, ProductsHelper productsHelper)
        {
            try
            {
                // IsBusy is cleared on each path before any message box appears, so the page is
                // usable while the error is shown.
                var result = await init;
                IsBusy = false;
                if (result == ProductOperations.ProductsFound)
                    return false;

                // The lookup helper's own fault text is shown when it reported one, otherwise the
                // generic label.
                await MessageBox.Show(LabelGetProductInfoErrorTitle, productsHelper.ErrorProduct?.faultString ?? LabelGetProductInfoError, MessageBoxTypes.Error);
            }
            catch (Exception ex)
            {
                IsBusy = false;
                // The inner exception's message is preferred when present, both in the log entry
                // and in the message box.
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error);
            }

            return true;
        }

        /// <summary>
        /// Clears every saved row for this panel, mode and document. Non-save modes return at once.
        /// </summary>
        public async Task DeleteVerifySave()
        {
            if (!IsSaveTyp(_type))
                return;

            // A save still running would write its row after the delete.
            await Task.WhenAny(pendingSaves);
            string panelName = Config.PanelName;
            // The list is always reloaded, so rows saved after a resumed verification go as well.
            VerifySave = await VerifyOrderSqlHelper.GetItemsAsync(x => x.PanelName == panelName && x.Type == _type && x.DocumentCode == DocumentNr);

            await Task.Run(() =>
            {
                // The async lambda becomes async void, so the deletions are started but not
                // awaited. VerifySave is cleared before they finish.
                VerifySave?.ForEach(async x =>
                {
                    await VerifyOrderSqlHelper.DeleteItemAsync(x.Id);
                });

            });
            VerifySave = null;
        }

        /// <summary>
        /// Copies the saved counts and serials onto the matching merged products after Init,
        /// overwriting what Init set. Each product also keeps the row's id, so later saves for it
        /// target the same row.
        /// </summary>
        public void RestoreVerifyOrder()
        {
            if (!IsSaveTyp(_type))
                return;

            if (VerifySave == null)
                return;

            foreach (SaveState item in VerifySave)
            {
                // Saved entries are matched by the first code stored for each product. Entries
                // whose product is no longer on the document are ignored.
                GetOrderProductExtend product = VerifyProducts.Where(x => x.codes.Contains(item.Code)).FirstOrDefault();
                if (product != null)
                {
                    product.SaveId = item.Id;
                    product.VerifyQuantity = item.Quantity;
                    // Extension holds the JSON list of serials that SaveVerifyOrder wrote for this
                    // product.
                    product.VerifySerialNumbers = JsonConvert.DeserializeObject<List<string>>(item.Extension);
                }
            }
        }

        /// <summary>
        /// Writes the current Product's verified count and serials as one row. Most callers start
        /// it without awaiting it, and the row is built from Product before the first await.
        /// </summary>
        private async Task SaveVerifyOrder()
        {
            if (!IsSaveTyp(_type))
                return;

            // Id reuses the product's previous save id, and the match predicate keys on panel,
            // type, document and first code. Together these keep one row per product per document.
            SaveState verifyOrder = new SaveState
            {
                Id = Product.SaveId,
                PanelName = Config.PanelName,
                Type = _type,
                DocumentCode = DocumentNr,
                Code = Product.codes.First(),
                Quantity = Product.VerifyQuantity,
                Extension = JsonConvert.SerializeObject(Product.VerifySerialNumbers, Newtonsoft.Json.Formatting.None,
                        new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        }
                )
            };

            var save = VerifyOrderSqlHelper.SaveItemAsync(verifyOrder, x => x.PanelName == verifyOrder.PanelName && x.Type == verifyOrder.Type && x.DocumentCode == verifyOrder.DocumentCode && x.Code == verifyOrder.Code);
            // Chaining onto pendingSaves lets DeleteVerifySave wait for every save started so far,
            // not only the latest one.
            pendingSaves = Task.WhenAll(pendingSaves, save);
            await save;

            // The Id read back here is what the next save for this product reuses.
            Product.SaveId = verifyOrder.Id;
            // Only saved products become the last scanned one, so non-save types never update
            // LastScannedProduct.
            LastScannedProduct = Product;
        }

        /// <summary>
        /// Records a scan of quantity units, optionally with one serial. The guards run in order:
        /// code, product, quantity, overflow, fractions, then serial configuration. The result
        /// tells the caller whether to ask for a serial, the next product or the next document.
        /// </summary>
        public async Task<OrderOperations> Verify(string code, decimal quantity, string serialNumber = null)
        {
            code = code?.ToLower();
            serialNumber = serialNumber?.ToLower();
            if (string.IsNullOrWhiteSpace(code))
                return OrderOperations.ProductNotFound;

            // Product and Quantity are replaced before any validation, so a rejected scan still
            // changes them, and Product becomes null when nothing matches.
            Product = await GetProdukt(code);
            Quantity = quantity;

            if (Product == null)
                return OrderOperations.ProductNotFound;

            if (quantity <= 0)
                return OrderOperations.QuantityToLess;

            // Product.VerifyQuantity already counts each serial scanned in this call, so the
            // pending serial count is subtracted to avoid counting those units twice. Example:
            // quantity 5, VerifyQuantity 3, two serials pending, new quantity 2: 3 + 2 - 2 = 3,
            // which is not over 5.
            if (Product.quantity < Product.VerifyQuantity + quantity - VerifedProductSerialNumberCount)
                return OrderOperations.QuantityTooLarge;

            // A whole-unit product accepts only integer quantities. For example, 1.5 returns
            // QuantityUnitFraction.
            if (!Product.unit_fraction && quantity % 1 != 0)
                return OrderOperations.QuantityUnitFraction;

            // Also rejects a whole-unit product whose ordered quantity is itself fractional, such
            // as 2.5.
            if (!Product.unit_fraction && Product.quantity % 1 != 0)
                return OrderOperations.QuantityUnitFraction;

            // The serial checks below compare the number of serials the document lists for the
            // product, not the number scanned, against the required count.
            var productSerialNumberCount = Product.serial_numbers?.Count > 0 ? Product.serial_numbers.Count : 0;
            // Products with fractional units need only one serial whatever the quantity. Otherwise
            // one serial is expected per whole unit, for example quantity 4.0 expects 4 serials.
            var productQuantity = Product.unit_fraction ? 1 : Decimal.ToInt32(Product.quantity);

            // The serial rules by config: required needs exactly productQuantity serials on the
            // document, optional allows up to that many, and na allows none. For example, required
            // with quantity 3 and two listed serials returns SerialNumberToLess.
            var productIsAlwaysSerialNumbers =
                Product.serial_number_config == SerialNumberStatuses.required;

            var productIsAlwaysSerialNumbersAndHasTooMuch = productIsAlwaysSerialNumbers &&
                productSerialNumberCount > productQuantity;

            if (productIsAlwaysSerialNumbersAndHasTooMuch)
                return OrderOperations.SerialNumberTooMuch;

            var productIsAlwaysSerialNumbersAndHasToLess = productIsAlwaysSerialNumbers &&
                 productSerialNumberCount < productQuantity;

            if (productIsAlwaysSerialNumbersAndHasToLess)
                return OrderOperations.SerialNumberToLess;

            var productIsOptionalSerialNumbersAndHasTooMuch = Product.serial_number_config == SerialNumberStatuses.optional &&
               productSerialNumberCount > productQuantity;

            if (productIsOptionalSerialNumbersAndHasTooMuch)
                return OrderOperations.SerialNumberTooMuch;

            var productHasDisableSerialNumbersAndHasSerialNumbers = Product.serial_number_config == SerialNumberStatuses.na &&
                productSerialNumberCount != 0;

            if (productHasDisableSerialNumbersAndHasSerialNumbers)
                return OrderOperations.SerialNumberTooMuch;

            // Any partial scan marks the product as not fully verified. Only VerifyAllOneProduct
            // sets it to FullyVerified, and GetOrderVerificationType relies on that.
            Product.VerifyType = SetOrderVerificationVerifyTypes.scan;

            // Optional products also take the serial path, but only while the document lists more
            // serials than have been scanned. An optional product with no listed serials skips it.
            bool serialNumbersRequired = IsSerialNumbersRequired(Product);

            if (serialNumbersRequired)
            {
                // Trace with serials a, b and c listed for quantity 3 and none scanned, calling
                // Verify(code, 3, serial). "a" counts one unit and returns NextSerialNumber. "b"
                // does the same, bringing the count to 2. "c" fills the list, so the count reaches
                // 3 above and the method continues to the final save and result.
                if (Product.VerifySerialNumbers.Count() < productSerialNumberCount)
                {
                    // An empty serial for a product still short of serials asks the caller for one
                    // without counting anything.
                    if (string.IsNullOrWhiteSpace(serialNumber))
                        return OrderOperations.NextSerialNumber;

                    // Both sides were lowercased, by Init and at the top of this method, so the
                    // match ignores case.
                    if (!Product.serial_numbers.Contains(serialNumber))
                        return OrderOperations.SerialNumberDifference;

                    // A repeated scan of a serial already in the list is not added twice, but the
                    // counters below still advance.
                    if (!Product.VerifySerialNumbers.Contains(serialNumber))
                        Product.VerifySerialNumbers.Add(serialNumber);

                    VerifedProductSerialNumberCount = VerifedProductSerialNumberCount + 1;
                    if (Product.VerifySerialNumbers.Count() >= productSerialNumberCount)
                        Product.VerifyQuantity = Product.VerifyQuantity + 1;

                    // Serials are still missing. While fewer serials have been scanned in this
                    // call than the requested quantity, one unit is counted and the caller is
                    // asked for the next serial. Once the requested quantity is reached, the last
                    // unit is counted and control falls through.
                    if (Product.VerifySerialNumbers.Count() < productSerialNumberCount)
                    {
                        if ((decimal)VerifedProductSerialNumberCount < quantity)
                        {
                            Product.VerifyQuantity = Product.VerifyQuantity + 1;
                            #pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                            // This save is not awaited, so it runs in the background while the
                            // method returns. A save failure does not reach the caller.
                            SaveVerifyOrder();
                            #pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                            return OrderOperations.NextSerialNumber;
                        }
                        else
                        {
                            Product.VerifyQuantity = Product.VerifyQuantity + 1;
                        }
                    }
                }
            }

            // This path is taken only when no serial number was given. Scans that carried a serial
            // were already counted one unit at a time above.
            if (string.IsNullOrWhiteSpace(serialNumber))
                Product.VerifyQuantity = Product.VerifyQuantity + quantity;

            // The serial counter belongs to a single Verify sequence and is reset here, before the
            // next product is scanned.
            VerifedProductSerialNumberCount = 0;

            #pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            SaveVerifyOrder();
            #pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed

            // Returns NextProduct while any product's verified count differs from its quantity,
            // otherwise NextOrder.
            if (IsSomethingToVerify())
                return OrderOperations.NextProduct;

            return OrderOperations.NextOrder;
        }

        /// <summary>
        /// The entry point for the list button. It checks CanExecute before verifying, which direct
        /// calls to VerifyAllOneProductProc do not.
        /// </summary>
        private async Task VerifyAllOneProductProcFromList(string codes)
        {
            if (!CanExecute())
                return;

            await VerifyAllOneProductProc(codes);
        }

        /// <summary>
        /// Any result other than NextOrder, including ProductNotFound, runs
        /// NextProductProcessingDelegate.
        /// </summary>
        public async Task VerifyAllOneProductProc(string codes)
        {
            if (VerifyAllOneProduct(codes) == OrderOperations.NextOrder)
            {
                var affectedPage = detailPage.Navigation.NavigationStack.Select(x => x).LastOrDefault();
                // This page is popped only when the top of the stack is a product list page, so
                // other pages stay open.
                if ((affectedPage is OrderProductsPage) || (affectedPage is StockProductsPage))
                    await detailPage.Navigation.PopAsync(Settings.WithAnimatePage);

                if (AllProductsProcessingDelegate != null)
                    await AllProductsProcessingDelegate();
            }
            else
            {
                if (NextProductProcessingDelegate != null)
                    await NextProductProcessingDelegate();
            }
        }

        /// <summary>
        /// Sets the verified count to the full ordered quantity and copies the document's serials,
        /// marking the product as verified by button. It then saves and notifies listeners.
        /// </summary>
        public OrderOperations VerifyAllOneProduct(string codes)
        {
            codes = codes?.ToLower();
            if (string.IsNullOrWhiteSpace(codes))
                return OrderOperations.ProductNotFound;

            Product = GetProductByAggregateCodes(codes);

            if (Product == null)
                return OrderOperations.ProductNotFound;

            Product.VerifyQuantity = Product.quantity;
            // Builds a new list, so later edits to VerifySerialNumbers leave serial_numbers
            // untouched. A product without serials gets an empty list.
            Product.VerifySerialNumbers = Product.serial_numbers?.Select(x => x)?.ToList() ?? new List<string>();
            Product.VerifyType = SetOrderVerificationVerifyTypes.button;

            #pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            SaveVerifyOrder();
            #pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed

            OnOrderHelperChanged();
            if (IsSomethingToVerify())
                return OrderOperations.NextProduct;

            return OrderOperations.NextOrder;
        }

        /// <summary>
        /// The next-product delegate runs even when the code matched no product.
        /// </summary>
        public async Task UnverifyAllOneProductProc(string codes)
        {
            if (!CanExecute())
                return;

            UnverifyAllOneProduct(codes);

            if (NextProductProcessingDelegate != null)
                await NextProductProcessingDelegate();
        }

        /// <summary>
        /// Sets the verified count back to zero and empties the scanned serials of the product
        /// found by its aggregate Code.
        /// </summary>
        public OrderOperations UnverifyAllOneProduct(string codes)
        {
            codes = codes?.ToLower();
            if (string.IsNullOrWhiteSpace(codes))
                return OrderOperations.ProductNotFound;

            Product = GetProductByAggregateCodes(codes);

            if (Product == null)
                return OrderOperations.ProductNotFound;

            Product.VerifyQuantity = 0;
            Product.VerifySerialNumbers = new List<string>();
            // LastScannedProduct is cleared when the product it points to is reset, so it does not
            // keep referring to an undone product. Products are matched by id and size.
            if (LastScannedProduct != null && Product.id == LastScannedProduct.id && Product.size_id == LastScannedProduct.size_id)
                LastScannedProduct = null;

            OnOrderHelperChanged();
            return OrderOperations.CurrentProduct;
        }

        /// <summary>
        /// Any product whose verified count differs from its ordered quantity, above or below,
        /// counts as still to verify.
        /// </summary>
        public bool IsSomethingToVerify()
        {
            return VerifyProducts.Where(x => x.quantity != x.VerifyQuantity).Any();
        }

        /// <summary>
        /// Used in serial assignment mode, where each call adds one unit and the serial must be new
        /// to the document. The first call without a serial seeds the counter.
        /// </summary>
        public async Task<OrderOperations> AssignSerialNumber(string code, string serialNumber = null)
        {
            code = code?.ToLower();
            serialNumber = serialNumber?.ToLower();
            if (string.IsNullOrWhiteSpace(code))
                return OrderOperations.ProductNotFound;

            Product = await GetProdukt(code);

            if (Product == null)
                return OrderOperations.ProductNotFound;

            // Quantity is set before the guards below run, so even a rejected call leaves the
            // remaining count to assign in Quantity.
            Quantity = Product.quantity - Product.VerifyQuantity;

            if (Product.quantity <= 0)
                return OrderOperations.QuantityToLess;

            if (!Product.unit_fraction && Product.quantity % 1 != 0)
                return OrderOperations.QuantityUnitFraction;

            // Products with serials disabled are rejected with SerialNumberTooMuch. In
            // SerialNumber mode, Init has already removed them from the list.
            if (Product.serial_number_config == SerialNumberStatuses.na)
                return OrderOperations.SerialNumberTooMuch;

            // When no serial is passed, the call only starts the sequence: the counter is seeded
            // with the serials already held, and the caller is asked for the first new one.
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                VerifedProductSerialNumberCount = Product.serial_numbers.Count();

                return OrderOperations.NextSerialNumber;
            }

            // In assign mode a serial the document already has is a duplicate and is rejected.
            // This is the reverse of Verify, where a serial must already be present.
            if (Product.serial_numbers.Contains(serialNumber))
                return OrderOperations.SerialNumberDifference;

            Product.VerifySerialNumbers.Add(serialNumber);
            Product.VerifyQuantity = Product.VerifyQuantity + 1;

            VerifedProductSerialNumberCount = VerifedProductSerialNumberCount + 1;

            // Example: quantity 3, one serial on the document, so VerifyQuantity starts at 1.
            // Assigning "x" makes it 2 and returns NextSerialNumber. Assigning "y" makes it 3, so
            // the method falls through to the final save.
            if (Product.VerifyQuantity < Product.quantity)
            {
                #pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                SaveVerifyOrder();
                #pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                return OrderOperations.NextSerialNumber;
            }

            // The counter returns to the document's serial count, the value the serial-less call
            // seeded it with.
            VerifedProductSerialNumberCount = Product.serial_numbers.Count();

            #pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            SaveVerifyOrder();
            #pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed

            // Assignment reports NextProduct while some product still has fewer assigned than
            // ordered. Otherwise it reports NextOrder.
            if (VerifyProducts.Where(x => x.quantity > x.VerifyQuantity).Any())
                return OrderOperations.NextProduct;

            return OrderOperations.NextOrder;
        }

        /// <summary>
        /// Adds quantity to the packed amount after guards like those in Verify. Nothing is written
        /// to the local table and no change event is raised.
        /// </summary>
        public async Task<OrderOperations> Packed(string code, decimal quantity)
        {
            code = code?.ToLower();
            if (string.IsNullOrWhiteSpace(code))
                return OrderOperations.ProductNotFound;

            Product = await GetProdukt(code);

            if (Product == null)
                return OrderOperations.ProductNotFound;

            if (quantity <= 0)
                return OrderOperations.QuantityToLess;

            // Units set aside count toward the ordered quantity. Example: quantity 10, aside 3,
            // packed 5: at most 2 more can be packed.
            if (Product.quantity < Product.PackedQuantity + Product.aside + quantity)
                return OrderOperations.QuantityTooLarge;

            if (!Product.unit_fraction && quantity % 1 != 0)
                return OrderOperations.QuantityUnitFraction;

            if (!Product.unit_fraction && Product.quantity % 1 != 0)
                return OrderOperations.QuantityUnitFraction;

            Product.PackedQuantity += quantity;

            // Returns NextOrder only when, for every product, packed plus aside equals its
            // quantity.
            if (AllProductsPacked)
                return OrderOperations.NextOrder;

            return OrderOperations.NextProduct;
        }

        /// <summary>
        /// Unlike the verify wrapper, this does not check CanExecute, and it decides whether to pop
        /// from IsMainPage rather than from the type of the top page.
        /// </summary>
        public async Task PackedAllOneProductProc(string codes)
        {
            if (PackedAllOneProduct(codes) == OrderOperations.NextOrder)
            {
                // When packing finishes from a pushed page, that page is popped and the helper
                // marks the main page as current again.
                if (!IsMainPage)
                {
                    await detailPage.Navigation.PopAsync(Settings.WithAnimatePage);
                    IsMainPage = true;
                }

                if (AllProductsProcessingDelegate != null)
                    await AllProductsProcessingDelegate();
            }
            else
            {
                if (NextProductProcessingDelegate != null)
                    await NextProductProcessingDelegate();
            }
        }

        /// <summary>
        /// Example: quantity 10 with aside 3 sets PackedQuantity to 7, replacing any partial amount
        /// packed before.
        /// </summary>
        public OrderOperations PackedAllOneProduct(string codes)
        {
            codes = codes?.ToLower();
            if (string.IsNullOrWhiteSpace(codes))
                return OrderOperations.ProductNotFound;

            Product = GetProductByAggregateCodes(codes);

            if (Product == null)
                return OrderOperations.ProductNotFound;

            // Only the part not already set aside is packed, so PackedQuantity + aside equals
            // quantity, which is the condition AllProductsPacked checks.
            Product.PackedQuantity = Product.quantity - Product.aside;

            OnOrderHelperChanged();
            if (AllProductsPacked)
                return OrderOperations.NextOrder;

            return OrderOperations.NextProduct;
        }

        /// <summary>
        /// Checks CanExecute, then clears the product's packed amount. No delegate runs afterwards,
        /// unlike the unverify path.
        /// </summary>
        public async Task UnpackedAllOneProductProc(string codes)
        {
            if (!CanExecute())
                return;

            UnpackedAllOneProduct(codes);
        }

        /// <summary>
        /// Sets PackedQuantity to 0 and leaves aside alone, so units set aside still count in
        /// AllProductsPacked.
        /// </summary>
        public OrderOperations UnpackedAllOneProduct(string codes)
        {
            codes = codes?.ToLower();
            if (string.IsNullOrWhiteSpace(codes))
                return OrderOperations.ProductNotFound;

            Product = GetProductByAggregateCodes(codes);

            if (Product == null)
                return OrderOperations.ProductNotFound;

            Product.PackedQuantity = 0;

            OnOrderHelperChanged();
            return OrderOperations.CurrentProduct;
        }

        /// <summary>
        /// Acts on Product, the product of the last Verify or AssignSerialNumber call. Nothing
        /// happens when the counter is zero or below.
        /// </summary>
        public void StopAskSerialNumber()
        {
            if (VerifedProductSerialNumberCount <= 0)
                return;

            // Serials counted but not yet added to VerifyQuantity are added now when the prompt
            // ends early, and the progress is saved.
            Product.VerifyQuantity = Product.VerifyQuantity + VerifedProductSerialNumberCount;
            VerifedProductSerialNumberCount = 0;
            #pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            SaveVerifyOrder();
            #pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
        }

        /// <summary>
        /// Virtual, so a derived helper can replace the lookup. Here it only searches
        /// VerifyProducts and completes without awaiting anything, returning the first merged entry
        /// whose codes match.
        /// </summary>
        public virtual async Task<GetOrderProductExtend> GetProdukt(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
                return null;

            code = code.ToLower();

            // A code also matches a stored code with the "-uniw" suffix. The scanned code is
            // lowercased first because ClearProduct lowercases the stored codes in Init.
            return VerifyProducts.Where(x => x.codes != null && (x.codes.Contains(code) || x.codes.Contains(code + "-uniw"))).FirstOrDefault();
        }

        /// <summary>
        /// An exact match on Code after lowercasing. Returns null when no product matches.
        /// </summary>
        public GetOrderProductExtend GetProductByAggregateCodes(string codes)
        {
            if (string.IsNullOrWhiteSpace(codes))
                return null;

            codes = codes.ToLower();
            // This matches the product's aggregate Code, which the list commands pass in, not a
            // single scanned barcode.
            return VerifyProducts.Where(product => product.Code == codes).FirstOrDefault();
        }

        /// <summary>
        /// Example with quantity 10, aside 3 and PackedQuantity 2: packing everything sends 7, a
        /// reset sends 1 with reset set, and the default sends 2. orderId is copied onto every
        /// entry.
        /// </summary>
        public List<IncrementAsideProduct> GetIncrementalAsideProducts(string orderId, bool packedAllProducts, bool resetProducts)
        {
            // The two flags choose conflicting amounts to send, so passing both is rejected rather
            // than letting one silently win.
            if (packedAllProducts && resetProducts)
                throw new ArgumentFenrorexException("Can't set both packedAllProducts and reset on TRUE in GetIncrementalAsideProducts");

            // When packing everything or resetting, every product is listed, even those with
            // nothing packed.
            IEnumerable<GetOrderProductExtend> productsList = VerifyProducts;

            if (!packedAllProducts && !resetProducts)
                productsList = VerifyProducts.Where(product => product.PackedQuantity > 0);

            // This returns one of three amounts. Packing everything sends quantity minus aside. A
            // reset sends 1 per product. Otherwise the amount packed in this session is sent, and
            // only products with PackedQuantity above 0 are listed.
            Func<GetOrderProductExtend, decimal> packedQuantityToSend = product => packedAllProducts
                ? product.quantity - product.aside
                : resetProducts
                    ? 1
                    : product.PackedQuantity;

            return productsList.Select(product => new IncrementAsideProduct()
            {
                product_id = product.id,
                size_id = product.size_id,
                order_id = orderId,
                aside = packedQuantityToSend(product),
                reset = resetProducts
            }).ToList();
        }

        /// <summary>
        /// True for required and optional serial configs. False for na and for a null product.
        /// </summary>
        private bool IsSerialNumbersRequired(GetOrderProductExtend product)
        {
            if (product == null)
                return false;
            if (product.serial_number_config == SerialNumberStatuses.required
                || product.serial_number_config == SerialNumberStatuses.optional)
                return true;

            return false;
        }

        /// <summary>
        /// IsBusy stays true while the lookup runs. WaitForInit clears it, and only a successful
        /// lookup goes on to push the detail page.
        /// </summary>
        public async Task ProductDetail(string mode)
        {
            if (!CanExecute())
                return;

            IsBusy = true;

            // The list pages pass which list the product was selected on.
            GetOrderProductExtend product = mode == "After" ? AfterProductsSelectedItem : BeforeProductsSelectedItem;

            if (product == null)
            {
                IsBusy = false;
                return;
            }

            ProductsHelper productHelper = new ProductsHelper(product.CodeFenrorex);
            if (await WaitForInit(productHelper.Init(), productHelper))
            {
                return;
            }

            await detailPage.Navigation.PushAsync(new ProductDetailPage() { BindingContext = new ProductDetailViewModel() { Product = productHelper.Product } }, Settings.WithAnimatePage);
        }

        /// <summary>
        /// Prefers the first processed product and falls back to the first pending one. When both
        /// are missing, it shows an error whose callback calls this method again.
        /// </summary>
        public async Task ProductDetailForFirst()
        {
            if (!CanExecute())
                return;

            IsBusy = true;
            GetOrderProductExtend product = FirstProductOnListAfter != null ? FirstProductOnListAfter : FirstProductOnListBefore;

            if (product == null)
            {
                try
                {
                    if (product == null)
                    {
                        IsBusy = false;
                        await MessageBox.Show(LabelGetProductInfoErrorTitle, LabelGetProductInfoError, MessageBoxTypes.Error, (CallBackTypes obj) => ProductDetailForFirst());
                        return;
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }

            ProductsHelper productHelper = new ProductsHelper(product.CodeFenrorex);
            if (await WaitForInit(productHelper.Init(), productHelper))
            {
                return;
            }


            detailPage.Navigation.PushAsync(new ProductDetailPage() { BindingContext = new ProductDetailViewModel() { Product = productHelper.Product } }, Settings.WithAnimatePage);
        }

        /// <summary>
        /// Pulls this product from the panel into the local database, reads it back and copies the
        /// three location fields onto Product. The location-sorted views pick up the new value on
        /// their next read.
        /// </summary>
        private async Task RefreshProductLocation()
        {
            IProductsSqlHelper productsSqlHelper = DependencyService.Get<IProductsSqlHelper>();

            await productsSqlHelper.UpdateProductByCodeFromPanel(new List<string>() { Product.CodeFenrorex }, false);
            ProductFull product = await productsSqlHelper.GetProductFirst(Product.CodeFenrorex, true);
            Product.AdditionalLocationsOnStock = product.AdditionalLocationsOnStock;
            Product.LocationOnStock = product.LocationOnStock;
            Product.LocationWithCodeOnStock = product.LocationWithCodeOnStock;
        }

        /// <summary>
        /// Sends the location request through a session built from the configured credentials.
        /// Returns true only when the panel reports fault code 0 and the refresh completes, and
        /// IsBusy is cleared in finally on every path.
        /// </summary>
        private async Task<bool> SetProductLocation(SetProductLocationRequest request)
        {
            ScannerApi scannerApi = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));
            bool isSuccess = false;

            try
            {
                IsBusy = true;
                SetProductLocationResponse response = await scannerApi.SetProductLocation(request);
                // Only a fault code of 0 counts as success. The location is then reread from the
                // panel so the list shows the new value.
                if (response.errors.faultCode == 0)
                {
                    await RefreshProductLocation();
                    isSuccess = true;
                }
                else
                {
                    // The warning records the fault text, the product id and the first additional
                    // location.
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, string.Format("{0} - {1} - {2}", response.errors.faultString, Product.id, Product.AdditionalLocationsOnStock.First()), true);
                    await MessageBox.Show(LabelError, response.errors.faultString ?? "", MessageBoxTypes.Error);
                }
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error);
            }
            finally
            {
                IsBusy = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Resolves the product from the list's aggregate code, then asks for confirmation. The
        /// change itself happens in SetNextLocationCallBack, and only when the answer is Ok.
        /// </summary>
        public async Task SetNextLocationProc(string code)
        {
            Product = GetProductByAggregateCodes(code);

            await MessageBox.Show(LabelChangeProductMainLocation, LabelChangeProductMainLocationQuestion, MessageBoxTypes.Question, SetNextLocationCallBack);
        }

        public async Task SetNextLocationCallBack(CallBackTypes type)
        {
            if (Product != null && type == CallBackTypes.Ok)
            {
                // With no other locations left, the request clears the main location in the
                // configured stock. Otherwise the first additional location is promoted to main.
                if (!Product.AdditionalLocationsOnStock.Any())
                {
                    SetProductLocationRequest request = new SetProductLocationRequest()
                    {
                        @params = new SetProductLocationParams()
                        {
                            product_index = Product.CodeFenrorex,
                            stockToClear = Config.StockId
                        }
                    };

                    if (await SetProductLocation(request))
                    {
                        // The product is flagged only after the panel accepted clearing its main
                        // location.
                        Product.IsNoMoreLocationsToAssigne = true;
                    }
                }
                else
                {
                    SetProductLocationRequest request = new SetProductLocationRequest()
                    {
                        @params = new SetProductLocationParams()
                        {
                            product_index = Product.CodeFenrorex,
                            location_text_id = Product.AdditionalLocationsOnStock.First()
                        }
                    };

                    await SetProductLocation(request);
                }
            }
        }

        /// <summary>
        /// Opens the location page for the resolved product, handing over AssignLocationCallBack as
        /// BackEndProc.
        /// </summary>
        public async Task AssignLocationBeforeProductProc(string code)
        {
            Product = GetProductByAggregateCodes(code);

            await detailPage.Navigation.PushAsync(new AssignLocationPage()
            {
                BindingContext = new ViewModels.Products.AssignLocationViewModel()
                {
                    ProductId = Product.CodeFenrorex,
                    BackEndProc = AssignLocationCallBack,
                    IsLocationOpen = true
                }
            }, Settings.WithAnimatePage);
        }

        /// <summary>
        /// Reads Product after the refresh, so it relies on Product still being the one resolved
        /// when the page was opened.
        /// </summary>
        private async Task AssignLocationCallBack()
        {
            await RefreshProductLocation();

            // After a location is assigned, the product is completed with the same action as its
            // "before" button, either pack or verify, depending on the type.
            await BeforeProductProc(Product.Code);
        }

        /// <summary>
        /// The product argument is a code checked against the current Product's codes. Init
        /// lowercased those codes, so an uppercase code matches nothing and nothing is undone.
        /// </summary>
        public void RollbackSerialNumber(string product, string serialNumber)
        {
            if (!Product.codes.Contains(product))
                return;

            // This undoes one serial scan. The serial counter, the quantity and the serial list
            // are all decremented together, to keep them consistent.
            VerifedProductSerialNumberCount--;
            Product.VerifyQuantity--;
            Product.VerifySerialNumbers.Remove(serialNumber);
        }

        /// <summary>
        /// Returns verify_negative when any product's verified count differs from its quantity.
        /// Otherwise, including for an empty list, it returns verify_positive.
        /// </summary>
        public SetReturnStatusOperations GetVerificationReturnStatus()
        {
            var productsNotFullyVerified = VerifyProducts.Any(x => x.quantity != x.VerifyQuantity);
            if (productsNotFullyVerified)
                return SetReturnStatusOperations.verify_negative;

            return SetReturnStatusOperations.verify_positive;
        }

        /// <summary>
        /// Notifies both mode lists before raising the event, so bound lists can refresh. The count
        /// and total properties are not notified here.
        /// </summary>
        protected void OnOrderHelperChanged()
        {
            OnPropertyChanged(nameof(AfterProducts));
            OnPropertyChanged(nameof(BeforeProducts));
            OrderHelperChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Example: one product scanned and one completed by button gives mixed. Only button
        /// completions give button. No product touched gives scan.
        /// </summary>
        public SetOrderVerificationVerifyTypes GetOrderVerificationType()
        {
            // A product never scanned keeps its default VerifyType. This returns Mixed only when
            // both full and partial verifications occurred.
            var notFullVerifyProducts = VerifyProducts.Exists(x => x.VerifyType == SetOrderVerificationVerifyTypes.scan);
            var fullVerifyProducts = VerifyProducts.Exists(x => x.VerifyType == SetOrderVerificationVerifyTypes.button);

            if (notFullVerifyProducts && fullVerifyProducts)
                return SetOrderVerificationVerifyTypes.mixed;
            if (fullVerifyProducts)
                return SetOrderVerificationVerifyTypes.button;

            return SetOrderVerificationVerifyTypes.scan;
        }

        /// <summary>
        /// Lists the lines whose stock differs from stockId, each as a number, the name and the
        /// non-empty codes, for example "1. Name (abc, def)". An empty result means every line
        /// belongs to that stock.
        /// </summary>
        public static List<string> CheckProductsStocks(IEnumerable<IGetProduct> products, int stockId)
        {
            List<string> result = new List<string>();
            int lp = 1;
            foreach (var product in products)
            {
                // stock_id is a string, so the configured int id is compared as text. Entries are
                // numbered from 1.
                if (product.stock_id != stockId.ToString())
                {
                    result.Add(lp + ". " + product.name + " (" + product.codes.Where(x => !string.IsNullOrWhiteSpace(x)).Aggregate((a, b) => a + ", " + b) + ")");
                    lp++;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false for null or empty input. It calls ClearSerialNumber, so the serials of the
        /// given products are stripped and lowercased as a side effect. For example, quantity 3
        /// with two serials returns true.
        /// </summary>
        public static bool IsEmptySerialNumber(IEnumerable<IGetProduct> products)
        {
            if (products == null || products.Count() <= 0)
                return false;

            foreach (var product in products)
            {
                if (product.serial_number_config != SerialNumberStatuses.na)
                {
                    int serialNumbersCount = 0;
                    if (product.serial_numbers != null)
                    {
                        ClearSerialNumber(product);
                        serialNumbersCount = product.serial_numbers.Count();
                    }

                    if (product.unit_fraction)
                    {
                        if (serialNumbersCount > 0)
                            continue;

                        return true;
                    }

                    // This returns true when any product that takes serials has fewer serials than
                    // units, or is a fractional product with no serial. Nulls and empties are
                    // stripped before counting.
                    if (product.quantity > serialNumbersCount)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes every null and empty entry in place, then lowercases the rest. Whitespace-only
        /// entries are kept. For example, [null, "", "AB1"] becomes ["ab1"].
        /// </summary>
        private static void ClearSerialNumber(IGetProduct product)
        {
            if (product.serial_numbers == null)
                return;

            while (product.serial_numbers.Contains(null))
            {
                product.serial_numbers.Remove(null);
            }

            while (product.serial_numbers.Contains(string.Empty))
            {
                product.serial_numbers.Remove(string.Empty);
            }

            for (int i = 0; i < product.serial_numbers.Count(); i++)
                product.serial_numbers[i] = product.serial_numbers[i].ToLower();
        }

        /// <summary>
        /// Works like ClearSerialNumber, but on the codes list. Because codes are lowercased here,
        /// GetProdukt and the aggregate lookups match case-insensitively.
        /// </summary>
        private static void ClearProduct(IGetProduct product)
        {
            if (product.codes == null)
                return;

            while (product.codes.Contains(null))
            {
                product.codes.Remove(null);
            }

            while (product.codes.Contains(string.Empty))
            {
                product.codes.Remove(string.Empty);
            }

            for (int i = 0; i < product.codes.Count(); i++)
                product.codes[i] = product.codes[i].ToLower();
        }

        /// <summary>
        /// Only verify types keep their progress in local storage. Packing and serial assignment
        /// are not resumed.
        /// </summary>
        private static bool IsSaveTyp(SaveStateTypes typ)
        {
            if (typ == SaveStateTypes.Verify)
                return true;

            if (typ == SaveStateTypes.MmVerifyIssuance)
                return true;

            if (typ == SaveStateTypes.MmVerifyAcceptance)
                return true;

            if (typ == SaveStateTypes.PzVerify)
                return true;

            if (typ == SaveStateTypes.PwVerify)
                return true;

            if (typ == SaveStateTypes.PxVerify)
                return true;

            if (typ == SaveStateTypes.RwVerify)
                return true;

            if (typ == SaveStateTypes.RxVerify)
                return true;

            // Returns, Stocktaking, Package, SerialNumber, No and the plain document modes all
            // reach this point.
            return false;
        }

        /// <summary>
        /// Uploads one package photo for the order as base64 and returns true on success, or false
        /// after logging and showing the error. Config and the event log come from
        /// DependencyService, not from the instance fields, and a non-numeric orderId throws inside
        /// the try, so it ends on the connection-error path.
        /// </summary>
        public async Task<bool> SendProductsPackagePictureToOrdersImagesApi(string orderId, byte[] imgSource, string fileNamePrefix)
        {
            Error error = null;
            IConfig config = DependencyService.Get<IConfig>();
            IEventLogSqlHelper eventLogSqlHelper = DependencyService.Get<IEventLogSqlHelper>();

            try
            {
                Session session = new Session(config.User, config.Password, config.PanelName, 60);

                OrdersImagesApi ordersImagesApi = new OrdersImagesApi(session);

                InsertRequest insertRequest = new InsertRequest();
                // Callers pass the panel's order number (DocumentNr), which parses as an int even
                // when the order was opened by a parcel number.
                InsertParams insertParams = new InsertParams() 
                { 
                    userName = config.UserName,
                    order = new InsertOrder()
                    {
                        orderSerialNumber = int.Parse(orderId)
                    }
                };

                List<InsertImages> images = new List<InsertImages>();
                InsertImages image = new InsertImages();
                // The image name is the prefix followed by the server time in parentheses,
                // formatted as year-month-day and hours:minutes.
                DateTime serverTime = await session.ServerTime();
                // The image name carries the server time rather than the device time, so the
                // timestamp does not depend on the handheld's clock.
                image.name = $"{fileNamePrefix}({serverTime.ToString("yyyy-MM-dd HH:mm")})";
                image.source = Convert.ToBase64String(imgSource);
                image.type = OrdersImageTypes.package;

                images.Add(image);
                insertParams.images = images;

                insertParams.settings = new InsertSettings() { sourceType = OrdersImagesInsertSourceType.base64 };
                insertRequest.@params = insertParams;

                InsertResponse response = await ordersImagesApi.Insert(insertRequest);

                // This checks for errors at two levels, the whole request and each image. An error
                // on any image fails the upload.
                if (response.errors is not null && response.errors.faultCode > 0)
                {
                    error = response.errors;
                }

                // When both a request-level error and an image error exist, the image error
                // replaces the first, so its fault text is the one logged and shown.
                var documentResult = response.results?.images?.Where(documentResult => documentResult.errors?.faultCode > 0).FirstOrDefault();

                if (documentResult is not null)
                {
                    error = documentResult.errors;
                }

                if (error is not null)
                {
                    await eventLogSqlHelper.AddEvent(EventCode.scanner_app_warning, $"{error.faultString} - {orderId}", true);
                    await MessageBox.Show(LabelError, error.faultString ?? "", MessageBoxTypes.Error);

                    return false;
                }

                ordersImagesApi = null;
            }
            catch (Exception ex)
            {
                await eventLogSqlHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error);

                return false;
            }

            return true;
        }

        /// <summary>
        /// An MM document maps to issuance or acceptance by direction. Unknown types map to No,
        /// which disables saving.
        /// </summary>
        public static SaveStateTypes ConvertType(StockDocumentTypes stockDocumentTypes, StockDocumentWay documentWay)
        {
            // Only stock document types are mapped here, and mm is the only case split by
            // direction.
            switch (stockDocumentTypes)
            {
                case StockDocumentTypes.mm:
                    if (documentWay == StockDocumentWay.Issuance)
                        return SaveStateTypes.MmVerifyIssuance;
                    else
                        return SaveStateTypes.MmVerifyAcceptance;
                case StockDocumentTypes.pz:
                    return SaveStateTypes.PzVerify;

                case StockDocumentTypes.pw:
                    return SaveStateTypes.PwVerify;

                case StockDocumentTypes.px:
                    return SaveStateTypes.PxVerify;

                case StockDocumentTypes.rw:
                    return SaveStateTypes.RwVerify;

                case StockDocumentTypes.rx:
                    return SaveStateTypes.RxVerify;

                default:
                    return SaveStateTypes.No;
            }
        }
    }
}
