/*
 * Wraps two calls on the "products" section named to the base class. Each forwards a remote method
 * name and its request to the inherited PostAsync and returns the typed result.
 */
using Fenrorex.Mobile.Common.Services.Models.Products;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public class ProductsApi : BasePanelApi
    {
        public ProductsApi(Session session) : base(session, "products")
        {
        }

        /// <summary>
        /// The leading number is 124 here and 90 in GetDeleted. Each call passes its own number
        /// unchanged.
        /// </summary>
        public async Task<GetSKUByBarcodeResponse> GetSKUByBarcode(GetSKUByBarcodeRequest request)
        {
            return await PostAsync<GetSKUByBarcodeRequest, GetSKUByBarcodeResponse>(
                124,
                "getSKUbyBarcode", request, true, false);
        }

        public async Task<GetDeletedResponse> GetDeleted(GetDeletedRequest request)
        {
            return await PostAsync<GetDeletedRequest, GetDeletedResponse>(
                90,
                "get", request, true, false);
        }  
    }
}
