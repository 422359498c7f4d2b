/*
 * One image to upload to an order: its type, the source content as a string, and a name. The way
 * the source is read goes with the sourceType in InsertSettings.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class InsertImages : Observable
    {
        private OrdersImageTypes _type;

        private string _source;

        private string _name;

        /// <summary>
        /// This uses the same converter as GetImage.type, so the type has one mapping on upload and
        /// download.
        /// </summary>
        [JsonConverter(typeof(OrdersImageGetImageTypesJsonConverter))]
        public OrdersImageTypes type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }

        public string source
        {
            get { return _source; }
            set { SetProperty(ref _source, value); }
        }

        public string name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
    }
}
