/*
 * Three enums used for shop data and stock document types. None sets explicit values, so each
 * member's number is its position counting from zero.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public enum GetShopDataStockStateConfigType
	{
		uncontrolled,
		bridge,
		outside
	}

	public enum GetShopDataMainStockSystemType
	{
		other,
		fenrorex
	}

	public enum GetStatusStockDocumentType
	{
		stock_document,
		stock_invoice
	}
}
