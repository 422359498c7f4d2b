using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Common.Services
{
    /// <summary>
    /// HttpClient of the API classes; each request carries the panel client id.
    /// </summary>
    public class FenrorexHttpClient : HttpClient
    {
        /// <summary>
        /// Read on every request, so a client id learned later is sent from then on.
        /// </summary>
        public static Func<int> GetPanelClientId { get; set; }

        /// <summary>
        /// Whether requests go through the system proxy; read when a client is created.
        /// </summary>
        public static bool IsProxy { get; set; }

        public FenrorexHttpClient() : base(new HttpClientHandler { UseProxy = IsProxy })
        {
        }

        public override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (GetPanelClientId != null)
            {
                request.Headers.Add("X-Panel-Client-Id", GetPanelClientId().ToString(CultureInfo.InvariantCulture));
            }
            return base.SendAsync(request, cancellationToken);
        }
    }
}
