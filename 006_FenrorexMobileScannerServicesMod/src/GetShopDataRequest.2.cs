using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	/// <summary>
	/// Member names serve as the wire values; do not rename them.
	/// </summary>
	public enum GetShopDataStockStateConfigType
	{
		uncontrolled,
		bridge,
		outside
	}

	public enum GetShopDataMainStockSystemType
	{
		other,
		fenrorex
	}

	/// <summary>
	/// Asks for the status of stock documents of a single document_type.
	/// </summary>
	public class GetStatusStockDocumentsRequest : BaseRequestOld
	{
		#region Public	properties

		private GetStatusStockDocumentParams _params;
		public GetStatusStockDocumentParams @params { get { return _params; } set { SetProperty(ref _params, value); } }

		#endregion
	}

	public class GetStatusStockDocumentParams : Observable
	{
		#region Public properties

		private GetStatusStockDocumentType _document_type;
		/// <summary>
		/// Sent as the member name, stock_document or stock_invoice.
		/// </summary>
		[JsonConverter(typeof(GetStatusStockDocumentTypeJsonConverter))]
		public GetStatusStockDocumentType document_type { get { return _document_type; } set { SetProperty(ref _document_type, value); } }

		#endregion
	}

	public enum GetStatusStockDocumentType
	{
		stock_document,
		stock_invoice
	}

	public class GetStatusStockDocumentTypeJsonConverter : EnumJsonConverter<GetStatusStockDocumentType>
	{
	}
}
