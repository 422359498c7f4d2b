/*
 * Turns save-state records from four sources into one row type: a stored SaveState, stocktaking
 * products, document products, or location products. Each constructor copies the fields it needs
 * and lower-cases Code, and product details end up in ProductExtensions. The static Convert
 * overloads wrap a whole list with the matching constructor and return it sorted by
 * ProductExtensions.Name, then Code. The stocktaking overload first merges rows that share a
 * barcode and adds up their quantities. A null list gives null, and a null element throws
 * ArgumentFenrorexException.
 */
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Common.Services.Models.Locations;

using SQLite;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrorex.Mobile.Scanner.Common;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    /// <summary>
    /// Klasa rozszerzająca <see cref="SaveState"/>
    /// </summary>
    [Table("SaveState")]
    public class SaveStateExtend : SaveState
    {
        /// <summary>
        /// Message shared by every constructor when its argument is null.
        /// </summary>
        private const string _ArgumentExceptionMsg = "Required parameter.";

        /// <summary>
        /// Dodatkowe informacje na temat produktu
        /// </summary>
        public ProductExtensions ProductExtensions { get; }

        /// <summary>
        /// Ścieżka wraz z kodem lokalizacji
        /// </summary>
        public string LocationPathCode
        {
            get
            {
                // Path "A/B" with code "01" gives "A/B (01)"; with a null or empty code only
                // LocationPath is returned, which may itself be null.
                if (!string.IsNullOrEmpty(LocationCode))
                    return $"{ LocationPath } ({ LocationCode })";

                return LocationPath;
            }
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="item"><see cref="SaveState"/></param>
        public SaveStateExtend(SaveState item)
        {
            // A null record is rejected with the parameter name, rather than failing on the first
            // field read.
            if (item == null)
                throw new ArgumentFenrorexException(_ArgumentExceptionMsg, nameof(item));

            Added = item.Added;
            // Lower-cased like the codes built by the other constructors, so codes from different
            // sources can be compared directly.
            Code = item.Code.ToLower();
            CreationDate = item.CreationDate;
            DocumentCode = item.DocumentCode;
            Extension = item.Extension;
            Id = item.Id;
            PanelName = item.PanelName;
            Quantity = item.Quantity;
            Type = item.Type;
            LocationId = item.LocationId;
            LocationCode = item.LocationCode;
            LocationPath = item.LocationPath;

            // Extension holds ProductExtensions as JSON; when it is null an empty instance is
            // used, so the sort in Convert can still read Name.
            if (item.Extension != null)
                ProductExtensions = JsonConvert.DeserializeObject<ProductExtensions>(item.Extension);
            else
                ProductExtensions = new ProductExtensions();
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="item"><see cref="GetStocktakingProduct"/></param>
        public SaveStateExtend(GetStocktakingProduct item)
        {
            if (item == null)
                throw new ArgumentFenrorexException(_ArgumentExceptionMsg, nameof(item));

            Added = item.added;
            Code = item.code.ToLower();
            CreationDate = item.creation_date;
            Quantity = item.quantity;
            // Only the code, quantity and flags come from the server row; Extension and the
            // location fields are left unset.
            Type = SaveStateTypes.Stocktaking;
            ProductExtensions = new ProductExtensions();

            // Without an id, Code stays the lower-cased barcode and CodeFenrorex stays unset.
            if (item.id.HasValue)
            {
                // For id 123 and size_id "5" this gives "123-5"; size "0" or "uniw" drops the
                // suffix and gives "123", and a size "XL" gives "123-xl".
                ProductExtensions.CodeFenrorex = $"{ item.id }{(item.size_id == "0" || item.size_id == "uniw" ? "" : "-" + item.size_id)}".ToLower();
                Code = ProductExtensions.CodeFenrorex;
            }
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="item"><see cref="GetProductsFromDocumentProducts"/></param>
        public SaveStateExtend(GetProductsFromDocumentProducts item)
        {
            if (item == null)
                throw new ArgumentFenrorexException(_ArgumentExceptionMsg, nameof(item));

            // These rows always count as added, and Type marks them as coming from a PZ document.
            Added = true;
            // Here Code comes from the product code without the universal size suffix. The full
            // code is kept separately in CodeFenrorex.
            Code = item.CodeFenrorexWithoutUniv.ToLower();
            Quantity = item.quantity;
            Type = SaveStateTypes.Pz;

            LocationId = item.locationId;
            LocationCode = item.locationCode;
            // A clear-location id is shown with the fixed LocationHelper label instead of the path
            // sent for it.
            LocationPath = LocationHelper.IsClearLocation(item.locationId) ? LocationHelper.LabelClearLocation : item.locationPath;

            // Product details are kept only in this object; Extension is not filled, so they exist
            // in JSON only if written back elsewhere.
            ProductExtensions = new ProductExtensions()
            {
                Name = item.name,
                CodeFenrorex = item.CodeFenrorex.ToLower(),
                TypeOnDocument = item.typeOnDocument,
                CodeExtern = item.sizeCodeExternal,
                CodeProducer = item.sizeCodeProducer,
                SizeId = item.size,
                SizeName = item.sizeName,
                ProductId = item.product,
                PriceGross = item.productPurchasePriceGross,
                PriceNet = item.productPurchasePriceNet,
            };
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="item"><see cref="GetLocationsProduct"/></param>
        public SaveStateExtend(GetLocationsProduct item)
        {
            if (item == null)
                throw new ArgumentFenrorexException(_ArgumentExceptionMsg, nameof(item));

            Added = true;
            // Only code and quantity are set; name, location and Extension stay unset.
            Type = SaveStateTypes.No;

            // Same id-size format as the stocktaking constructor, so both sources produce equal
            // codes for the same product and size.
            ProductExtensions = new ProductExtensions
            {
                CodeFenrorex = $"{ item.productId }{(item.sizeId == "0" || item.sizeId == "uniw" ? "" : "-" + item.sizeId)}".ToLower()
            };
            Code = ProductExtensions.CodeFenrorex;
            Quantity = item.quantity;
        }

        /// <summary>
        /// Konwertuje listę <see cref="SaveState" /> na listę <see cref="SaveStateExtend" />
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static IEnumerable<SaveStateExtend> Convert(IEnumerable<SaveState> list)
        {
            // Null in gives null out, not an empty sequence; callers must check.
            if (list == null)
                return null;

            var newList = new List<SaveStateExtend>();
            foreach (var item in list)
                newList.Add(new SaveStateExtend(item));

            // OrderBy is deferred, so the sort runs again each time the result is enumerated.
            return newList
                .OrderBy(x => x.ProductExtensions.Name)
                .ThenBy(x => x.Code);
        }

        /// <summary>
        /// Konwertuje listę <see cref="GetStocktakingProduct" /> na listę <see cref="SaveStateExtend" />
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static IEnumerable<SaveStateExtend> Convert(IEnumerable<GetStocktakingProduct> list)
        {
            // As with the other overloads, null passes straight through.
            if (list == null)
                return null;

            // Grupowanie listy po kodzie kreskowym (w celu zliczenia ilości dla kodów kreskowych)
            var productList = (
                list
                    .GroupBy(x => x.code.ToLower())
                    .Select(g => new GetStocktakingProduct()
                    {
                        code = g.Key,
                        quantity = g.Sum(x => x.quantity),
                        added = true,
                        id = g.First().id,
                        size_id = g.First().size_id
                    })
                );

            // Rows "ABC" with 2 and "abc" with 3 become one row "abc" with 5; id and size_id come
            // from the first row of the group, and creation_date is not carried over.
            var newList = new List<SaveStateExtend>();
            foreach (var item in productList)
                newList.Add(new SaveStateExtend(item));

            return newList
                .OrderBy(x => x.ProductExtensions.Name)
                .ThenBy(x => x.Code);
        }

        /// <summary>
        /// Konwertuje listę <see cref="GetProductsFromDocumentProducts" /> na listę <see cref="SaveStateExtend" />
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static IEnumerable<SaveStateExtend> Convert(IEnumerable<GetProductsFromDocumentProducts> list)
        {
            // Null in gives null out.
            if (list == null)
                return null;

            var newList = new List<SaveStateExtend>();
            foreach (var item in list)
                newList.Add(new SaveStateExtend(item));

            // Sorted by product name first; these rows always carry a Name from the document.
            return newList
                .OrderBy(x => x.ProductExtensions.Name)
                    .ThenBy(x => x.Code);
        }

        /// <summary>
        /// Konwertuje listę <see cref="GetLocationsProduct" /> na listę <see cref="SaveStateExtend" />
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static IEnumerable<SaveStateExtend> Convert(IEnumerable<GetLocationsProduct> list)
        {
            // Null in gives null out.
            if (list == null)
                return null;

            var newList = new List<SaveStateExtend>();
            foreach (var item in list)
                newList.Add(new SaveStateExtend(item));

            // Name is never set by this constructor, so rows are ordered by whatever that default
            // is and then by Code.
            return newList
                .OrderBy(x => x.ProductExtensions.Name)
                    .ThenBy(x => x.Code);
        }
    }
}
