/*
 * Response for SetStocktakingBuffer that adds no members to BaseResponse.
 */
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public class SetStocktakingBufferResponse : BaseResponse
	{
	}
}
