/*
 * Describes the payload for creating a stock document and the id returned for it.
 * CreateDocumentRequest holds one CreateDocumentParams, and each of its fields is either nullable
 * or a reference, so any of them can be left null. Every enum-valued field goes through its own
 * converter attribute. CreateDocumentResponse adds the new document's id on top of BaseResponse.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using System;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Newtonsoft.Json;


namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
	public class CreateDocumentRequest : BaseRequest
	{
		#region | Properties |

		private CreateDocumentParams _params;

		#endregion
		
		#region | Presentation Properties |
		
		public CreateDocumentParams @params
		{
			get { return _params; }
			set { SetProperty(ref _params, value); }
		}
		
		#endregion
	}
	
	public class CreateDocumentParams : Observable
	{
		#region | Members |

		private StockDocumentTypes? _type;
		/// <summary>
		/// stockId and stockSourceId are separate nullable ints; nothing here checks that either
		/// one is set or that the two differ.
		/// </summary>
		private int? _stockId;
		private string _stockDocumentNumber;
		private int? _stockSourceId;
		private string _note;
		private int? _delivererId;
		private StockDocumentPurchaseDocumentTypes? _wnt;
		private DateTime? _saleDocumentCreationDate;
		private DateTime? _deliveryOnTheWayPlannedDeliveryDate;
		private StockDocumentProductsInPreorder? _productsInPreorder;
		private StockDocumentStatuses? _confirmed;
		private string _currencyForPurchasePrice;
		private StockDocumentPriceType? _priceType;
		private StockDocumentQueueType? _queueType;

		#endregion

		#region | Presentation Properties |
		
		[JsonConverter(typeof(StockDocumentTypesJsonConverter))]
		public StockDocumentTypes? type
		{
			get { return _type; }
			set { SetProperty(ref _type, value); }
		}
		
		public int? stockId
		{
			get { return _stockId; }
			set { SetProperty(ref _stockId, value); }
		}

		public string stockDocumentNumber
		{
			get { return _stockDocumentNumber; }
			set { SetProperty(ref _stockDocumentNumber, value); }
		}

		public int? stockSourceId
		{
			get { return _stockSourceId; }
			set { SetProperty(ref _stockSourceId, value); }
		}

		public string note
		{
			get { return _note; }
			set { SetProperty(ref _note, value); }
		}

		public int? delivererId
		{
			get { return _delivererId; }
			set { SetProperty(ref _delivererId, value); }
		}

		[JsonConverter(typeof(StockDocumentPurchaseDocumentTypesJsonConverter))]
		public StockDocumentPurchaseDocumentTypes? wnt
		{
			get { return _wnt; }
			set { SetProperty(ref _wnt, value); }
		}

		/// <summary>
		/// saleDocumentCreationDate goes through DateTimeJsonConverter, while
		/// deliveryOnTheWayPlannedDeliveryDate below has no attribute and falls back to the
		/// serializer's own DateTime handling, so the two dates can be written in different
		/// formats.
		/// </summary>
		[JsonConverter(typeof(DateTimeJsonConverter))]
		public DateTime? saleDocumentCreationDate
		{
			get { return _saleDocumentCreationDate; }
			set { SetProperty(ref _saleDocumentCreationDate, value); }
		}

		public DateTime? deliveryOnTheWayPlannedDeliveryDate
		{
			get { return _deliveryOnTheWayPlannedDeliveryDate; }
			set { SetProperty(ref _deliveryOnTheWayPlannedDeliveryDate, value); }
		}

		/// <summary>
		/// Uses the same StockDocumentProductsInPreordeJsonConverter as the GetDocuments models, so
		/// both encode this enum the same way.
		/// </summary>
		[JsonConverter(typeof(StockDocumentProductsInPreordeJsonConverter))]
		public StockDocumentProductsInPreorder? productsInPreorder
		{
			get { return _productsInPreorder; }
			set { SetProperty(ref _productsInPreorder, value); }
		}
		
		/// <summary>
		/// Typed StockDocumentStatuses rather than bool, so it carries a status value through
		/// StockDocumentStatusesJsonConverter.
		/// </summary>
		[JsonConverter(typeof(StockDocumentStatusesJsonConverter))]
		public StockDocumentStatuses? confirmed
		{
			get { return _confirmed; }
			set { SetProperty(ref _confirmed, value); }
		}
		
		/// <summary>
		/// A plain string with no converter and no check here, so the serializer writes whatever
		/// text the caller sets.
		/// </summary>
		public string currencyForPurchasePrice
		{
			get { return _currencyForPurchasePrice; }
			set { SetProperty(ref _currencyForPurchasePrice, value); }
		}
		
		[JsonConverter(typeof(StockDocumentPriceTypeJsonConverter))]
		public StockDocumentPriceType? priceType
		{
			get { return _priceType; }
			set { SetProperty(ref _priceType, value); }
		}

		[JsonConverter(typeof(StockDocumentQueueTypeJsonConverter))]
		public StockDocumentQueueType? queueType
		{
			get { return _queueType; }
			set { SetProperty(ref _queueType, value); }
		}

		#endregion
	}

	/// <summary>
	/// Carries the id of the created document; because it is nullable, a response without an id
	/// deserializes to null rather than 0.
	/// </summary>
	public class CreateDocumentResponse : BaseResponse
	{
		#region | Members |

		private int? _id;

		#endregion

		#region | Presentation Properties |

		public int? id
		{
			get { return _id; }
			set { SetProperty(ref _id, value); }
		}

		#endregion
	}
}
