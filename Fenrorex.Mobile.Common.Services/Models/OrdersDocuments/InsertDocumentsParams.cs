/*
 * Parameters for the document insert call: a list of documents sent in one request, each naming
 * its own order serial number.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersDocuments
{
    public class InsertDocumentsParams : Observable
    {
        private List<InsertDocumentsDocument> _documents;

        public List<InsertDocumentsDocument> documents
        {
            get { return _documents; }
            set { SetProperty(ref _documents, value); }
        }
    }
}
