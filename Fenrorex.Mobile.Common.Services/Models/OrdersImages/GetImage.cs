/*
 * Full record for one order image. It holds an id, a type, the creation time, an operator name,
 * the image content as Base64 text, an optional pixel size and a name. It arrives inside GetResult
 * for a single-image request.
 */
using System;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class GetImage : Observable
    {
        private int _id;

        private OrdersImageTypes _type;

        private DateTime _createDate;

        private string _operator;

        private string _base64;

        /// <summary>
        /// Width and height are nullable, so a missing size stays null instead of reading as 0
        /// pixels.
        /// </summary>
        private int? _width;

        private int? _height;

        private string _name;

        public int id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        /// <summary>
        /// The type is handled by the OrdersImageTypes converter subclass. InsertImages.type uses
        /// the same converter, so uploads and downloads share one mapping.
        /// </summary>
        [JsonConverter(typeof(OrdersImageGetImageTypesJsonConverter))]
        public OrdersImageTypes type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }

        /// <summary>
        /// createDate is read and written by the shared DateTimeJsonConverter instead of the
        /// default date handling.
        /// </summary>
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime createDate
        {
            get { return _createDate; }
            set { SetProperty(ref _createDate, value); }
        }

        /// <summary>
        /// The @ escapes the C# keyword operator, so the member is named operator.
        /// </summary>
        public string @operator
        {
            get { return _operator; }
            set { SetProperty(ref _operator, value); }
        }

        public string base64
        {
            get { return _base64; }
            set { SetProperty(ref _base64, value); }
        }

        public int? width
        {
            get { return _width; }
            set { SetProperty(ref _width, value); }
        }

        public int? height
        {
            get { return _height; }
            set { SetProperty(ref _height, value); }
        }

        public string name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
    }
}
