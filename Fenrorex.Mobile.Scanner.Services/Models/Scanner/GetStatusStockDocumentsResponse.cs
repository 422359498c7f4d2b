/*
 * Reply to a document status check, adding to BaseResponse a list of results, each a documentId
 * with its status.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetStatusStockDocumentsResponse : BaseResponse
    {
        private List<GetStatusStockDocumentResult> _results;

        public List<GetStatusStockDocumentResult> results
        {
            get => _results; set => SetProperty(ref _results, value);
        }
    }
}
