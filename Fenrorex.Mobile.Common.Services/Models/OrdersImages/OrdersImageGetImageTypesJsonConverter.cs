/*
 * Binds the generic enum converter to OrdersImageTypes; GetImage and InsertImages both use it.
 */
using Fenrorex.Mobile.Common.Json;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class OrdersImageGetImageTypesJsonConverter : EnumJsonConverter<OrdersImageTypes>
    {
        public OrdersImageGetImageTypesJsonConverter()
        {
        }
    }
}
