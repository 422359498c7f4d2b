/*
 * Single call that sends a request to the "suppliers" section's remote "get" action and returns
 * the typed reply.
 */
using Fenrorex.Mobile.Common.Services.Models.Suppliers;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public class SuppliersApi : BasePanelApi
    {
        public SuppliersApi(Session session) : base(session, "suppliers")
        {
        }

        /// <summary>
        /// GetRequest and GetResponse resolve to the Suppliers models through the using directive.
        /// The Users API has types with the same names.
        /// </summary>
        public async Task<GetResponse> Get(GetRequest request)
        {
            return await PostAsync<GetRequest, GetResponse>(
                95,
                "get", request, true, false);
        }
    }
}
