using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.Users
{
    /// <summary>
    /// All panel users; GetUsersStocksResponse holds the rows of each user's rights.
    /// </summary>
    public class GetResponse : BaseResponse
    {
        #region | Presentation Properties |

        private List<GetUsers> _users = new List<GetUsers>();

        [JsonConverter(typeof(ListNullableJsonConverter<GetUsers>))]
        public List<GetUsers> users
        {
            get { return _users; }
            set { SetProperty(ref _users, value); }
        }

        #endregion
    }
}
