/*
 * Request for updating a document, carrying UpdateDocumentParams under the JSON field params on a
 * BaseRequest; the @ only escapes the params keyword.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments
{
    public class UpdateDocumentRequest : BaseRequest
    {
        private UpdateDocumentParams _params;
        public UpdateDocumentParams @params { get => _params; set => SetProperty(ref _params, value); }
    }
}
