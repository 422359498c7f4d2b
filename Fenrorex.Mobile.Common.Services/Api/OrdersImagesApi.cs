/*
 * Wraps four operations on order images, get, getIds, insert and delete. Each posts its own
 * request type to the "ordersimages" gate with API number 97 and returns the matching response.
 * These types come from the OrdersImages models namespace, so they are distinct from same-named
 * types in other namespaces.
 */
using System;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Services.Models.OrdersImages;
using Xamarin.Forms.Internals;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public class OrdersImagesApi : BasePanelApi
    {
        public OrdersImagesApi(Session session) : base(session, "ordersimages")
        {

        }

        public async Task<GetResponse> Get(GetRequest request)
        {
            return await PostAsync<GetRequest, GetResponse>(97, "get", request);
        }

         public async Task<GetIdsResponse> GetIds(GetIdsRequest request)
        {
            return await PostAsync<GetIdsRequest, GetIdsResponse>(97, "getIds", request);
        }

         public async Task<InsertResponse> Insert(InsertRequest request)
        {
            return await PostAsync<InsertRequest, InsertResponse>(97, "insert", request);
        }

         public async Task<DeleteResponse> Delete(DeleteRequest request)
        {
            return await PostAsync<DeleteRequest, DeleteResponse>(97, "delete", request);
        }
    }
}
