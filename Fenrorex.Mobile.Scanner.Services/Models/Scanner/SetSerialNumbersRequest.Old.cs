/*
 * Request model for SetSerialNumbers, whose @params holds a list of SerialNumberHistoryEntry
 * items.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public class SetSerialNumbersRequest : BaseRequestOld
	{
		#region Public properties

		private SetSerialNumbersParams _params;
		public SetSerialNumbersParams @params { get { return _params; } set { SetProperty(ref _params, value); } }

		#endregion
	}

	public class SetSerialNumbersParams : Observable
	{
		#region Public properties

		/// <summary>
		/// The backing field's name differs from the property's. Newtonsoft and callers see the
		/// public name serial_numbers by default, so renaming the field has no effect outside this
		/// class.
		/// </summary>
		private List<SerialNumberHistoryEntry> _serialNumberHistoryEntries;
		public List<SerialNumberHistoryEntry>serial_numbers { get { return _serialNumberHistoryEntries; } set { SetProperty(ref _serialNumberHistoryEntries, value); } }

		#endregion
	}
}
