/*
 * Defines the paged query for listing stock documents and the shape of each returned document.
 * GetDocumentsRequest wraps GetDocumentsRequestParams, which extends PageParams with a
 * non-nullable document type and optional filters: status, id list, number list, preorder value
 * and a GetDocumentsDateRange. GetDocumentsResponse extends PageResponse with a list of
 * GetDocumentsStockDocument entries. Enums cross the wire through converter classes, and three of
 * them are declared here as empty subclasses of EnumJsonConverter.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using System;
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
	public class GetDocumentsRequest : BaseRequest
	{
		#region | Members |

		GetDocumentsRequestParams _params;

		#endregion

		#region | Presentation Properties |

		public GetDocumentsRequestParams @params
		{
			get { return _params; }
			set { SetProperty(ref _params, value); }
		}

		#endregion
	}

	public class GetDocumentsRequestParams : PageParams
    {
		#region | Members |

		/// <summary>
		/// Unlike the filters below, this field is not nullable, so it can never be null; if unset
		/// it holds default(StockDocumentTypes).
		/// </summary>
		private StockDocumentTypes _stockDocumentType;
		/// <summary>
		/// The status filter uses GetDocumentsRequestStatuses, a different enum from the
		/// GetDocumentsResponseStatuses that each returned document reports, so request and
		/// response status values are mapped separately.
		/// </summary>
		private GetDocumentsRequestStatuses? _stockDocumentStatus;
		/// <summary>
		/// The id and number filters are lists; by default a null list serializes as null and an
		/// empty list as [], so the two are distinct values on the wire.
		/// </summary>
		private List<int> _stockDocumentsIds;
		private List<string> _stockDocumentsNumbers;
		private StockDocumentProductsInPreorder? _productsInPreorder;
		private GetDocumentsDateRange _dateRange;

		#endregion

		#region | Presentation Properties |

		[JsonConverter(typeof(StockDocumentTypesJsonConverter))]
		public StockDocumentTypes stockDocumentType
		{
			get { return _stockDocumentType; }
			set { SetProperty(ref _stockDocumentType, value); }
		}

		[JsonConverter(typeof(GetDocumentsRequestStatusesJsonConverter))]
		public GetDocumentsRequestStatuses? stockDocumentStatus
		{
			get { return _stockDocumentStatus; }
			set { SetProperty(ref _stockDocumentStatus, value); }
		}

		public List<int> stockDocumentsIds
		{
			get { return _stockDocumentsIds; }
			set { SetProperty(ref _stockDocumentsIds, value); }
		}

		public List<string> stockDocumentsNumbers
		{
			get { return _stockDocumentsNumbers; }
			set { SetProperty(ref _stockDocumentsNumbers, value); }
		}

		[JsonConverter(typeof(StockDocumentProductsInPreordeJsonConverter))]
		public StockDocumentProductsInPreorder? productsInPreorder
		{
			 get { return _productsInPreorder; }
			set { SetProperty(ref _productsInPreorder, value); }
		}

		public GetDocumentsDateRange dateRange
		{
			get { return _dateRange; }
			set { SetProperty(ref _dateRange, value); }
		}

		#endregion
	}

	/// <summary>
	/// dateType is a non-nullable GetDocumentsDateRanges value, so it always holds one,
	/// default(GetDocumentsDateRanges) if unset. dateBegin and dateEnd are nullable and go through
	/// DateTimeJsonConverter. Nothing here checks that dateBegin comes before dateEnd.
	/// </summary>
	public class GetDocumentsDateRange : Observable
	{
		#region | Members |

		private GetDocumentsDateRanges _dateType;
		private DateTime? _dateBegin;
		private DateTime? _dateEnd;

		#endregion

		#region | Presentation Properties |

		[JsonConverter(typeof(GetDocumentsDateRangesJsonConverter))]
		public GetDocumentsDateRanges dateType
		{
			get { return _dateType; }
			set { SetProperty(ref _dateType, value); }
		}

		[JsonConverter(typeof(DateTimeJsonConverter))]
		public DateTime? dateBegin
		{
			get { return _dateBegin; }
			set { SetProperty(ref _dateBegin, value); }
		}

		[JsonConverter(typeof(DateTimeJsonConverter))]
		public DateTime? dateEnd
		{
			get { return _dateEnd; }
			set { SetProperty(ref _dateEnd, value); }
		}

		#endregion
	}

	/// <summary>
	/// Adds no members: it closes EnumJsonConverter over GetDocumentsDateRanges so the dateType
	/// attribute can name a converter for that enum.
	/// </summary>
	public class GetDocumentsDateRangesJsonConverter : EnumJsonConverter<GetDocumentsDateRanges>
	{
	}

	/// <summary>
	/// The same pattern for the request-side status filter; stockDocumentStatus in
	/// GetDocumentsRequestParams refers to it.
	/// </summary>
	public class GetDocumentsRequestStatusesJsonConverter : EnumJsonConverter<GetDocumentsRequestStatuses>
	{
	}

	/// <summary>
	/// Derives from PageResponse; the page's documents arrive in stocksDocuments, which stays null
	/// if the response leaves that key out.
	/// </summary>
	public class GetDocumentsResponse : PageResponse
    {
		#region | Members |

		private List<GetDocumentsStockDocument> _stocksDocuments;

		#endregion

		#region | Presentation Properties |

		public List<GetDocumentsStockDocument> stocksDocuments
		{
			get { return _stocksDocuments; }
			set { SetProperty(ref _stocksDocuments, value); }
		}

		#endregion
	}

	/// <summary>
	/// One document as returned by the list call. Non-nullable members (stockDocumentId, stockId,
	/// type, status, openDate, deliveryOnTheWay, productsInPreorder) keep their defaults, such as 0
	/// or DateTime.MinValue, when a key is missing. Nullable and string members stay null, so the
	/// close, modification and stock-operation fields may be absent.
	/// </summary>
	public class GetDocumentsStockDocument : Observable
	{
		#region | Members |

		private int _stockDocumentId;
		private string _stockDocumentNumber;
		private StockDocumentTypes _stockDocumentType;
		private GetDocumentsResponseStatuses _stockDocumentStatus;
		private string _stockDocumentNote;
		private int _stockId;
		private int? _stockSourceId;
		private DateTime _openDate;
		private string _openUser;
		private DateTime? _closeDate;
		private string _closeUser;
		private DateTime? _modificationDate;
		private string _modificationUser;
		private DateTime? _stockOperationDate;
		private string _stockOperationUser;
		/// <summary>
		/// Read through BoolJsonConverter rather than the built-in bool handling, as stock_rights
		/// is in the Users models.
		/// </summary>
		private bool _deliveryOnTheWay;
		private DateTime? _plannedDeliveryDate;
		/// <summary>
		/// Non-nullable here, while the request filter and CreateDocumentParams use
		/// StockDocumentProductsInPreorder?, so a missing key reads as the enum's default value
		/// rather than null.
		/// </summary>
		private StockDocumentProductsInPreorder _productsInPreorder;
		private int? _delivererId;
		/// <summary>
		/// A nested object with no converter; its shape comes from the properties of
		/// StockDocumentPurchaseDocument.
		/// </summary>
		private StockDocumentPurchaseDocument _purchaseDocument;
        private int? _orderNumber;

		#endregion

		#region | Presentation Properties |

		public int stockDocumentId
		{
			get { return _stockDocumentId; }
			set { SetProperty(ref _stockDocumentId, value); }
		}
		public string stockDocumentNumber
		{
			get { return _stockDocumentNumber; }
			set { SetProperty(ref _stockDocumentNumber, value); }
		}

		[JsonConverter(typeof(StockDocumentTypesJsonConverter))]
		public StockDocumentTypes stockDocumentType
		{
			get { return _stockDocumentType; }
			set { SetProperty(ref _stockDocumentType, value); }
		}

		[JsonConverter(typeof(GetDocumentsResponseStatusesJsonConverter))]
		public GetDocumentsResponseStatuses stockDocumentStatus
		{
			get { return _stockDocumentStatus; }
			set { SetProperty(ref _stockDocumentStatus, value); }
		}

		public string stockDocumentNote
		{
			get { return _stockDocumentNote; }
			set { SetProperty(ref _stockDocumentNote, value); }
		}

		public int stockId
		{
			get { return _stockId; }
			set { SetProperty(ref _stockId, value); }
		}

		public int? stockSourceId
		{
			get { return _stockSourceId; }
			set { SetProperty(ref _stockSourceId, value); }
		}

		[JsonConverter(typeof(DateTimeJsonConverter))]
		public DateTime openDate
		{
			get { return _openDate; }
			set { SetProperty(ref _openDate, value); }
		}

		public string openUser
		{
			get { return _openUser; }
			set { SetProperty(ref _openUser, value); }
		}

		[JsonConverter(typeof(DateTimeJsonConverter))]
		public DateTime? closeDate
		{
			get { return _closeDate; }
			set { SetProperty(ref _closeDate, value); }
		}

		public string closeUser
		{
			get { return _closeUser; }
			set { SetProperty(ref _closeUser, value); }
		}

		[JsonConverter(typeof(DateTimeJsonConverter))]
		public DateTime? modificationDate
		{
			get { return _modificationDate; }
			set { SetProperty(ref _modificationDate, value); }
		}

		public string modificationUser
		{
			get { return _modificationUser; }
			set { SetProperty(ref _modificationUser, value); }
		}

		[JsonConverter(typeof(DateTimeJsonConverter))]
		public DateTime? stockOperationDate
		{
			get { return _stockOperationDate; }
			set { SetProperty(ref _stockOperationDate, value); }
		}

		public string stockOperationUser
		{
			get { return _stockOperationUser; }
			set { SetProperty(ref _stockOperationUser, value); }
		}

		[JsonConverter(typeof(BoolJsonConverter))]
		public bool deliveryOnTheWay
		{
			get { return _deliveryOnTheWay; }
			set { SetProperty(ref _deliveryOnTheWay, value); }
		}

		[JsonConverter(typeof(DateTimeJsonConverter))]
		public DateTime? plannedDeliveryDate
		{
			get { return _plannedDeliveryDate; }
			set { SetProperty(ref _plannedDeliveryDate, value); }
		}

		[JsonConverter(typeof(StockDocumentProductsInPreordeJsonConverter))]
		public StockDocumentProductsInPreorder productsInPreorder
		{
			get { return _productsInPreorder; }
			set { SetProperty(ref _productsInPreorder, value); }
		}

		public int? delivererId
		{
			get { return _delivererId; }
			set { SetProperty(ref _delivererId, value); }
		}

		public StockDocumentPurchaseDocument purchaseDocument
		{
			get { return _purchaseDocument; }
			set { SetProperty(ref _purchaseDocument, value); }
		}

        public int? orderNumber
        {
            get { return _orderNumber; }
            set { SetProperty(ref _orderNumber, value); }
        }

		#endregion
	}

	/// <summary>
	/// The converter for the status of each returned document. There is one converter class per
	/// enum, since each closes EnumJsonConverter over a different type.
	/// </summary>
	public class GetDocumentsResponseStatusesJsonConverter : EnumJsonConverter<GetDocumentsResponseStatuses>
	{
	}
}
