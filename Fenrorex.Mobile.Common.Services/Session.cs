using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.Sessions;

namespace Fenrorex.Mobile.Common.Services
{
    /// <summary>
    /// One user's credentials on one panel; the key of each request is made from the password and
    /// the panel's date.
    /// </summary>
    public class Session
    {
        private readonly string password;

        /// <summary>
        /// Panel time minus device time, read once per session.
        /// </summary>
        private TimeSpan? serverTimeOffset;

        public Session(string Username, string Password, string panelName, int timeout = 60)
        {
            UserLogin = Username;
            password = Password;
            ShopName = panelName;
            Timeout = timeout;
        }

        public string UserLogin { get; }

        /// <summary>
        /// Panel host, with an optional :port.
        /// </summary>
        public string ShopName { get; }

        /// <summary>
        /// HTTP timeout of this session's requests, in seconds.
        /// </summary>
        public int Timeout { get; }

        /// <summary>
        /// Error block of the last failed Login or ServerTime call; null when there was none.
        /// </summary>
        public Error LastError { get; private set; }

        /// <summary>
        /// Lowercase hex SHA-256 of the UTF-8 text.
        /// </summary>
        public static string HashPassword(string text)
        {
            using (var sha = SHA256.Create())
            {
                var builder = new StringBuilder();
                foreach (var b in sha.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// The key changes with the panel's date, so the server accepts it on that day only.
        /// </summary>
        public static string MakeKey(string password, DateTime serverTime)
        {
            return HashPassword(HashPassword(password) + serverTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        public async Task<string> AuthenticateKey()
        {
            return MakeKey(password, await ServerTime());
        }

        /// <summary>
        /// When the panel answers with an error, LastError is set and device time is returned.
        /// </summary>
        public async Task<DateTime> ServerTime()
        {
            if (serverTimeOffset == null)
            {
                GetServerTimeResponse response;
                using (var api = new SessionApi(this))
                {
                    response = await api.GetServerTime();
                }
                if (response.errors != null && response.errors.faultCode != 0)
                {
                    LastError = response.errors;
                    return DateTime.Now;
                }
                LastError = null;
                serverTimeOffset = response.serverTime - DateTime.Now;
            }
            return DateTime.Now + serverTimeOffset.Value;
        }

        public Task<DateTime> GetServerTime()
        {
            return ServerTime();
        }

        /// <summary>
        /// False, with LastError set, when the panel refuses the login or key; a transport failure
        /// throws.
        /// </summary>
        public async Task<bool> Login()
        {
            LastError = null;
            BaseResponse response;
            using (var api = new SessionApi(this))
            {
                response = await api.Login(new BaseRequest());
            }
            if (response.errors == null || response.errors.faultCode == 0)
            {
                return true;
            }
            LastError = response.errors;
            return false;
        }
    }
}
