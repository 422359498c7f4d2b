/*
 * Request to remove an opened stock document, named by id and type under params. The request
 * derives from BaseRequestOld, while the empty response derives from BaseResponse.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
    public class RemoveOpenedDocumentRequest : BaseRequestOld
    {
        private RemoveOpenedDocumentParams _params;
        public RemoveOpenedDocumentParams @params { get => _params; set => SetProperty(ref _params, value); }
    }

    public class RemoveOpenedDocumentParams : Observable
    {
        /// <summary>
        /// Both id and type are non-nullable, so neither can be left null; an unset one holds 0 or
        /// the enum's default.
        /// </summary>
        private int _id;
        public int id { get => _id; set => SetProperty(ref _id, value); }

        private StockDocumentTypes _type;
        [JsonConverter(typeof(StockDocumentTypesJsonConverter))]
        public StockDocumentTypes type { get => _type; set => SetProperty(ref _type, value); }
    }


    public class RemoveOpenedDocumentResponse : BaseResponse
    {
    }
}
