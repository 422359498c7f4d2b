/*
 * Names the five verify and unverify operations on a return; the members take the values 0 to 4 in
 * declared order.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public enum SetReturnStatusOperations
	{
		verify_positive,
		verify_negative,
		unverify_positive,
		unverify_negative,
		unverify_came
	}
}
