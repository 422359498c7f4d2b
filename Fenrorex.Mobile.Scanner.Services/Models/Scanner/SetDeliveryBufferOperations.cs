/*
 * Defines the clear/confirm delivery buffer operations with an EnumJsonConverter subclass, plus an
 * empty StringJsonConverter subclass for the delivery note.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public enum SetDeliveryBufferOperations
	{
		clear,
		confirm
	}

	public class OperationSetDeliveryBufferJsonConverter : EnumJsonConverter<SetDeliveryBufferOperations>
	{
	}

	public class SetDeliveryNoteJsonConverter : StringJsonConverter
	{
	}

}
