// Stand-in for the shop's print service (the printer program the panel's printer list points at),
// for tests and trial runs: it takes the form the app posts (action, key, data), records each job
// it accepts in the store and answers as the print service does.
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrorex.Mobile.Common.Services.Models.Printer;
using Newtonsoft.Json;

namespace PanelServer
{
	public class PrintService
	{
		readonly PanelStore store;

		public PrintService(PanelStore store)
		{
			this.store = store;
		}

		public string Handle(string action, string key, string data)
		{
			var job = new PrintJob { Action = action, Key = key, Data = data, Time = DateTime.Now };
			var errors = new List<ErrorCode>();
			lock (store)
			{
				var instance = store.PrinterInstances.Values.FirstOrDefault(i => !string.IsNullOrEmpty(key) && i.accessKey == key);
				try
				{
					if (instance == null)
					{
						errors.Add(Error(1, "Unknown access key"));
					}
					else if (action == "PrintDocumentsFromItem")
					{
						job.Item = JsonConvert.DeserializeObject<PrinterGetDocuments>(data ?? "");
						if (string.IsNullOrEmpty(job.Item?.objectNumber) || job.Item.printerAccessKey != key)
						{
							errors.Add(Error(2, "No object number or wrong printer access key"));
						}
					}
					else if (action == "PrintDocument")
					{
						job.Documents = JsonConvert.DeserializeObject<List<MakePrintDocument>>(data ?? "") ?? new List<MakePrintDocument>();
						var addresses = (instance.documentPrinters ?? new List<Fenrorex.Mobile.Common.Services.Models.Fiskalizator.GetPanelPrintersDocumentPrinters>())
							.Concat(instance.fiscalPrinters ?? new List<Fenrorex.Mobile.Common.Services.Models.Fiskalizator.GetPanelPrintersFiscalPrinters>())
							.SelectMany(p => new[] { p.printerNetworkAddress, p.printerNetworkSslAddress }).Where(a => !string.IsNullOrEmpty(a)).ToList();
						errors.AddRange(job.Documents.Where(d => !addresses.Contains(d.Printer)).Select(d => Error(3, $"Unknown printer {d.Printer}")));
						if (job.Documents.Count == 0)
						{
							errors.Add(Error(2, "Nothing to print"));
						}
					}
					else
					{
						errors.Add(Error(4, $"Unknown action {action}"));
					}
				}
				catch (JsonException e)
				{
					errors.Add(Error(2, "Bad data: " + e.Message));
				}
				if (errors.Count == 0)
				{
					store.PrintJobs.Add(job);
				}
			}
			return JsonConvert.SerializeObject(new PrinterErrorResponse
			{
				Code = errors.FirstOrDefault()?.Code ?? 0,
				ErrorMessage = errors.FirstOrDefault()?.ErrorMessage ?? "",
				Errors = errors,
				Success = errors.Count == 0
			});
		}

		static ErrorCode Error(int code, string message) => new ErrorCode { Code = code, ErrorMessage = message, Success = false };
	}
}
