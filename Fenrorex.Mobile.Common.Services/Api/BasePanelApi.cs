/*
 * Turns typed request objects into authenticated JSON posts to a shop panel gate, and turns the
 * replies back into typed responses. PostAsync<T,R> fills the request's authenticate block
 * according to which of three request base types it derives from, then serializes it. It sends the
 * JSON through BaseApi.PostAsync to a URL built from the shop name, module, method and API number,
 * and deserializes the reply into R. Each subclass fixes the module name through the constructor.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.Fiskalizator;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public abstract class BasePanelApi  : BaseApi
    {
        private readonly string _moduleName;

        protected readonly Session session;

        /// <summary>
        /// Keeps subclasses from being built without a session and module name.
        /// </summary>
        private BasePanelApi() { }

        protected BasePanelApi(Session session, string moduleName)
        {
            _moduleName = moduleName;
            this.session = session;
            // The session timeout is read as seconds and applies to every post made by this
            // instance.
            client.Timeout = TimeSpan.FromSeconds(session.Timeout);
        }

        private Uri GetPanelUrl(int nrApi, string metodName, bool isDebug)
        {
            string debug = isDebug ? "&XDEBUG_SESSION_START=1" : "";
            return new Uri($"https://{session.ShopName}/api/?gate={_moduleName}/{metodName}/{nrApi}/json{debug}");
        }

        private async Task SetAuthenticate(BaseRequest request)
        {
            // Each call awaits a key from the session, so a key is fetched for every request sent.
            request.authenticate = new Authenticate
            {
                userLogin = session.UserLogin,
                authenticateKey = await session.AuthenticateKey()
            };
        }

        private async Task SetAuthenticate(BaseRequestOld request)
        {
            request.authenticate = new AuthenticateOld
            {
                system_login = session.UserLogin,
                system_key = await session.AuthenticateKey()
            };
        }

        private async Task SetAuthenticate(BaseRequestOld2 request)
        {
            request.authenticate = new AuthenticateOld2
            {
                systemLogin = session.UserLogin,
                systemKey = await session.AuthenticateKey()
            };
        }

        public async Task<R> PostAsync<T,R>(int nrApi, string metodName, T request, bool withReplace = true, bool isDebug = false)
            where T : class, IBaseRequest
            where R : class, IBaseResponse

        {
            // The first matching base type wins, and the authenticate block is written into the
            // caller's own request object. Any other type fails before anything is sent.
            if (request is BaseRequest)
            {
                await SetAuthenticate(request as BaseRequest);
            }
            else if (request is BaseRequestOld)
            {
                await SetAuthenticate(request as BaseRequestOld);
            }
             else if (request is BaseRequestOld2)
            {
                await SetAuthenticate(request as BaseRequestOld2);
            }
            else
            {
                throw new ArgumentFenrorexException(_ArgumentExceptionMsg, typeof(T).Name);
            }

            // Nulls are omitted per SettingsDefault; the response below is read with default
            // serializer settings.
            var content = new StringContent(JsonConvert.SerializeObject(request, Newtonsoft.Json.Formatting.None, SettingsDefault), Encoding.UTF8, "application/json");
            var jsonResponse = await PostAsync(GetPanelUrl(nrApi, metodName, isDebug), content, withReplace);

            return JsonConvert.DeserializeObject<R>(jsonResponse);
        }
    }
}
