using System;
using Fenrorex.Mobile.Common.Json;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.Sessions
{
    /// <summary>
    /// The panel's local time, in the date format of DateTimeJsonConverter.
    /// </summary>
    public class GetServerTimeResponse : BaseResponse
    {
        #region | Presentation Properties |

        private DateTime _serverTime;

        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime serverTime
        {
            get { return _serverTime; }
            set { SetProperty(ref _serverTime, value); }
        }

        #endregion
    }
}
