using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.Sessions;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Api
{
    /// <summary>
    /// Login check and server time through the "session" module of the panel API.
    /// </summary>
    public class SessionApi : BasePanelApi
    {
        public SessionApi(Session session) : base(session, "session")
        {
        }

        /// <summary>
        /// Carries only the authenticate block; the reply holds errors when the login or key is
        /// refused.
        /// </summary>
        public async Task<BaseResponse> Login(BaseRequest request)
        {
            return await PostAsync<BaseRequest, BaseResponse>(84, "login", request);
        }

        /// <summary>
        /// Posted with an empty body and no authenticate block, since the key is made from this
        /// time.
        /// </summary>
        public async Task<GetServerTimeResponse> GetServerTime()
        {
            var content = new StringContent("{}", Encoding.UTF8, "application/json");
            var jsonResponse = await PostAsync(new Uri($"https://{session.ShopName}/api/?gate=session/getServerTime/84/json"), content);
            return JsonConvert.DeserializeObject<GetServerTimeResponse>(jsonResponse);
        }
    }
}
