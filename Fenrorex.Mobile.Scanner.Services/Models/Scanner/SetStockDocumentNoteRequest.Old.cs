/*
 * Request model for SetStockDocumentNote: @params pairs a stock document id with a comment string.
 */
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public class SetStockDocumentNoteRequest : BaseRequestOld
	{
		#region Public	properties

		private SetStockDocumentNoteParams _params;
		public SetStockDocumentNoteParams @params { get { return _params; } set { SetProperty(ref _params, value); } }

		#endregion
	}

	public class SetStockDocumentNoteParams : Observable
	{
		#region Public properties

		private int _stockdocument_id;
		/// <summary>
		/// Spelled stockdocument_id, with no underscore between stock and document, unlike most
		/// names here.
		/// </summary>
		public int stockdocument_id { get { return _stockdocument_id; } set { SetProperty(ref _stockdocument_id, value); } }

		private string _comment;
		public string comment { get { return _comment; } set { SetProperty(ref _comment, value); } }

		#endregion
	}
}
