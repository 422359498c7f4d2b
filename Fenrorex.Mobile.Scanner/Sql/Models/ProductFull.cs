/*
 * Holds one product as an SQLite row, built from any of three server response shapes, and derives
 * the display name, description and stock locations for the language and stock taken from the
 * shared config. List data (barcodes per code kind, per-language names and descriptions, stock
 * locations) is not stored directly. Each list property writes itself into a paired JSON string
 * column the first time it is set. Each JSON column rebuilds its list when assigned, which is how
 * rows read back from SQLite get their lists again. ProductFullCustomResolver serializes in both
 * directions and swaps property names for one- or two-letter keys, which shortens the stored
 * strings.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Models.Products;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Sql.Models {
    public class ProductFull : Observable, IIdentifiable {
        /// <summary>
        /// Static, so every instance shares it. Each constructor call assigns it again, so any
        /// instance's getters see the config resolved when that instance was created.
        /// </summary>
        private static IConfig config;

        private int id;
        /// <summary>
        /// Used directly when SQLite materializes rows and chained by the mapping constructors, so
        /// config is resolved before any derived getter runs.
        /// </summary>
        public ProductFull() {
            config = DependencyService.Get<IConfig>();
        }

        /// <summary>
        /// Id 0 leaves the key for SQLite's auto-increment to assign on insert. The code setters
        /// lowercase their input, so this source must supply non-null code_extern, code_fenrorex
        /// and code_producer values. Assigning the list properties here also fills their JSON
        /// columns.
        /// </summary>
        public ProductFull(GetAllProduct product, string panelName) : this() {
            Id = 0;
            PanelName = panelName;
            ProductID = product.id;
            SizeID = product.sizeId;
            SizeName = product.sizeName;
            Name = product.name;
            CodeExtern = product.code_extern;
            CodeFenrorex = product.code_fenrorex;
            CodeProducer = product.code_producer;
            SellByRetail = product.sellByRetail;
            SellByWholesale = product.sellByWholesale;
            InWrapper = product.inWrapper;
            CodeExternBarcodes = product.codeExternalBarcodes;
            CodeFenrorexBarcodes = product.codeFenrorexBarcodes;
            CodeProducerBarcodes = product.codeProducerBarcodes;
            IconPath = product.iconPath;
            NamesLanguage = product.productDescriptionsLangData;
            StockLocations = product.stockLocations;
        }

        /// <summary>
        /// Same mapping as the GetAllProduct constructor, with different source field names. The
        /// icon is read from productIcon.productIconLargeUrl, so productIcon must be present.
        /// </summary>
        public ProductFull(GetSKUByBarcodeProductSku product, string panelName) : this() {
            Id = 0;
            PanelName = panelName;
            ProductID = product.productId;
            SizeID = product.sizeId;
            SizeName = product.sizeName;
            Name = product.productName;
            CodeExtern = product.codeExternal;
            CodeFenrorex = product.codeFenrorex;
            CodeProducer = product.codeProducer;
            SellByRetail = product.sellByRetail;
            SellByWholesale = product.sellByWholesale;
            InWrapper = product.inWrapper;
            CodeExternBarcodes = product.codeExternalBarcodes;
            CodeFenrorexBarcodes = product.codeFenrorexBarcodes;
            CodeProducerBarcodes = product.codeProducerBarcodes;
            IconPath = product.productIcon.productIconLargeUrl;
            NamesLanguage = product.productDescriptionsLangData;
            StockLocations = product.stockLocations;
        }

        /// <summary>
        /// Leaves barcodes, language data and stock locations unset, so their JSON columns stay
        /// empty. Prices and TypeOnDocument are marked Ignore, so they live only in memory and are
        /// lost once the row is stored and read back.
        /// </summary>
        public ProductFull(GetProductsFromDocumentProducts product, string panelName) : this() {
            Id = 0;
            PanelName = panelName;
            ProductID = product.product;
            SizeID = product.size;
            SizeName = product.sizeName;
            Name = product.name;
            CodeExtern = product.sizeCodeExternal;
            CodeFenrorex = product.CodeFenrorex;
            CodeProducer = product.sizeCodeProducer;
            PriceGross = product.productPurchasePriceGross;
            PriceNet = product.productPurchasePriceNet;
            TypeOnDocument = product.typeOnDocument;
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement, SQLite.NotNull]
        public int Id {
            get { return id; }
            set { SetProperty(ref id, value); }
        }
        private string panelName;
        [SQLite.NotNull]
        public string PanelName {
            get { return panelName; }
            set { SetProperty(ref panelName, value); }
        }
        private int productID;
        /// <summary>
        /// The index is non-unique, so several rows may share one product id, such as different
        /// sizes or different panels.
        /// </summary>
        [SQLite.NotNull, SQLite.Indexed(Unique = false)]
        public int ProductID {
            get { return productID; }
            set { SetProperty(ref productID, value); }
        }
        private string sizeID;
        [SQLite.NotNull]
        public string SizeID {
            get { return sizeID; }
            set { SetProperty(ref sizeID, value); }
        }
        private string sizeName;
        public string SizeName {
            get { return sizeName; }
            set { SetProperty(ref sizeName, value); }
        }
        private string name;
        /// <summary>
        /// Ignored by SQLite, so rows read back have a null Name. NameLanguage then relies on
        /// NamesLanguageJson to rebuild the names.
        /// </summary>
        [SQLite.Ignore]
        public string Name {
            get { return name; }
            set { SetProperty(ref name, value); }
        }
        private string nameLanguage;
        [SQLite.Ignore]
        public string NameLanguage {
            // Temporary products (before delivery) always show the raw Name, without lookup or caching.
            get {
                if (TypeOnDocument == GetProductsFromDocumentTypeOnDocument.temporaryProduct)
                    return name;

                // The first lookup result is cached. Later changes to NamesLanguage or to
                // config.Language do not refresh it.
                if (nameLanguage != null)
                    return nameLanguage;

                // Returns empty without caching, so a list assigned later is still picked up.
                if (NamesLanguage == null)
                    return string.Empty;

                var langId = config.Language;
                // Example: with Language 2 and entries {1,"Bolt"} and {2,"Śruba"}, the result is
                // "Śruba". With no entry for the language, the result falls back to Name. If Name
                // is also null, nothing is cached and the next call looks up again.
                nameLanguage = NamesLanguage.Where(x => x.langId == langId).Select(x => x.name).FirstOrDefault();
                if (nameLanguage == null)
                    nameLanguage = Name;

                return nameLanguage;
            }
        }
        private string descriptionLanguage;
        [SQLite.Ignore]
        public string DescriptionLanguage {
            // Not cached, so each call repeats the lookup. When the language has no entry it
            // returns null, with no fallback as NameLanguage has.
            get {
                if (NamesLanguage == null)
                    return string.Empty;

                var langId = config.Language;
                descriptionLanguage = NamesLanguage.Where(x => x.langId == langId).Select(x => x.description).FirstOrDefault();

                return descriptionLanguage;
            }
        }
        private string locationOnStock;
        [SQLite.Ignore]
        public string LocationOnStock {
            get {
                // The cached value is reused. A null result from a stock with no matching entry is
                // not cached, so the lookup repeats on the next call.
                if (locationOnStock != null)
                    return locationOnStock;

                if (stockLocations == null)
                    return string.Empty;

                // Only the first location whose stockId equals the configured stock is used.
                locationOnStock = stockLocations.Where(stockLocation => stockLocation.stockId == config.StockId)
                    .Select(stockLocation => stockLocation.stockLocationTextId)
                    .FirstOrDefault();
                if (!string.IsNullOrEmpty(locationOnStock)) {
                    // Strips the stock prefix. Example: StockId 3 turns "M3\A-01-02" into
                    // "A-01-02". Text without that prefix passes through unchanged.
                    locationOnStock = locationOnStock.Replace($"M{config.StockId}\\", "");
                }

                return locationOnStock;
            }
        }
        private string locationWithCodeOnStock;
        [SQLite.Ignore]
        public string LocationWithCodeOnStock {
            get {
                if (locationWithCodeOnStock != null)
                    return locationWithCodeOnStock;

                if (stockLocations == null)
                    return string.Empty;

                // Takes the first matching location's text id and code together, so the two always
                // come from the same entry.
                var locationData = stockLocations.Where(stockLocation => stockLocation.stockId == config.StockId)
                    .Select(stockLocation => new { stockLocation.stockLocationTextId, stockLocation.stockLocationCode })
                    .FirstOrDefault();
                if (locationData != null) {
                    // Example: StockId 3, text "M3\A-01" and code "X9" give "A-01 (X9)". A blank
                    // code gives just "A-01". With no match the field stays null, so the getter
                    // returns null and the next call looks up again.
                    locationWithCodeOnStock = locationData.stockLocationTextId.Replace($"M{config.StockId}\\", "") + (string.IsNullOrWhiteSpace(locationData.stockLocationCode) ? "" : $" ({locationData.stockLocationCode})");
                }

                return locationWithCodeOnStock;
            }
        }
        private List<string> additionalLocationsOnStock;
        [SQLite.Ignore]
        public List<string> AdditionalLocationsOnStock {
            get {
                if (additionalLocationsOnStock != null)
                    return additionalLocationsOnStock;

                if (stockLocations == null)
                    return new List<string>();

                // Takes the first matching stock's additional locations and projects their text
                // ids. If there is no match or no additional list, an empty list is cached. A null
                // stockLocations returns a fresh empty list without caching it.
                return additionalLocationsOnStock = stockLocations.Where(stockLocation => stockLocation.stockId == config.StockId)
                    .Select(stockLocation => stockLocation.stockAdditionalLocations)
                    .FirstOrDefault()?
                    .Select(additionalStockLocation => additionalStockLocation.stockAdditionalLocationTextId).ToList()
                    ?? new List<string>();
            }
        }
        private string codeProducer;
        [SQLite.Indexed(Unique = false)]
        public string CodeProducer {
            get { return codeProducer; }
            // Stored lowercased, so queries against this indexed column must compare lowercase
            // values. A null assignment throws at ToLower.
            set { SetProperty(ref codeProducer, value.ToLower()); }
        }
        private string codeFenrorex;
        [SQLite.Indexed(Unique = false)]
        public string CodeFenrorex {
            get { return codeFenrorex; }
            set { SetProperty(ref codeFenrorex, value.ToLower()); }
        }
        [SQLite.Ignore]
        public string CodeFenrorexWithoutUniv {
            get {
                // Works on the already lowercased code. Example: "abc123-uniw" becomes "abc123".
                return codeFenrorex.Replace("-uniw", "");
            }
        }
        private string codeExtern;
        [SQLite.Indexed(Unique = false)]
        public string CodeExtern {
            get { return codeExtern; }
            set { SetProperty(ref codeExtern, value.ToLower()); }
        }
        private decimal sellByRetail;
        public decimal SellByRetail {
            get { return sellByRetail; }
            set { SetProperty(ref sellByRetail, value); }
        }
        private decimal sellByWholesale;
        public decimal SellByWholesale {
            get { return sellByWholesale; }
            set { SetProperty(ref sellByWholesale, value); }
        }
        private int inWrapper;
        public int InWrapper {
            get { return inWrapper; }
            set { SetProperty(ref inWrapper, value); }
        }
        private string iconPath;
        public string IconPath {
            get { return iconPath; }
            set { SetProperty(ref iconPath, value); }
        }
        private List<GetSKUByBarcodeBarcodeType> codeProducerBarcodes;
        [SQLite.Ignore]
        public List<GetSKUByBarcodeBarcodeType> CodeProducerBarcodes {
            get { return codeProducerBarcodes; }
            set {
                // The JSON is written only while the JSON column is blank. Reassigning the list
                // afterwards leaves the stored JSON unchanged, and assigning null does not clear
                // it.
                SetProperty(ref codeProducerBarcodes, value);
                if (string.IsNullOrWhiteSpace(codeProducerBarcodesJson) && value != null) {
                    codeProducerBarcodesJson = JsonConvert.SerializeObject(value, new JsonSerializerSettings() { ContractResolver = ProductFullCustomResolver.Instance, NullValueHandling = NullValueHandling.Ignore });
                }
            }
        }
        private List<GetSKUByBarcodeBarcodeType> codeFenrorexBarcodes;
        [SQLite.Ignore]
        public List<GetSKUByBarcodeBarcodeType> CodeFenrorexBarcodes {
            get { return codeFenrorexBarcodes; }
            set {
                SetProperty(ref codeFenrorexBarcodes, value);
                if (string.IsNullOrWhiteSpace(codeFenrorexBarcodesJson) && value != null) {
                    codeFenrorexBarcodesJson = JsonConvert.SerializeObject(value, new JsonSerializerSettings() { ContractResolver = ProductFullCustomResolver.Instance, NullValueHandling = NullValueHandling.Ignore });
                }
            }
        }
        private List<GetSKUByBarcodeBarcodeType> codeExternBarcodes;
        [SQLite.Ignore]
        public List<GetSKUByBarcodeBarcodeType> CodeExternBarcodes {
            get { return codeExternBarcodes; }
            set {
                SetProperty(ref codeExternBarcodes, value);
                if (string.IsNullOrWhiteSpace(codeExternBarcodesJson) && value != null) {
                    codeExternBarcodesJson = JsonConvert.SerializeObject(value, new JsonSerializerSettings() { ContractResolver = ProductFullCustomResolver.Instance, NullValueHandling = NullValueHandling.Ignore });
                }
            }
        }
        private string codeProducerBarcodesJson;
        /// <summary>
        /// Indexed non-unique, so queries can filter on the raw JSON text.
        /// </summary>
        [SQLite.Indexed(Unique = false)]
        public string CodeProducerBarcodesJson {
            get { return codeProducerBarcodesJson; }
            set {
                SetProperty(ref codeProducerBarcodesJson, value);
                // The list is rebuilt only when none exists yet. This is the path SQLite takes
                // when it fills the column of a loaded row. The list's own change notification is
                // not raised here.
                if (codeProducerBarcodes == null && !string.IsNullOrWhiteSpace(value)) {
                    codeProducerBarcodes = JsonConvert.DeserializeObject<List<GetSKUByBarcodeBarcodeType>>(value, new JsonSerializerSettings() { ContractResolver = ProductFullCustomResolver.Instance, NullValueHandling = NullValueHandling.Ignore });
                }
            }
        }
        private string codeFenrorexBarcodesJson;
        [SQLite.Indexed(Unique = false)]
        public string CodeFenrorexBarcodesJson {
            get { return codeFenrorexBarcodesJson; }
            set {
                SetProperty(ref codeFenrorexBarcodesJson, value);
                if (codeFenrorexBarcodes == null && !string.IsNullOrWhiteSpace(value)) {
                    codeFenrorexBarcodes = JsonConvert.DeserializeObject<List<GetSKUByBarcodeBarcodeType>>(value, new JsonSerializerSettings() { ContractResolver = ProductFullCustomResolver.Instance, NullValueHandling = NullValueHandling.Ignore });
                }
            }
        }
        private string codeExternBarcodesJson;
        [SQLite.Indexed(Unique = false)]
        public string CodeExternBarcodesJson {
            get { return codeExternBarcodesJson; }
            set {
                SetProperty(ref codeExternBarcodesJson, value);
                if (codeExternBarcodes == null && !string.IsNullOrWhiteSpace(value)) {
                    codeExternBarcodes = JsonConvert.DeserializeObject<List<GetSKUByBarcodeBarcodeType>>(value, new JsonSerializerSettings() { ContractResolver = ProductFullCustomResolver.Instance, NullValueHandling = NullValueHandling.Ignore });
                }
            }
        }
        private List<GetSKUByBarcodeProductDescriptionsLangData> namesLanguage;
        [SQLite.Ignore]
        public List<GetSKUByBarcodeProductDescriptionsLangData> NamesLanguage {
            get { return namesLanguage; }
            set {
                SetProperty(ref namesLanguage, value);
                if (string.IsNullOrWhiteSpace(namesLanguageJson) && value != null) {
                    namesLanguageJson = JsonConvert.SerializeObject(value, new JsonSerializerSettings() { ContractResolver = ProductFullCustomResolver.Instance, NullValueHandling = NullValueHandling.Ignore });
                }
            }
        }
        private string namesLanguageJson;
        public string NamesLanguageJson {
            get { return namesLanguageJson; }
            set {
                SetProperty(ref namesLanguageJson, value);
                // Rebuilds the language data that NameLanguage and DescriptionLanguage read for
                // loaded rows, since Name itself is not persisted.
                if (namesLanguage == null && !string.IsNullOrWhiteSpace(value)) {
                    namesLanguage = JsonConvert.DeserializeObject<List<GetSKUByBarcodeProductDescriptionsLangData>>(value, new JsonSerializerSettings() { ContractResolver = ProductFullCustomResolver.Instance, NullValueHandling = NullValueHandling.Ignore });
                }
            }
        }
        private List<GetSKUByBarcodeStockLocations> stockLocations;
        [SQLite.Ignore]
        public List<GetSKUByBarcodeStockLocations> StockLocations {
            get { return stockLocations; }
            set {
                SetProperty(ref stockLocations, value);
                if (string.IsNullOrWhiteSpace(stockLocationsJson) && value != null) {
                    stockLocationsJson = JsonConvert.SerializeObject(value, new JsonSerializerSettings() { ContractResolver = ProductFullCustomResolver.Instance, NullValueHandling = NullValueHandling.Ignore });
                }
            }
        }
        private string stockLocationsJson;
        public string StockLocationsJson {
            get { return stockLocationsJson; }
            set {
                SetProperty(ref stockLocationsJson, value);
                // Rebuilds the stock locations that the location getters read. Because those
                // getters cache their results, this must happen before their first call.
                if (stockLocations == null && !string.IsNullOrWhiteSpace(value)) {
                    stockLocations = JsonConvert.DeserializeObject<List<GetSKUByBarcodeStockLocations>>(value, new JsonSerializerSettings() { ContractResolver = ProductFullCustomResolver.Instance, NullValueHandling = NullValueHandling.Ignore });
                }
            }
        }
        /// <summary>
        /// TypeOnDocument, PriceGross and PriceNet are set only by the document-products
        /// constructor and are never persisted.
        /// </summary>
        [SQLite.Ignore]
        public GetProductsFromDocumentTypeOnDocument TypeOnDocument { get; set; }
        [SQLite.Ignore]
        public decimal? PriceGross { get; set; }
        [SQLite.Ignore]
        public decimal? PriceNet { get; set; }
    }

    /// <summary>
    /// The same resolver both writes and reads the stored JSON, so renaming any key here makes rows
    /// already stored unreadable for that field. Keys only need to be unique within one type, so
    /// "l" is used in two different types.
    /// </summary>
    public class ProductFullCustomResolver : DefaultContractResolver {
        /// <summary>
        /// A single shared instance lets Json.NET reuse the contracts it caches per type, instead
        /// of rebuilding them for every conversion.
        /// </summary>
        public static readonly ProductFullCustomResolver Instance = new ProductFullCustomResolver();

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
            // The base class builds the default property first. Only the name is then replaced,
            // and any property not listed keeps its default name.
            var property = base.CreateProperty(member, memberSerialization);

            if(property.DeclaringType == typeof(GetSKUByBarcodeBarcodeType)) {
                if(property.PropertyName.Equals("barcodeType")) {
                    property.PropertyName = "b";
                } else if (property.PropertyName.Equals("value")) {
                    property.PropertyName = "v";
                }
            } else if(property.DeclaringType == typeof(GetSKUByBarcodeStockLocations)) {
                if(property.PropertyName.Equals("stockId")) {
                    property.PropertyName = "s";
                } else if(property.PropertyName.Equals("stockLocationId")) {
                    property.PropertyName = "l";
                } else if (property.PropertyName.Equals("stockLocationTextId")) {
                    property.PropertyName = "t";
                } else if (property.PropertyName.Equals("stockLocationCode")) {
                    property.PropertyName = "c";
                } else if (property.PropertyName.Equals("stockAdditionalLocations")) {
                    property.PropertyName = "sa";
                }
            } else if(property.DeclaringType == typeof(GetSKUByBarcodeStockLocationsAdditional)) {
                if(property.PropertyName.Equals("stockAdditionalLocationId")) {
                    property.PropertyName = "la";
                } else if (property.PropertyName.Equals("stockAdditionalLocationTextId")) {
                    property.PropertyName = "ta";
                } else if (property.PropertyName.Equals("stockAdditionalLocationCode")) {
                    property.PropertyName = "ca";
                }
            } else if(property.DeclaringType == typeof(GetSKUByBarcodeProductDescriptionsLangData)) {
                if (property.PropertyName.Equals("langId")) {
                    property.PropertyName = "l";
                } else if (property.PropertyName.Equals("name")) {
                    property.PropertyName = "n";
                } else if (property.PropertyName.Equals("description")) {
                    property.PropertyName = "d";
                }
            }

            return property;
        }
    }
}
