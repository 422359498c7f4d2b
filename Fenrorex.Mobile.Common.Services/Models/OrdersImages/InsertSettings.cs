/*
 * Upload settings holding only the source type. The source type is handled by its own enum
 * converter subclass rather than the default enum handling.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class InsertSettings : Observable
    {
        private OrdersImagesInsertSourceType _sourceType;

        [JsonConverter(typeof(OrdersImagesInsertSourceTypeJsonConverter))]
        public OrdersImagesInsertSourceType sourceType
        {
            get { return _sourceType; }
            set { SetProperty(ref _sourceType, value); }
        }
    }
}
