/*
 * Binds EnumJsonConverter to StockDocumentPriceType for JsonConverter attributes; adds no members.
 */
using Fenrorex.Mobile.Common.Json;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common
{
    public class StockDocumentPriceTypeJsonConverter : EnumJsonConverter<StockDocumentPriceType>
    {
    }
}
