/*
 * Requests the location list from gate locations/get/124/json and returns it as the typed
 * locations response.
 */
using System;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Services.Models.Locations;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public class LocationsApi : BasePanelApi
    {
        public LocationsApi(Session session) : base(session, "locations")
        {
        }

        public async Task<GetResponse> Get(GetRequest request)
        {
            return await PostAsync<GetRequest, GetResponse>(124, "get", request);
        }
    }
}
