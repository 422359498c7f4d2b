/*
 * Stock document states with fixed numbers: undefined is 0, closed is 1 and open is 2, even if the
 * members are reordered.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public enum GetStatusStockDocumentStatuses
	{
		document_status_undefined = 0,
		document_status_closed = 1,
		document_status_open = 2
	}
}
