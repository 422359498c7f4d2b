using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models;
using Xunit;

namespace Fenrorex.Mobile.Scanner.Tests
{
    /// <summary>The rules that every panel call of parts 003 and 006 rests on.</summary>
    public class PanelApiTests
    {
        class ForeignRequest : IBaseRequest { }

        [Fact]
        public async Task RequestOfAnotherKindIsRefusedBeforeAnythingIsSent()
        {
            // The panel name can't be resolved: had anything been sent, the error would be a connection error.
            using (var api = new UsersApi(new Session("user", "secret", "panel.invalid")))
            {
                await Assert.ThrowsAsync<ArgumentFenrorexException>(() => api.PostAsync<ForeignRequest, BaseResponse>(90, "get", new ForeignRequest()));
            }
        }
    }
}
