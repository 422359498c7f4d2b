/*
 * Response to the document insert call: the inherited response fields plus a list of per-document
 * results, each naming the order serial number and document name it reports on.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersDocuments
{
    public class InsertDocumentsResponse : BaseResponse
    {
        private List<InsertDocumentsResult> _documentsResults;

        public List<InsertDocumentsResult> documentsResults
        {
            get { return _documentsResults; }
            set { SetProperty(ref _documentsResults, value); }
        }
    }
}
