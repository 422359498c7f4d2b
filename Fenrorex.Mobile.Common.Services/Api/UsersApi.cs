/*
 * Single call that sends a request to the "users" section's remote "get" action and returns the
 * typed reply.
 */
using Fenrorex.Mobile.Common.Services.Models.Users;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public class UsersApi : BasePanelApi
    {
        public UsersApi(Session session) : base(session, "users")
        {
        }

        /// <summary>
        /// GetRequest and GetResponse here are the Users models. This call passes 90, while
        /// suppliers passes 95.
        /// </summary>
        public async Task<GetResponse> Get(GetRequest request)
        {
            return await PostAsync<GetRequest, GetResponse>(
                90,
                "get", request, true, false);
        }
    }
}
