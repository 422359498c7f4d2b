/*
 * Inserts order documents by posting to gate ordersdocuments/insertDocuments/89/json, with
 * authentication and retrying handled by BasePanelApi and BaseApi.
 */
using System;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Services.Models.OrdersDocuments;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public class OrdersDocumentsApi : BasePanelApi
    {
        public OrdersDocumentsApi(Session session) : base(session, "ordersdocuments")
        {

        }
        public async Task<InsertDocumentsResponse> InsertDocuments(InsertDocumentsRequest request)
        {
            return await PostAsync<InsertDocumentsRequest, InsertDocumentsResponse>(89, "insertDocuments", request);
        }
    }
}
