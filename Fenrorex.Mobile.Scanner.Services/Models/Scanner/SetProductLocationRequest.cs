/*
 * Request that sets where a product lies in a stock. Its params name the product by its string
 * index and the stock by the int stockId, and give the main location as a nullable numeric id, a
 * text id and a code. They also carry a nullable stockToClear and a list of additional locations.
 * Each additional location has its own nullable id, text id and code, plus a settings enum written
 * through SetProductAdditionalLocationSettingsJsonConverter.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetProductLocationRequest: BaseRequestOld
    {
        private SetProductLocationParams _params;

        public SetProductLocationParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class SetProductLocationParams : Observable
    {
        private string _product_index;
        /// <summary>
        /// Nullable, so an unset value stays null rather than 0.
        /// </summary>
        private int? _stockToClear;
        private int? _location_id;
        private string _location_text_id;
        private string _location_code;
        /// <summary>
        /// A plain int, unlike location_id and stockToClear, so an unset stock goes out as 0.
        /// </summary>
        private int _stockId;
        /// <summary>
        /// Starts as an empty list, so callers can Add entries without creating it. A request with
        /// no extra locations carries an empty list rather than null.
        /// </summary>
        private List<SetProductLocationAdditional> _stockAdditionalLocations = new List<SetProductLocationAdditional>();

        public string product_index
        {
            get => _product_index;
            set => SetProperty(ref _product_index, value);
        }

        public int? stockToClear
        {
            get => _stockToClear;
            set => SetProperty(ref _stockToClear, value);
        }

        public int? location_id
        {
            get => _location_id;
            set => SetProperty(ref _location_id, value);
        }

        public string location_text_id
        {
            get => _location_text_id;
            set => SetProperty(ref _location_text_id, value);
        }

        public string location_code
        {
            get => _location_code;
            set => SetProperty(ref _location_code, value);
        }

        public int stockId
        {
            get => _stockId;
            set => SetProperty(ref _stockId, value);
        }

        /// <summary>
        /// Assigning null here replaces the initial empty list, so code that reads this after a set
        /// must not assume it is non-null.
        /// </summary>
        public List<SetProductLocationAdditional> stockAdditionalLocations
        {
            get => _stockAdditionalLocations;
            set => SetProperty(ref _stockAdditionalLocations, value);
        }
    }

    /// <summary>
    /// One extra location, identified the same three ways as the main one and paired with a
    /// settings value.
    /// </summary>
    public class SetProductLocationAdditional : Observable
    {
        private SetProductAdditionalLocationSettings _stockAdditionalLocationSettings;
        private int? _stockAdditionalLocationId;
        private string _stockAdditionalLocationTextId;
        private string _stockAdditionalLocationCode;

        /// <summary>
        /// Routes the settings enum through the converter declared below instead of the default
        /// enum handling.
        /// </summary>
        [JsonConverter(typeof(SetProductAdditionalLocationSettingsJsonConverter))]
        public SetProductAdditionalLocationSettings stockAdditionalLocationSettings
        {
            get => _stockAdditionalLocationSettings;
            set => SetProperty(ref _stockAdditionalLocationSettings, value);
        }

        public int? stockAdditionalLocationId
        {
            get => _stockAdditionalLocationId;
            set => SetProperty(ref _stockAdditionalLocationId, value);
        }

        public string stockAdditionalLocationTextId
        {
            get => _stockAdditionalLocationTextId;
            set => SetProperty(ref _stockAdditionalLocationTextId, value);
        }

        public string stockAdditionalLocationCode
        {
            get => _stockAdditionalLocationCode;
            set => SetProperty(ref _stockAdditionalLocationCode, value);
        }
    }

    /// <summary>
    /// Closes EnumJsonConverter over SetProductAdditionalLocationSettings and adds nothing of its
    /// own.
    /// </summary>
    public class SetProductAdditionalLocationSettingsJsonConverter : EnumJsonConverter<SetProductAdditionalLocationSettings>
    {
        
    }
}
