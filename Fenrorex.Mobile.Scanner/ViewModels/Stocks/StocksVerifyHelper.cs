/*
 * Builds the list of items to verify on a stock document and matches scanned codes to those items.
 * Init splits the API items by type: existing products pass through UpdateAndGetProductDatabase,
 * temporary ones get a ProductFull built from the API data, and both are grouped by product and
 * size into GetOrderProductExtend entries stored in VerifyProducts. GetProdukt searches that list,
 * so it relies on Init having run. The base OrdersHelper gets an empty order list, and the label
 * and visibility properties follow the save-state type and the working document's price type.
 */
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Controls;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.ViewModels.Orders;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    /// <summary>
    /// Stock-document variant of the order helper whose items come from the document's API product
    /// list instead of order products.
    /// </summary>
    public class StocksVerifyHelper : OrdersHelper
    {
        #region Private fields

        /// <summary>
        /// API items passed to the constructor. The constructor rejects null, and Init reads this
        /// list twice, once for each item type.
        /// </summary>
        private readonly IEnumerable<GetProductsFromDocumentProducts> productListFromApi;

        #endregion

        #region View - Labels

        /// <summary>
        /// Nagłówek listy towarów na dokumencie
        /// </summary>
        public string LabelListProductsOnDocument => Loc.ByKeyDefault("ListaTowarow", "Lista towarów");

        /// <summary>
        /// Nazwa przycisku oznaczania towaru jako zweryfikowany
        /// </summary>
        public string LabelBeforeButton => Loc.ByKeyDefault("OznaczTowarJakoZweryfikowany", "Oznacz towar jako zweryfikowany");

        /// <summary>
        /// Nazwa przycisku oznaczania towaru jako niezweryfikowany
        /// </summary>
        public string LabelAfterButton => Loc.ByKeyDefault("OznaczTowarJakoNieZweryfikowany", "Oznacz towar jako niezweryfikowany");

        /// <summary>
        /// Label dla ceny towaryu - pole edytowalne, dla netto
        /// </summary>
        public string LabelProductPriceNet => Loc.ByKeyDefault("CenaJednZakupuNetto", "Cena jedn. zakupu netto");

        /// <summary>
        /// Label dla ceny towaru - pole edytowalne, dla brutto
        /// </summary>
        public string LabelProductPriceGross => Loc.ByKeyDefault("CenaJednZakupuBrutto", "Cena jedn. zakupu brutto");

        #endregion View - Labels

        public DocumentProductOperationTypes Type => DocumentProductOperationTypes.Stock;

        /// <summary>
        /// True only for the PW, PX and PZ verify types and for both MM verify types (acceptance
        /// and issuance).
        /// </summary>
        public bool IsLocationAssignEnable =>
               _type == SaveStateTypes.PwVerify
            || _type == SaveStateTypes.PxVerify
            || _type == SaveStateTypes.PzVerify
            || _type == SaveStateTypes.MmVerifyAcceptance
            || _type == SaveStateTypes.MmVerifyIssuance;

        /// <summary>
        /// Null when there is no working document.
        /// </summary>
        public string ProductCurrencyPrice => WorkDocument?.currencyForPurchasePrice;

        /// <summary>
        /// False when there is no working document, so LabelProductPrice then falls back to the net
        /// label.
        /// </summary>
        public bool IsPriceGrossVisible => WorkDocument?.priceType == StockDocumentPriceType.brutto;

        /// <summary>
        /// The label follows the document's price type and shows gross only when priceType is
        /// brutto.
        /// </summary>
        public string LabelProductPrice => IsPriceGrossVisible ? LabelProductPriceGross : LabelProductPriceNet;

        /// <summary>
        /// Show ProductPrice
        /// </summary>
        public bool IsPriceVisible => Config.ShopData.result.panelSettings.isKWSPEnabled
            && (_type == SaveStateTypes.PwVerify || _type == SaveStateTypes.PzVerify);

        /// <summary>
        /// Uses SaveStateTypes.No and resolves the config and event log helper through
        /// DependencyService.
        /// </summary>
        public StocksVerifyHelper(string documentNr, IEnumerable<GetProductsFromDocumentProducts> productList, string helpId)
            : this(documentNr, productList, helpId, SaveStateTypes.No, DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        public StocksVerifyHelper(string documentNr, IEnumerable<GetProductsFromDocumentProducts> productList, string helpId, SaveStateTypes type)
            : this(documentNr, productList, helpId, type, DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        /// <summary>
        /// The base receives an empty order product list, because the items come from productList;
        /// a null productList throws ArgumentFenrorexException.
        /// </summary>
        public StocksVerifyHelper(string documentNr, IEnumerable<GetProductsFromDocumentProducts> productList, string helpId, SaveStateTypes type, IConfig config, IEventLogSqlHelper eventLogSqlHelper) :
            base(documentNr, Enumerable.Empty<GetOrderProduct>(), helpId, type, config, eventLogSqlHelper)
        {
            productListFromApi = productList ?? throw new ArgumentFenrorexException(_ArgumentExceptionMsg, nameof(productList));
        }

        public override async Task Init()
        {
            // Only existingProduct items go through the database update. The result is keyed by
            // API item with its ProductFull as value, and items of any other type are left out.
            var products = await UpdateAndGetProductDatabase(productListFromApi.Where(product => product.typeOnDocument == GetProductsFromDocumentTypeOnDocument.existingProduct));

            // Temporary items skip the database update. Their ProductFull is built straight from the
            // API data, and they join the same collection as the income items so both are grouped
            // together.
            foreach (var product in productListFromApi.Where(product => product.typeOnDocument == GetProductsFromDocumentTypeOnDocument.temporaryProduct))
                products.Add(product, new ProductFull(product, Config.PanelName));

            // An empty API list gives an empty VerifyProducts. Otherwise lines with the same
            // product and size merge into one entry: lines of quantity 2 and 3 give quantity 5 and
            // QuantityReal 5, and the other fields are taken from the first line of the group. The
            // location text is built from path and code, so path "A/1" with code "X" gives "A/1
            // (X)", and if either one is blank only the path is used.
            if (productListFromApi == null || productListFromApi.Count() <= 0)
                VerifyProducts = new List<GetOrderProductExtend>();
            else
                VerifyProducts = products.GroupBy(x => new { x.Key.product, x.Key.size })
                        .Select(g => new GetOrderProductExtend()
                        {
                            id = g.Key.product,
                            size_id = g.Key.size,
                            name = g.First().Value.NameLanguage,
                            Description = g.First().Value.DescriptionLanguage,
                            codes = new List<string> { g.First().Key.CodeFenrorexWithoutUniv },
                            quantity = g.Sum(z => z.Key.quantity),
                            QuantityReal = g.Sum(z => z.Key.quantity),
                            serial_number_config = SerialNumberStatuses.na,
                            unit_fraction = true,
                            OperationType = _type,
                            SizeName = g.First().Value.SizeName,
                            LocationOnStock = g.First().Value.LocationWithCodeOnStock,
                            LocationWithCodeOnStock = !string.IsNullOrWhiteSpace(g.First().Key.locationCode) && !string.IsNullOrWhiteSpace(g.First().Key.locationPath) ? g.First().Key.locationPath + " (" + g.First().Key.locationCode + ")" : g.First().Key.locationPath,
                            AdditionalLocationsOnStock = g.First().Value.AdditionalLocationsOnStock,
                            IsAssignedLocationOnInitialized = !string.IsNullOrEmpty(g.First().Value.LocationOnStock),
                            IconPath = g.First().Value.IconPath,
                            CodeFenrorex = g.First().Value.CodeFenrorex,
                            CodeProducer = g.First().Value.CodeProducer,
                            CodeExtern = g.First().Value.CodeExtern,
                            TypeOnDocument = g.First().Key.typeOnDocument,
                            PriceGross = g.First().Key.productPurchasePriceGross,
                            PriceNet = g.First().Key.productPurchasePriceNet
                        }).ToList();
        }

        /// <summary>
        /// Returns the matching item from VerifyProducts, or null when the code is blank or matches
        /// nothing.
        /// </summary>
        public override async Task<GetOrderProductExtend> GetProdukt(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
                return null;

            // Lowercased once here, so both the temporary-item comparison and the database lookup
            // receive the lowercased code.
            code = code.ToLower();
            // Temporary items are matched first by external or producer code. The comparison uses the
            // code after ToLower, exactly as stored on the item.
            var product = VerifyProducts.FirstOrDefault(product => product.TypeOnDocument == GetProductsFromDocumentTypeOnDocument.temporaryProduct && (product.CodeExtern == code || product.CodeProducer == code));
            // A temporary item that matches is returned without querying the database.
            if (product != null)
                return product;

            // Codes that match no issue item are looked up in the local product database. The item
            // is then found by comparing the product's Fenrorex code with the first entry of
            // codes.
            var localProduct = await DependencyService.Get<IProductsSqlHelper>().GetProductFirst(code, false);
            if (localProduct == null)
                return null;

            // Compares only the first entry of codes, which Init fills from the first API line of
            // each group. Returns null when no item matches.
            return VerifyProducts.FirstOrDefault(product => product.codes[0] == localProduct.CodeFenrorexWithoutUniv);
        }
    }
}
