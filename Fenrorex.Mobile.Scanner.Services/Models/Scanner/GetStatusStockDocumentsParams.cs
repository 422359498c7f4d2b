/*
 * Parameters for a document status check: a list of GetStatusStockDocument entries, each a
 * document id with its type. The list starts null until assigned.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetStatusStockDocumentsParams : Observable
    {
        private List<GetStatusStockDocument> _documents;


        public List<GetStatusStockDocument> documents
        {
            get => _documents; set => SetProperty(ref _documents, value);
        }
    }
}
