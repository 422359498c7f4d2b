/*
 * One counted item in a stocktaking: an optional product id, a size, a decimal quantity, the
 * scanned code, a creation date and an added flag.
 */
using System;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetStocktakingProduct : Observable
    {
        private int? _id;
        private string _size_id;
        /// <summary>
        /// Decimal lets fractional counts such as 0.75 pass through exactly.
        /// </summary>
        private decimal _quantity;
        private string _code;
        /// <summary>
        /// DateTime is non-nullable, so this holds DateTime.MinValue until set;
        /// DateTimeJsonConverter handles its JSON form.
        /// </summary>
        private DateTime _creation_date;
        private bool _added;


        public int? id
        {
            get => _id; set => SetProperty(ref _id, value);
        }
        public string size_id
        {
            get => _size_id; set => SetProperty(ref _size_id, value);
        }
        public decimal quantity
        {
            get => _quantity; set => SetProperty(ref _quantity, value);
        }
        public string code
        {
            get => _code; set => SetProperty(ref _code, value);
        }
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime creation_date
        {
            get => _creation_date; set => SetProperty(ref _creation_date, value);
        }
        public bool added
        {
            get => _added; set => SetProperty(ref _added, value);
        }
    }
}
