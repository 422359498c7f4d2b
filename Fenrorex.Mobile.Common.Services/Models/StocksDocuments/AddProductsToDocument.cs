/*
 * Models the body of a call that adds product lines to a stock document. The request wraps one
 * AddProductsToDocumentParams, which names the document by id and type and lists product lines.
 * Each line has a product id, a size, a quantity and a purchase price. The response type adds
 * nothing to BaseResponse.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{	
	/// <summary>
	/// Derives from BaseRequestOld rather than BaseRequest like the other request models here, so
	/// its inherited members come from that base.
	/// </summary>
	public class AddProductsToDocumentRequest : BaseRequestOld
	{
		#region | Members |

		private AddProductsToDocumentParams _params;

		#endregion

		#region | Presentation Properties |

		public AddProductsToDocumentParams @params
		{
			get { return _params; }
			set { SetProperty(ref _params, value); }
		}

		#endregion
	}

	public class AddProductsToDocumentParams : Observable
	{
		#region | Members |

		private int? _id;
		private StockDocumentTypes? _type;
		private List<AddProductsToDocumentProducts> _products;

		#endregion

		#region | Presentation Properties |

		public int? id
		{
			get { return _id; }
			set { SetProperty(ref _id, value); }
		}

		/// <summary>
		/// Written and read through StockDocumentTypesJsonConverter instead of the serializer's
		/// default enum handling; being nullable, it can be left unset.
		/// </summary>
		[JsonConverter(typeof(StockDocumentTypesJsonConverter))]
		public StockDocumentTypes? type
		{
			get { return _type; }
			set { SetProperty(ref _type, value); }
		}

		public List<AddProductsToDocumentProducts> products
		{
			get { return _products; }
			set { SetProperty(ref _products, value); }
		}

		#endregion
	}

	public class AddProductsToDocumentProducts : Observable
	{
		#region | Members |

		private int? _product;
		private string _size;
		/// <summary>
		/// Quantity and price are decimal? rather than double, so amounts such as 0.1 stay exact,
		/// and either can be left null.
		/// </summary>
		private decimal? _quantity;
		private decimal? _productPurchasePrice;

		#endregion

		#region | Presentation Properties |

		public int? product
		{
			get { return _product; }
			set { SetProperty(ref _product, value); }
		}

		public string size
		{
			get { return _size; }
			set { SetProperty(ref _size, value); }
		}

		public decimal? quantity
		{
			get { return _quantity; }
			set { SetProperty(ref _quantity, value); }
		}

		public decimal? productPurchasePrice
		{
			get { return _productPurchasePrice; }
			set { SetProperty(ref _productPurchasePrice, value); }
		}

		#endregion
	}

	public class AddProductsToDocumentResponse : BaseResponse
	{
	}
}
