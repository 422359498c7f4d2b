/*
 * Fetches the panel's printer setup from gate fiskalizator/getPanelPrinters/84/json; isDebug is
 * passed as false, so no debug parameter is added to the URL.
 */
using System;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Services.Models.Fiskalizator;
using Xamarin.Forms.Internals;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public class FiskalizatorApi : BasePanelApi
    {
        public FiskalizatorApi(Session session) : base(session, "fiskalizator")
        {
        }

        public async Task<GetPanelPrintersResponse> GetPanelPrinters(GetPanelPrintersRequest request)
        {
            return await PostAsync<GetPanelPrintersRequest, GetPanelPrintersResponse>(84, "getPanelPrinters", request, isDebug: false);
        }
    }
}
