/*
 * Reply to the aside increment, adding no fields to BaseResponse.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class IncrementAsideResponse: BaseResponse
    {
    }
}
