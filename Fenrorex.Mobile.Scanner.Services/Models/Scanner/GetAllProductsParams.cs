/*
 * Page params for fetching all products, adding fromModificationDate to whatever PageParamsOld
 * carries.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;
using System;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetAllProductsParams : PageParamsOld
    {
        #region fromModificationDate
        
        /// <summary>
        /// A non-nullable DateTime, so if never set it holds DateTime.MinValue and is still
        /// serialised, through DateTimeJsonConverter.
        /// </summary>
        private DateTime _fromModificationDate;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime fromModificationDate
        {
            get => _fromModificationDate;
            set => SetProperty(ref _fromModificationDate, value);
        }

        #endregion
    }
}
