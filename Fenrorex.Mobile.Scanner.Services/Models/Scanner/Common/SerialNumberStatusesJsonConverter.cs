/*
 * Empty subclass that gives EnumJsonConverter over SerialNumberStatuses a type name of its own.
 */
using Fenrorex.Mobile.Common.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common
{
	public class SerialNumberStatusesJsonConverter : EnumJsonConverter<SerialNumberStatuses>
	{
	}
}
