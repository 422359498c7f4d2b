using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	/// <summary>
	/// Wire values add and remove are sent through SetProductAdditionalLocationSettingsJsonConverter.
	/// </summary>
	public enum SetProductAdditionalLocationSettings
	{
		add,
		remove
	}

}
