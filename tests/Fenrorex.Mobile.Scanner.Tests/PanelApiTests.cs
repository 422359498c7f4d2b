/*
 * Checks, against the shared host from Panel.Host, the rules that panel calls rest on: a request
 * type the API does not accept is refused on the device with ArgumentFenrorexException, and Login
 * succeeds only with the right password. It also checks that one session, reused by UsersApi,
 * FiskalizatorApi and AppSubscriptionApi, is accepted by each of them. The first test needs no
 * host: it points at a name that can't be resolved, so only a check made before sending can raise
 * the expected exception.
 */
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.AppSubscription;
using Fenrorex.Mobile.Common.Services.Models.Fiskalizator;
using Fenrorex.Mobile.Common.Services.Models.Users;
using Xunit;

namespace Fenrorex.Mobile.Scanner.Tests
{
    /// <summary>The rules that every panel call of Fenrorex.Mobile.Common.Services and Fenrorex.Mobile.Scanner.Services rests on.</summary>
    public class PanelApiTests
    {
        /// <summary>
        /// An empty request type known only to this test, passed where a request the API knows is
        /// expected.
        /// </summary>
        class ForeignRequest : IBaseRequest { }

        [Fact]
        public async Task RequestOfAnotherKindIsRefusedBeforeAnythingIsSent()
        {
            // The panel name can't be resolved: had anything been sent, the error would be a connection error.
            using (var api = new UsersApi(new Session("user", "secret", "panel.invalid")))
            {
                // Only the exception type is checked, so a connection failure would surface as
                // another exception and fail the assertion.
                await Assert.ThrowsAsync<ArgumentFenrorexException>(() => api.PostAsync<ForeignRequest, BaseResponse>(90, "get", new ForeignRequest()));
            }
        }

        [Fact]
        public async Task PanelLoginTakesTheRightPasswordOnly()
        {
            var host = await Panel.Host;
            var session = new Session("admin", "admin123", host.PanelName);
            // A successful login returns true and leaves LastError null.
            Assert.True(await session.Login());
            Assert.Null(session.LastError);

            var wrong = new Session("admin", "wrong", host.PanelName);
            Assert.False(await wrong.Login());
            // A wrong password gives false, fault code 1 and a non-empty fault text.
            Assert.Equal(1, wrong.LastError.faultCode);
            Assert.False(string.IsNullOrEmpty(wrong.LastError.faultString));
        }

        [Fact]
        public async Task EachRequestKindCarriesItsAuthenticateBlock()
        {
            var session = new Session("admin", "admin123", (await Panel.Host).PanelName);
            using (var api = new UsersApi(session))
            {
                // A missing errors block counts as fault code 0, so both mean success.
                Assert.Equal(0, (await api.Get(new GetRequest())).errors?.faultCode ?? 0);
            }
            using (var api = new FiskalizatorApi(session))
            {
                Assert.Equal(0, (await api.GetPanelPrinters(new GetPanelPrintersRequest())).errors?.faultCode ?? 0);
            }
            // The key of the third kind is accepted; what is refused is the licence itself.
            using (var api = new AppSubscriptionApi(session))
            {
                // No null check on errors here: the test needs an errors block, and its absence
                // would throw and fail.
                Assert.Equal(5, (await api.SetActive(new SetActiveRequest { @params = new SetActiveParams() })).errors.faultCode);
            }
        }
    }
}
