/*
 * Defines the parameters sent to update an existing stock document and the id the server returns.
 * UpdateDocumentParams identifies the document by id, type and number. It carries optional fields
 * for the stock, source stock, deliverer, purchase-price currency, price and queue types,
 * confirmation status and verification. Enum fields go through the per-enum converters in the
 * Common namespace, and most dates go through DateTimeJsonConverter. UpdateDocumentResponse
 * returns the document id as a nullable int.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Newtonsoft.Json;
using System;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
    public class UpdateDocumentParams : Observable
    {
        /// <summary>
        /// stockDocumentId and stockDocumentType are the only value-type fields that are not
        /// nullable, so they always hold a value: 0 or the enum's default when unset.
        /// </summary>
        private int _stockDocumentId;
        public int stockDocumentId { get => _stockDocumentId; set => SetProperty(ref _stockDocumentId, value); }

        private StockDocumentTypes _stockDocumentType;
        [JsonConverter(typeof(StockDocumentTypesJsonConverter))]
        public StockDocumentTypes stockDocumentType { get => _stockDocumentType; set => SetProperty(ref _stockDocumentType, value); }

        private string _stockDocumentNumber;
        public string stockDocumentNumber { get => _stockDocumentNumber; set => SetProperty(ref _stockDocumentNumber, value); }

        private int? _stockId;
        public int? stockId { get => _stockId; set => SetProperty(ref _stockId, value); }

        private int? _stockSourceId;
        public int? stockSourceId { get => _stockSourceId; set => SetProperty(ref _stockSourceId, value); }

        private string _note;
        public string note { get => _note; set => SetProperty(ref _note, value); }

        private StockDocumentProductsInPreorder? _productsInPreorder;
        /// <summary>
        /// The converter class is spelled StockDocumentProductsInPreordeJsonConverter, but it
        /// targets StockDocumentProductsInPreorder.
        /// </summary>
        [JsonConverter(typeof(StockDocumentProductsInPreordeJsonConverter))]
        public StockDocumentProductsInPreorder? productsInPreorder { get => _productsInPreorder; set => SetProperty(ref _productsInPreorder, value); }

        private int? _delivererId;
        public int? delivererId { get => _delivererId; set => SetProperty(ref _delivererId, value); }

        private DateTime? _saleDocumentCreationDate;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? saleDocumentCreationDate { get => _saleDocumentCreationDate; set => SetProperty(ref _saleDocumentCreationDate, value); }

        // przyjęcie  zewnętrzne
        private StockDocumentPurchaseDocumentTypes? _wnt;
        /// <summary>
        /// wnt uses the same enum and converter as StockDocumentPurchaseDocument.type.
        /// </summary>
        [JsonConverter(typeof(StockDocumentPurchaseDocumentTypesJsonConverter))]
        public StockDocumentPurchaseDocumentTypes? wnt { get => _wnt; set => SetProperty(ref _wnt, value); }


        /// <summary>
        /// Unlike the other dates here, this one has no DateTimeJsonConverter attribute, so default
        /// Newtonsoft DateTime handling applies.
        /// </summary>
        private DateTime? _deliveryOnTheWayPlannedDeliveryDate;
        public DateTime? deliveryOnTheWayPlannedDeliveryDate { get => _deliveryOnTheWayPlannedDeliveryDate; set => SetProperty(ref _deliveryOnTheWayPlannedDeliveryDate, value); }


        /// <summary>
        /// confirmed is typed as StockDocumentStatuses, so it carries a status value through
        /// StockDocumentStatusesJsonConverter rather than a bool.
        /// </summary>
        private StockDocumentStatuses? _confirmed;
        [JsonConverter(typeof(StockDocumentStatusesJsonConverter))]
        public StockDocumentStatuses? confirmed { get => _confirmed; set => SetProperty(ref _confirmed, value); }
       

        /// <summary>
        /// This field and the next three describe the purchase-price currency: a currency string,
        /// its rate, the rate type and the rate date. Each is nullable on its own, and nothing here
        /// requires them to be set together.
        /// </summary>
        private string _currencyForPurchasePrice;
        public string currencyForPurchasePrice { get => _currencyForPurchasePrice; set => SetProperty(ref _currencyForPurchasePrice, value); }

        private decimal? _currencyForPurchasePriceRate;
        public decimal? currencyForPurchasePriceRate { get => _currencyForPurchasePriceRate; set => SetProperty(ref _currencyForPurchasePriceRate, value); }

        private StockDocumentCurrencyRateTypes? _currencyForPurchasePriceRateType;
        [JsonConverter(typeof(StockDocumentCurrencyRateTypesJsonConverter))]
        public StockDocumentCurrencyRateTypes? currencyForPurchasePriceRateType { get => _currencyForPurchasePriceRateType; set => SetProperty(ref _currencyForPurchasePriceRateType, value); }
        private DateTime? _currencyForPurchasePriceRateDate;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? currencyForPurchasePriceRateDate { get => _currencyForPurchasePriceRateDate; set => SetProperty(ref _currencyForPurchasePriceRateDate, value); }

        private StockDocumentPriceType? _priceType;
        [JsonConverter(typeof(StockDocumentPriceTypeJsonConverter))]
        public StockDocumentPriceType? priceType { get => _priceType; set => SetProperty(ref _priceType, value); }

        private StockDocumentQueueType? _queueType;
        [JsonConverter(typeof(StockDocumentQueueTypeJsonConverter))]
        public StockDocumentQueueType? queueType { get => _queueType; set => SetProperty(ref _queueType, value); }

        /// <summary>
        /// verificationUser and verificationDate are set independently; nothing here requires one
        /// when the other is given.
        /// </summary>
        private string _verificationUser;
        public string verificationUser { get => _verificationUser; set => SetProperty(ref _verificationUser, value); }

        private DateTime? _verificationDate;
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? verificationDate { get => _verificationDate; set => SetProperty(ref _verificationDate, value); }
    }

    public class UpdateDocumentResponse : BaseResponse
    {
        /// <summary>
        /// stockDocumentId is nullable, so a response without an id reads as null rather than 0.
        /// </summary>
        private int? _stockDocumentId;
        public int? stockDocumentId { get => _stockDocumentId; set => SetProperty(ref _stockDocumentId, value); }
    }
}
