/*
 * Posts a currencies "get" request to gate currencies/get/94/json and returns the typed response
 * with its currency list.
 */
using System;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Services.Models.Currencies;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public class CurrenciesApi : BasePanelApi
    {
        public CurrenciesApi(Session session) : base(session, "currencies")
        {
        }

        public async Task<GetResponse> Get(GetRequest request)
        {
            return await PostAsync<GetRequest, GetResponse>(94, "get", request);
        }
    }
}
