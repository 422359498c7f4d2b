/*
 * Shapes for the panel's printer configuration. GetPanelPrintersResponse holds results, whose
 * instancePrinters dictionary maps string keys to printer instances. Each instance lists its
 * addresses, ports, access key and two printer lists, one fiscal and one for documents. Fiscal
 * printers extend document printers with currency and VAT-free settings, plus a printDocuments
 * field that holds JSON text, which printDocumentList parses when it is read.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Services.Models.Fiskalizator
{
    /// <summary>
    /// A parameter block holding only the instance access key.
    /// </summary>
    public class GetPanelPrintersParams : Observable
    {
        private string _instanceAccessKey;

        public string instanceAccessKey
        {
            get => _instanceAccessKey;
            set => SetProperty(ref _instanceAccessKey, value);
        }
    }

    public class GetPanelPrintersResponse  : BaseResponse 
    {
        private GetPanelPrintersResults _results;

        public GetPanelPrintersResults results
        {
            get => _results;
            set => SetProperty(ref _results, value);
        }
    }

    public class GetPanelPrintersResults : Observable
    {
        private Dictionary<string, GetPanelPrintersInstancePrinter> _instancePrinters;

        /// <summary>
        /// Read and written through DictionaryNullableJsonConverter instead of the default
        /// dictionary handling.
        /// </summary>
        [JsonConverter(typeof(DictionaryNullableJsonConverter<string, GetPanelPrintersInstancePrinter>))]
        public Dictionary<string, GetPanelPrintersInstancePrinter> instancePrinters
        {
            get => _instancePrinters;
            set => SetProperty(ref _instancePrinters, value);
        }
    }

    public class GetPanelPrintersInstancePrinter : Observable
    {
        /// <summary>
        /// Ids and ports are nullable, so fields the server leaves out come through as null rather
        /// than 0.
        /// </summary>
        private int? _id;
        private string _name;
        private string _accessKey;
        private string _version;
        private string _deviceId;
        private int? _restPort;
        private int? _soapPort;
        private string _ipAddress;
        private string _ipAddressSsl;
        private List<GetPanelPrintersFiscalPrinters> _fiscalPrinters;
        private List<GetPanelPrintersDocumentPrinters> _documentPrinters;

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

        public string accessKey
        {
            get => _accessKey;
            set => SetProperty(ref _accessKey, value);
        }

        public string version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        public string deviceId
        {
            get => _deviceId;
            set => SetProperty(ref _deviceId, value);
        }
        
        public int? restPort
        {
            get => _restPort;
            set => SetProperty(ref _restPort, value);
        }

        public int? soapPort
        {
            get => _soapPort;
            set => SetProperty(ref _soapPort, value);
        }

        public string ipAddress
        {
            get => _ipAddress;
            set => SetProperty(ref _ipAddress, value);
        }

        public string ipAddressSsl
        {
            get => _ipAddressSsl;
            set => SetProperty(ref _ipAddressSsl, value);
        }

        public List<GetPanelPrintersFiscalPrinters> fiscalPrinters
        {
            get => _fiscalPrinters;
            set => SetProperty(ref _fiscalPrinters, value);
        }

        public List<GetPanelPrintersDocumentPrinters> documentPrinters
        {
            get => _documentPrinters;
            set => SetProperty(ref _documentPrinters, value);
        }
    }

    /// <summary>
    /// Base printer record; GetPanelPrintersFiscalPrinters extends it, so every fiscal printer also
    /// has id, name, both addresses, access key and model.
    /// </summary>
    public class GetPanelPrintersDocumentPrinters : Observable
    {
        private int? _id;
        private string _name;
        private string _printerNetworkAddress;
        private string _printerNetworkSslAddress;
        private string _printerAccessKey;
        private string _model;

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

        public string printerNetworkAddress
        {
            get => _printerNetworkAddress;
            set => SetProperty(ref _printerNetworkAddress, value);
        }

        public string printerNetworkSslAddress
        {
            get => _printerNetworkSslAddress;
            set => SetProperty(ref _printerNetworkSslAddress, value);
        }

        public string printerAccessKey
        {
            get => _printerAccessKey;
            set => SetProperty(ref _printerAccessKey, value);
        }

        public string model
        {
            get => _model;
            set => SetProperty(ref _model, value);
        }
    }

    /// <summary>
    /// Adds fiscal-only settings; the bool? fields tell a sent false apart from a missing value.
    /// </summary>
    public class GetPanelPrintersFiscalPrinters : GetPanelPrintersDocumentPrinters
    {
        private bool? _status;
        private string _printerCurrency;
        private bool? _allowVatFreeForeignOrders;
        /// <summary>
        /// Read and written through its own enum converter; null when absent.
        /// </summary>
        private GetPanelPrintersVatFreeRate? _vatFreeRate;
        private string _jsonVersion;
        /// <summary>
        /// Raw JSON text, not a list; read printDocumentList for the parsed form.
        /// </summary>
        private string _printDocuments;

        public bool? status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        public string printerCurrency
        {
            get => _printerCurrency;
            set => SetProperty(ref _printerCurrency, value);
        }

        public bool? allowVatFreeForeignOrders
        {
            get => _allowVatFreeForeignOrders;
            set => SetProperty(ref _allowVatFreeForeignOrders, value);
        }

        [JsonConverter(typeof(GetPanelPrintersVatFreeRateJsonConverter))]
        public GetPanelPrintersVatFreeRate? vatFreeRate
        {
            get => _vatFreeRate;
            set => SetProperty(ref _vatFreeRate, value);
        }

        public string jsonVersion
        {
            get => _jsonVersion;
            set => SetProperty(ref _jsonVersion, value);
        }

        public string printDocuments
        {
            get => _printDocuments;
            set => SetProperty(ref _printDocuments, value);
        }

        /// <summary>
        /// Parses printDocuments on every read, so each read returns a new list and changes made to
        /// it are not kept. Example: "[\"a\",\"b\"]" gives a list of two strings. Null or text that
        /// is not a JSON string array makes the parse throw, and the getter returns null instead.
        /// It has no setter, so deserialization never fills it.
        /// </summary>
        public List<string> printDocumentList
        {
            get
            {
                try
                {
                    return JsonConvert.DeserializeObject<List<string>>(_printDocuments);
                }
                catch
                {
                    return null;
                }
            }
        }
    }

    /// <summary>
    /// Binds the shared enum converter to GetPanelPrintersVatFreeRate for the vatFreeRate
    /// attribute.
    /// </summary>
    public class GetPanelPrintersVatFreeRateJsonConverter : EnumJsonConverter<GetPanelPrintersVatFreeRate>
    {
    }
}
