/*
 * Posts a print job as a url-encoded form to the address fixed at construction. The typed payload
 * is turned into a JSON string and sent in the data field next to the action and key. The reply
 * body is then parsed as a PrinterErrorResponse.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Services.Models.Printer;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public class PrinterApi : BaseApi
    {
        /// <summary>
        /// Every Print call posts to this address. It is set once in the constructor and never
        /// changed.
        /// </summary>
        private readonly Uri address;

        public PrinterApi(Uri address)
        {
            this.address = address;
        }

        public async Task<PrinterErrorResponse> Print<T>(PrinterBaseRequest<T> request, bool withReplace = false)
        {
            // The payload uses the inherited SettingsDefault. It travels as JSON text nested
            // inside the form body, not as form fields of its own.
            var printData = JsonConvert.SerializeObject(request.data, Formatting.None, SettingsDefault);

            var fcc = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                {"action", request.action},
                {"key", request.key},
                {"data", printData}
            });
            
            // withReplace is passed through unchanged to the inherited PostAsync.
            var response = await PostAsync(address, fcc, withReplace);

            return JsonConvert.DeserializeObject<PrinterErrorResponse>(response);
        }
    }
}
