/*
 * Base for the HTTP API clients: each instance owns one FenrorexHttpClient and posts content
 * through a bounded retry loop. On success it returns the response body as text, and on a
 * non-success status it throws FenrorexException. The static IsTest switch replaces live platform
 * readings, such as the app version, with fixed values. Derived classes serialize with
 * SettingsDefault, and Dispose releases the client.
 */
using System;
using System.Net.Http;
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public abstract class BaseApi : IDisposable
    {
        public static bool IsTest { get; set; } = false;
        public static string _appVersion = "1.0.1.0";
        /// <summary>
        /// Counts total attempts, not extra ones: with 5, a request is sent at most five times.
        /// </summary>
        const int maxReplace = 5; // ile razy rób ponowne wysyłanie mimo błędu
        const int sleepTimeBeforeReplace = 300; // oczekiwanie przed ponowną próbą wysłania

        public static Version AppVersion
        {
            get
            {
                if (!IsTest)
                {
                    return  AppInfo.Version;
                }
                else
                {
                    return new Version(_appVersion);
                }
            }
        }

        protected const string _ExceptionMsg = "Code: {0} Message: {1}";
        protected const string _ArgumentExceptionMsg = "Unsupported type";

        private JsonSerializerSettings settingsDefault;

        protected JsonSerializerSettings SettingsDefault
        {
            // Created once on first use. Ignore drops null-valued properties, so unset nullable
            // request fields are left out of the JSON.
            get => settingsDefault ?? (settingsDefault = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
            });
        }

        protected async Task<string> PostAsync(Uri uri, HttpContent content, bool withReplace = true)
        {
            HttpResponseMessage post = null;
            debug_json_response = String.Empty;

            // przy utracie połączenia sieciowego robię kilka prób wysłania danych
            int retry = 0;
            // On each pass, a thrown exception is swallowed unless this was the last allowed
            // attempt or retrying is off. In that case post keeps whatever an earlier attempt
            // returned.
            do
            {
                retry++;
                try
                {
                    post = await client.PostAsync(uri, content);
                }
                catch (Exception)
                {
                    if (retry >= maxReplace || !withReplace)
                    {
                        throw;
                    }
                }

                // pomimo poprawnego wysłania danych można dostać błąd protokołu
                // i wtedy próba ponownego wysłania
                if ((post == null || !post.IsSuccessStatusCode) && retry < maxReplace && withReplace)
                {
                    // Blocks the current thread for 300 ms before the next attempt.
                    System.Threading.Thread.Sleep(sleepTimeBeforeReplace);
                }
                else
                {
                    break;
                }
            }
            while (true);

            // Trace with withReplace true and five failing statuses: attempts 1 to 4 sleep and
            // loop, attempt 5 breaks out and ends in the throw below. With withReplace false the
            // first response is final.
            if (post != null && post.IsSuccessStatusCode)
            {
                string jsonResponse = await post.Content.ReadAsStringAsync();
                debug_json_response = jsonResponse;
                return jsonResponse;
            }
            else
            {
                // Code and message come from the last response received; the null checks keep the
                // formatting itself from failing.
                throw new FenrorexException(String.Format(_ExceptionMsg, post?.StatusCode, post?.ReasonPhrase));
            }
        }

        protected readonly FenrorexHttpClient client = new FenrorexHttpClient();
        /// <summary>
        /// Reset to empty at the start of each post and filled only on success, so after a failed
        /// call it is empty.
        /// </summary>
        public string debug_json_response = string.Empty;

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
