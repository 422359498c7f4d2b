/*
 * Request and response models for listing opened stock documents. GetOpenedDocumentsParams carries
 * the paging inherited from PageParams, a set of optional filters and a nested
 * GetOpenedDocumentsDateRange. GetOpenedDocumentsResponse returns one page of
 * GetOpenedDocumentsDocument rows. Every property stores into a private field through SetProperty
 * from the Observable-derived base, so each getter returns exactly what was last set. Enum and
 * date properties carry a JsonConverter attribute, so Newtonsoft.Json reads and writes them
 * through the named converter; the other properties use its default handling.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
    /// <summary>
    /// Filter set for the opened-documents query. Every filter is nullable, so a caller can leave
    /// any of them unset, and the paging fields come from PageParams.
    /// </summary>
    public class GetOpenedDocumentsParams : PageParams
    {
        private StockDocumentTypes? _type;
        /// <summary>
        /// type and status each go through their own enum converter in both directions; without the
        /// attribute Newtonsoft.Json would apply its default enum handling.
        /// </summary>
        [JsonConverter(typeof(StockDocumentTypesJsonConverter))]
        public StockDocumentTypes? type { get => _type; set => SetProperty(ref _type, value); }

        private StockDocumentStatuses? _status;
        [JsonConverter(typeof(StockDocumentStatusesJsonConverter))]
        public StockDocumentStatuses? status { get => _status; set => SetProperty(ref _status, value); }

        private int? _stockId;
        public int? stockId { get => _stockId; set => SetProperty(ref _stockId, value); }

        private int? _stockSourceId;
        public int? stockSourceId { get => _stockSourceId; set => SetProperty(ref _stockSourceId, value); }


        /// <summary>
        /// Holds a reference to a separate observable object, so later changes to that object's own
        /// fields do not pass through this property's setter; only assigning a new range does.
        /// </summary>
        private GetOpenedDocumentsDateRange _dateRange;
        public GetOpenedDocumentsDateRange dateRange { get => _dateRange; set => SetProperty(ref _dateRange, value); }
    }

    /// <summary>
    /// Date window for the query. dateType selects a range kind through
    /// GetOpenedDocumentsDateRangesJsonConverter, while dateBegin and dateEnd hold explicit bounds.
    /// All three are nullable, and the class does not check that dateBegin comes before dateEnd.
    /// </summary>
    public class GetOpenedDocumentsDateRange : Observable
    {

        private GetOpenedDocumentsDateRanges? _dateType;
        [JsonConverter(typeof(GetOpenedDocumentsDateRangesJsonConverter))]
        public GetOpenedDocumentsDateRanges? dateType { get => _dateType; set => SetProperty(ref _dateType, value); }

        private DateTime? _dateBegin;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? dateBegin { get => _dateBegin; set => SetProperty(ref _dateBegin, value); }

        private DateTime? _dateEnd;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? dateEnd { get => _dateEnd; set => SetProperty(ref _dateEnd, value); }

    }

    /// <summary>
    /// Adds nothing to EnumJsonConverter; it gives dateType's JsonConverter attribute a named type
    /// that closes the generic over GetOpenedDocumentsDateRanges.
    /// </summary>
    public class GetOpenedDocumentsDateRangesJsonConverter : EnumJsonConverter<GetOpenedDocumentsDateRanges>
    {
    }


    /// <summary>
    /// One page of opened documents. Paging data comes from PageResponse, and documents stays null
    /// if the JSON has no documents field.
    /// </summary>
    public class GetOpenedDocumentsResponse : PageResponse
    {
        private List<GetOpenedDocumentsDocument> _documents;
        public List<GetOpenedDocumentsDocument> documents { get => _documents; set => SetProperty(ref _documents, value); }
    }


    /// <summary>
    /// One opened document as returned by the list call. Most value fields are nullable, so a field
    /// missing from the JSON reads as null rather than as a type default.
    /// </summary>
    public class GetOpenedDocumentsDocument : Observable
    {
        private int? _id;
        public int? id { get => _id; set => SetProperty(ref _id, value); }

        private string _number;
        public string number { get => _number; set => SetProperty(ref _number, value); }

        private string _note;
        public string note { get => _note; set => SetProperty(ref _note, value); }

        private int? _stockId;
        public int? stockId { get => _stockId; set => SetProperty(ref _stockId, value); }

        private int? _stockSourceId;
        public int? stockSourceId { get => _stockSourceId; set => SetProperty(ref _stockSourceId, value); }

        private string _openUser;
        public string openUser { get => _openUser; set => SetProperty(ref _openUser, value); }

        /// <summary>
        /// Every date field on this class goes through DateTimeJsonConverter, which then handles
        /// the date's wire form for both reading and writing.
        /// </summary>
        private DateTime? _openDate;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? openDate { get => _openDate; set => SetProperty(ref _openDate, value); }

        private string _modificationUser;
        public string modificationUser { get => _modificationUser; set => SetProperty(ref _modificationUser, value); }

        private DateTime? _modificationDate;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? modificationDate { get => _modificationDate; set => SetProperty(ref _modificationDate, value); }

        private StockDocumentStatuses? _stockDocumentStatus;
        [JsonConverter(typeof(StockDocumentStatusesJsonConverter))]
        public StockDocumentStatuses? stockDocumentStatus { get => _stockDocumentStatus; set => SetProperty(ref _stockDocumentStatus, value); }

        private bool? _deliveryOnTheWay;
        public bool? deliveryOnTheWay { get => _deliveryOnTheWay; set => SetProperty(ref _deliveryOnTheWay, value); }

        private DateTime? _deliveryOnTheWayPlannedDeliveryDate;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? deliveryOnTheWayPlannedDeliveryDate { get => _deliveryOnTheWayPlannedDeliveryDate; set => SetProperty(ref _deliveryOnTheWayPlannedDeliveryDate, value); }

        private int? _delivererId;
        public int? delivererId { get => _delivererId; set => SetProperty(ref _delivererId, value); }

        private string _delivererName;
        public string delivererName { get => _delivererName; set => SetProperty(ref _delivererName, value); }

        /// <summary>
        /// Nested purchase document data; it stays null when the JSON carries none.
        /// </summary>
        private StockDocumentPurchaseDocument _purchaseDocument;
        public StockDocumentPurchaseDocument purchaseDocument { get => _purchaseDocument; set => SetProperty(ref _purchaseDocument, value); }

        private int? _orderNumber;
        public int? orderNumber { get => _orderNumber; set => SetProperty(ref _orderNumber, value); }

        private StockDocumentPriceType? _priceType;
        [JsonConverter(typeof(StockDocumentPriceTypeJsonConverter))]
        public StockDocumentPriceType? priceType { get => _priceType; set => SetProperty(ref _priceType, value); }

        private DateTime? _saleDocumentCreationDate;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? saleDocumentCreationDate { get => _saleDocumentCreationDate; set => SetProperty(ref _saleDocumentCreationDate, value); }

        /// <summary>
        /// Unlike most fields here, productsInPreorder is a non-nullable enum. When the JSON lacks
        /// it, the property keeps the enum's default value instead of null.
        /// </summary>
        private StockDocumentProductsInPreorder _productsInPreorder;
        [JsonConverter(typeof(StockDocumentProductsInPreordeJsonConverter))]
        public StockDocumentProductsInPreorder productsInPreorder { get => _productsInPreorder; set => SetProperty(ref _productsInPreorder, value); }

        private string _currencyForPurchasePrice;
        public string currencyForPurchasePrice { get => _currencyForPurchasePrice; set => SetProperty(ref _currencyForPurchasePrice, value); }

        /// <summary>
        /// Kept as decimal? so the rate is deserialized without binary floating-point rounding; it
        /// is null when absent.
        /// </summary>
        private decimal? _currencyForPurchasePriceRate;
        public decimal? currencyForPurchasePriceRate { get => _currencyForPurchasePriceRate; set => SetProperty(ref _currencyForPurchasePriceRate, value); }

        /// <summary>
        /// currencyForPurchasePriceRateType and queueType are also non-nullable, so an absent value
        /// reads as the enum default and cannot be told apart from an explicit default.
        /// </summary>
        private StockDocumentCurrencyRateTypes _currencyForPurchasePriceRateType;
        [JsonConverter(typeof(StockDocumentCurrencyRateTypesJsonConverter))]
        public StockDocumentCurrencyRateTypes currencyForPurchasePriceRateType { get => _currencyForPurchasePriceRateType; set => SetProperty(ref _currencyForPurchasePriceRateType, value); }

        private DateTime? _currencyForPurchasePriceRateDate;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? currencyForPurchasePriceRateDate { get => _currencyForPurchasePriceRateDate; set => SetProperty(ref _currencyForPurchasePriceRateDate, value); }

        private StockDocumentQueueType _queueType;
        [JsonConverter(typeof(StockDocumentQueueTypeJsonConverter))]
        public StockDocumentQueueType queueType { get => _queueType; set => SetProperty(ref _queueType, value); }

        private string _verificationUser;
        public string verificationUser { get => _verificationUser; set => SetProperty(ref _verificationUser, value); }

        private DateTime? _verificationDate;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? verificationDate { get => _verificationDate; set => SetProperty(ref _verificationDate, value); }
    }
}
