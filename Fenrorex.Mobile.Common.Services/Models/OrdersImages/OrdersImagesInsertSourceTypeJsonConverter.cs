/*
 * Binds the generic enum converter to OrdersImagesInsertSourceType for InsertSettings.sourceType.
 */
using Fenrorex.Mobile.Common.Json;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class OrdersImagesInsertSourceTypeJsonConverter : EnumJsonConverter<OrdersImagesInsertSourceType>
    {
        public OrdersImagesInsertSourceTypeJsonConverter()
        {
        }
    }
}
