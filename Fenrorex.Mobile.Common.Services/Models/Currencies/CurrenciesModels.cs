/*
 * Request and response shapes for reading currencies. GetRequest wraps GetParams, which adds a
 * symbol and a date to the paging fields of PageParams, and gets the system_login/system_key block
 * through BaseRequestOld. GetResponse returns a rounding value and a list of currencies, each with
 * rate, scale, symbol, country code and active state.
 */
using System;
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Services.Models.Currencies
{
    public class GetRequest : BaseRequestOld
    {
        private GetParams _params;

        /// <summary>
        /// Serializes under the key "params"; the @ only lets the C# keyword be used as a name.
        /// </summary>
        public GetParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class GetParams : PageParams
    {
        private string _symbol;
        /// <summary>
        /// Nullable so an unset date is omitted; when set, DateTimeJsonConverter writes it.
        /// </summary>
        private DateTime? _date;

        public string symbol
        {
            get => _symbol;
            set => SetProperty(ref _symbol, value);
        }

        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? date
        {
            get => _date;
            set => SetProperty(ref _date, value);
        }
    }

    public class GetResponse : BaseResponse
    {
        /// <summary>
        /// Null when the server leaves it out.
        /// </summary>
        private int? _currency_round;
        private List<GetCurrencies> _currencies;

        public int? currency_round
        {
            get => _currency_round;
            set => SetProperty(ref _currency_round, value);
        }

        public List<GetCurrencies> currencies
        {
            get => _currencies;
            set => SetProperty(ref _currencies, value);
        }
    }

    public class GetCurrencies : Observable
    {
        private string _id;
        /// <summary>
        /// Not nullable: a missing rate, like a missing scale, stays 0 rather than null.
        /// </summary>
        private decimal _rate;
        private int _scale;
        private string _symbol;
        private string _country_code;
        /// <summary>
        /// A missing active field leaves the enum's default value, because the setter is never
        /// called.
        /// </summary>
        private GetCurrenciesActiveStates _active;

        public string id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public decimal rate
        {
            get => _rate;
            set => SetProperty(ref _rate, value);
        }

        public int scale
        {
            get => _scale;
            set => SetProperty(ref _scale, value);
        }

        public string symbol
        {
            get => _symbol;
            set => SetProperty(ref _symbol, value);
        }

        public string country_code
        {
            get => _country_code;
            set => SetProperty(ref _country_code, value);
        }

        [JsonConverter(typeof(GetCurrenciesActiveStatesJsonConverter))]
        public GetCurrenciesActiveStates active
        {
            get => _active;
            set => SetProperty(ref _active, value);
        }
    }

    public class GetCurrenciesActiveStatesJsonConverter : EnumJsonConverter<GetCurrenciesActiveStates>
    {
    }
}
