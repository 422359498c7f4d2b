/*
 * Holds product details as shown on a stock document, serialized with Newtonsoft.Json. Computed
 * code properties are marked JsonIgnore, so only the raw codes are serialized. Products that exist
 * only on the document display a localized label in place of their code.
 */
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Sql.Models
{
    public class ProductExtensions
    {
        /// <summary>
        /// Looked up through Loc.ByKeyDefault on every read, falling back to the given default text
        /// when the key has no translation.
        /// </summary>
        public string LabeltTemporaryProduct => Loc.ByKeyDefault("TowarUtworzonyNaDokumencieNieZostalJeszczeDodanyDoBazySklepu", "Towar utworzony na dokumencie, nie został jeszcze dodany do bazy sklepu");

        public int ProductId { get; set; }
        public string SizeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string SizeName { get; set; }
        public string LocationOnStock { get; set; }
        public string IconPath { get; set; }
        public string CodeProducer { get; set; }
        public string CodeFenrorex { get; set; }

        [JsonIgnore]
        public string CodeFenrorexWithoutUniv => CodeFenrorex?.Replace("-uniw", "");

        /// <summary>
        /// For example, with TypeOnDocument set to temporaryProduct this returns the label;
        /// otherwise "ab1-uniw" becomes "ab1". Nothing here lowercases CodeFenrorex, so an
        /// uppercase "-UNIW" would stay in the displayed code.
        /// </summary>
        [JsonIgnore]
        public string CodeFenrorexToDisplay => TypeOnDocument == GetProductsFromDocumentTypeOnDocument.temporaryProduct
            ? LabeltTemporaryProduct
            : CodeFenrorexWithoutUniv;
        public string CodeExtern { get; set; }
        public GetProductsFromDocumentTypeOnDocument TypeOnDocument { get; set; }

        public decimal? PriceGross { get; set; }
        public decimal? PriceNet { get; set; }
    }
}
