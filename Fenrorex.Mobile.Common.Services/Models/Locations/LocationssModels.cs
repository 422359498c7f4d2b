/*
 * Shapes for reading shop locations. GetRequest wraps GetParams, which adds nothing to PageParams,
 * so only the paging fields are sent, and it authenticates through BaseRequestOld. GetResponse
 * returns a total count and a list of GetLocations records, whose properties carry the server's
 * snake_case key names, so JSON keys map onto them by the same names.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Services.Models.Locations
{
    /// <summary>
    /// Derives from BaseRequestOld, so BasePanelApi fills system_login and system_key before
    /// posting.
    /// </summary>
    public class GetRequest : BaseRequestOld
    {
        private GetParams _params;

        public GetParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    /// <summary>
    /// Its own type, so the locations request has a params type in this namespace even with no
    /// extra fields.
    /// </summary>
    public class GetParams : PageParams
    {
      
    }

    public class GetResponse : BaseResponse
    {
        /// <summary>
        /// Nullable, so a response without totalCount reads as null rather than 0.
        /// </summary>
        private int? _totalCount;
        private List<GetLocations> _locations;

        public int? totalCount
        {
            get => _totalCount;
            set => SetProperty(ref _totalCount, value);
        }

        /// <summary>
        /// Null, not an empty list, when the key is absent from the response.
        /// </summary>
        public List<GetLocations> locations
        {
            get => _locations;
            set => SetProperty(ref _locations, value);
        }
    }

    /// <summary>
    /// One location record. Every value-type field is nullable, so any field the server omits comes
    /// through as null instead of a default such as 0 or false. String fields likewise stay null
    /// when absent.
    /// </summary>
    public class GetLocations : Observable
    {
        private int? _id;
        private string _name;
        
        private int? _display_order;
        private string _address1;
        private string _address2;
        private string _zip_code;
        private string _city;
        private string _phone;
        private string _fax;
        private string _email;
        private string _country_code;
        private int? _language_id;
        /// <summary>
        /// Typed as decimal?, so the JSON value must convert to a number; a value that cannot be
        /// read as a number makes deserialization throw.
        /// </summary>
        private decimal? _tax_id;
        private string _payment_method;
        private bool? _is_favorite;
        private bool? _pickup_point;
        private string _image;
        private int? _default_currency;
        private int? _document_language;
        private string _android_token;
        private GetLocationsActiveStates? _active;


        public int? id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }
        
        public string name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }


        public int? display_order
        {
            get => _display_order;
            set => SetProperty(ref _display_order, value);
        }

        public string address1
        {
            get => _address1;
            set => SetProperty(ref _address1, value);
        }
        
        public string address2
        {
            get => _address2;
            set => SetProperty(ref _address2, value);
        }
        public string zip_code
        {
            get => _zip_code;
            set => SetProperty(ref _zip_code, value);
        }
        
        public string city
        {
            get => _city;
            set => SetProperty(ref _city, value);
        }
        
        public string phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }
        
        public string fax
        {
            get => _fax;
            set => SetProperty(ref _fax, value);
        }
        
        public string email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }
        
        public string country_code
        {
            get => _country_code;
            set => SetProperty(ref _country_code, value);
        }

        public int? language_id
        {
            get => _language_id;
            set => SetProperty(ref _language_id, value);
        }
        
        public decimal? tax_id
        {
            get => _tax_id;
            set => SetProperty(ref _tax_id, value);
        }
        
        public string payment_method
        {
            get => _payment_method;
            set => SetProperty(ref _payment_method, value);
        }
        
        public bool? is_favorite
        {
            get => _is_favorite;
            set => SetProperty(ref _is_favorite, value);
        }
        
        public bool? pickup_point
        {
            get => _pickup_point;
            set => SetProperty(ref _pickup_point, value);
        }
        
        public string image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public int? default_currency
        {
            get => _default_currency;
            set => SetProperty(ref _default_currency, value);
        }
        
        public int? document_language
        {
            get => _document_language;
            set => SetProperty(ref _document_language, value);
        }
        
        public string android_token
        {
            get => _android_token;
            set => SetProperty(ref _android_token, value);
        }

        /// <summary>
        /// Read through its own enum converter and null when missing, unlike the non-nullable
        /// active state of a currency.
        /// </summary>
        [JsonConverter(typeof(GetLocationsActiveStatesJsonConverter))]
        public GetLocationsActiveStates? active
        {
            get => _active;
            set => SetProperty(ref _active, value);
        }
    }

    /// <summary>
    /// Binds the shared enum converter to GetLocationsActiveStates for the active attribute.
    /// </summary>
    public class GetLocationsActiveStatesJsonConverter : EnumJsonConverter<GetLocationsActiveStates>
    {
    }
}
