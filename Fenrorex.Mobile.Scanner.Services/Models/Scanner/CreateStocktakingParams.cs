/*
 * Params for creating a stocktaking: a stock_id string and a creation_date.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;
using System;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class CreateStocktakingParams : Observable
    {
        #region stock_id

        private string _stock_id;
        public string stock_id
        {
            get => _stock_id;
            set => SetProperty(ref _stock_id, value);
        }

        #endregion
        #region creation_date

        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue, and Newtonsoft.Json reads and
        /// writes it through DateTimeJsonConverter instead of its default date handling.
        /// </summary>
        private DateTime _creation_date;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime creation_date
        {
            get => _creation_date;
            set => SetProperty(ref _creation_date, value);
        }

        #endregion
    }
}
