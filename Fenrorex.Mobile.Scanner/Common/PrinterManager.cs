/*
 * Runs test prints and order-driven document prints by sending requests to the printer instances
 * behind the user's configured printers, and lists configured printers whose instance runs an
 * unsupported version. A test print resolves one printer by type, finds its instance and sends a
 * single document. A panel print sends one request to every instance behind the user's default
 * printers and awaits them all together. Both paths return without sending anything when auto
 * printing is disabled in config, and both merge failed replies into one message through
 * ParseResponse before throwing. Printer settings and instances come from the shared static
 * config, and panel print failures are also written to the event log.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Common.Extensions;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models.Fiskalizator;
using Fenrorex.Mobile.Common.Services.Models.Printer;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Common
{
	public class PrinterManager
	{

		#region Languages

		public string LabelNotFoundFiscalPrinter => $"{Loc.ByKeyDefault("UzytkownikNiePosiadaDrukarkiFiskalnejDlaParagonow", "Użytkownik nie posiada drukarki fiskalnej dla paragonów")}.";
		public string LabelNotFoundInvoiceFiscalPrinter => $"{Loc.ByKeyDefault("UzytkownikNiePosiadaDrukarkiFiskalnejDlaFakturVAT", "Użytkownik nie posiada drukarki fiskalnej dla faktur VAT")}.";
		public string LabelNotFoundCourierLabelPrinter => $"{Loc.ByKeyDefault("UzytkownikNiePosiadaDrukarkiEtykietDlaKurierow", "Użytkownik nie posiada drukarki etykiet dla kurierów")}.";
		public string LabelNotFoundDocumentlPrinter => $"{Loc.ByKeyDefault("UzytkownikNiePosiadaDrukarkiDokumentowSprzedazyWydrukiWFormacieA4", "Użytkownik nie posiada drukarki dokumentów sprzedaży (wydruki w formacie A4)")}.";
		public string LabelNotFoundInstancePrinter => $"{Loc.ByKeyDefault("NieZnalezionoInstancjiGarveRelPrinterPasujacejDoWybranejDrukarki", "Nie znaleziono instancji GarveRel Printer pasującej do wybranej drukarki")}.";
		public string LabelNotFoundInstanceDefaultPrinter => $"{Loc.ByKeyDefault("NieZnalezionoInstancjiGarveRelPrinterPasujacejDoWybranychDrukarekUzytkownika", "Nie znaleziono instancji GarveRel Printer pasującej do wybranych drukarek użytkownika")}.";
		/// <summary>
		/// These three labels end in ": " so that ParseResponse can append a code, a message or an
		/// exception text directly after them.
		/// </summary>
		public string LabelCriticalError => $"{Loc.ByKeyDefault("BladKrytyczny", "Błąd krytyczny")}: ";
		public string LabelErorrCode => $"{Loc.ByKeyDefault("KodBledu", "Kod błędu")}: ";
		public string LabelErrorMessage => $"{Loc.ByKeyDefault("Komunikat", "Komunikat")}: ";

		public string LabelUnsupportedPrinters => Loc.ByKeyDefault("NastepujaceDrukarkiSaPodlaczoneDoWersjiStarszejNizFENROREXPrinter50DrukowanieNaTychDrukarkachNieBedzieMozliwe", "Nastepujace drukarki są podłączone do wersji starszej niż FENROREX Printer 5.0 drukowanie na tych drukarkach nie bedzie możliwe");

		/// <summary>
		/// Builds the header for one failing instance: the first label, the printer name on its own
		/// line, a blank line, then the second label, ending in a line break so that the error
		/// lines follow below.
		/// </summary>
		public string LabelErrorMsgInstancePrinterName(string printerName) => $"{Loc.ByKeyDefault("InstancjaGarveRelPrinterONazwie", "Instancja GarveRel Printer o nazwie")}: {Environment.NewLine}{printerName}{Environment.NewLine}{Environment.NewLine}{Loc.ByKeyDefault("zwrocilaNastepujaceBledy", $"zwróciła następujące błędy", args: printerName)}: {Environment.NewLine}";


		public string LabelFiscalReceiptPrinterName => Loc.ByKeyDefault("DrukarkaFiskalnaDlaParagonow", "Drukarka fiskalna dla paragonów");
		public string LabelFiscalInvoicePrinterName => Loc.ByKeyDefault("DrukarkaFiskalnaDlaFakturVAT", "Drukarka fiskalna dla faktur VAT");
		public string LabelSalesDocumentPrinterName => Loc.ByKeyDefault("DrukarkaDokumentowSprzedazyWydrukiWFormacieA4", "Drukarka dokumentów sprzedaży (wydruki w formacie A4)");
		public string LabelCourierLabelPrinterName => Loc.ByKeyDefault("DrukarkaEtykietDlaWydrukowMniejszychNizA4NpTermiczna", "Drukarka etykiet (dla wydruków mniejszych niż A4, np. termiczna)");



		#endregion

		/// <summary>
		/// Instances that report no version or a lower version than this are listed by
		/// GetDefaultPrinterNamesBelongsToUnsupportedPrinterInstance.
		/// </summary>
		public static readonly Version minimalSupportedPrinterVersion = new Version(5, 1, 4, 0);
		/// <summary>
		/// Sent as the document body of both fiscal test prints; the label and sales document tests
		/// send no body.
		/// </summary>
		private const string exampleVatRate = "23";
		/// <summary>
		/// Resolved once through DependencyService when the class is first used, so both services
		/// must be registered before any PrinterManager member is touched; every instance of the
		/// class shares them.
		/// </summary>
		private static readonly IEventLogSqlHelper eventHelper = DependencyService.Get<IEventLogSqlHelper>();

		private static readonly IConfig config = DependencyService.Get<IConfig>();


		/// <summary>
		/// Chooses the address placed into a test document: the SSL address when it is non-empty,
		/// otherwise the plain network address.
		/// </summary>
		static string GetPrinterAddress(GetPanelPrintersDocumentPrinters printer)
		{
			if (!string.IsNullOrEmpty(printer.printerNetworkSslAddress))
			{
				return printer.printerNetworkSslAddress;
			}

			return printer.printerNetworkAddress;
		}

		/// <summary>
		/// Builds the base URI for calls to an instance, preferring a non-empty SSL address; any
		/// port in the address string is replaced by restPort, which must have a value or reading
		/// Value throws.
		/// </summary>
		static Uri GetPrinterInstanceAddress(GetPanelPrintersInstancePrinter instancePrinter)
		{
			var printerUrl = string.IsNullOrEmpty(instancePrinter.ipAddressSsl) ? instancePrinter.ipAddress : instancePrinter.ipAddressSsl;
			var printerUriBuilder = new UriBuilder(printerUrl)
			{
				Port = instancePrinter.restPort.Value
			};

			return printerUriBuilder.Uri;
		}

		/// <summary>
		/// Metoda odpowiedzialna za wykonanie wydruków testowych
		/// </summary>
		async Task PrintTest(PrinterType printerType, MakePrintDocument documentData, string printerNotFoundMsg)
		{

			// With auto printing disabled, every test print quietly does nothing rather than
			// raising an error.
			if (config.IsAutoPrintingDisabled)
			{
				return;
			}

			var userPrinters = config.GetUserPrinters();
			// TryGetValue leaves printer null when the type has no entry, so a missing key and a
			// null entry both end in the caller's not-found message.
			userPrinters.TryGetValue(printerType, out var printer);
			if (printer == null)
			{
				throw new FenrorexException(printerNotFoundMsg);
			}

			// A printer address already set by the caller is kept; only an empty one is filled
			// from the configured printer.
			if (string.IsNullOrEmpty(documentData.Printer))
			{
				documentData.Printer = GetPrinterAddress(printer);
			}

			var printerInstance = config.GetPrinterInstance(printer);

			if (printerInstance == null)
			{
				throw new FenrorexException(LabelNotFoundInstancePrinter);
			}

			var request = new PrinterTestPrintRequest()
			{
				action = "PrintDocument",
				key = printerInstance.accessKey,
				data = new List<MakePrintDocument>
				{
					documentData
				}
			};

			var api = new PrinterApi(GetPrinterInstanceAddress(printerInstance));
			// A faulted request throws at the await, so ParseResponse here only judges the reply
			// that actually came back.
			var response = api.Print(request);
			await response;

			if (!ParseResponse(printerInstance, response, out var errorMsg))
			{
				throw new Exception(errorMsg);
			}

		}

		/// <summary>
		/// Drukowanie wydruku testowego paragonu
		/// </summary>
		public async Task PrintTestReceipt()
		{
			var fiscalPrintData = new MakePrintDocument
			{
				DocumentType = "PrintTestReceipt",
				DocumentBody = exampleVatRate
			};

			await PrintTest(PrinterType.FiscalReceipt, fiscalPrintData, LabelNotFoundFiscalPrinter);

		}

		/// <summary>
		/// Drukowanie wydruku testowego faktury
		/// </summary>
		public async Task PrintTestFiscalInvoice()
		{
			var fiscalPrintData = new MakePrintDocument
			{
				DocumentType = "PrintTestFiscalInvoice",
				DocumentBody = exampleVatRate
			};

			await PrintTest(PrinterType.FiscalInvoice, fiscalPrintData, LabelNotFoundInvoiceFiscalPrinter);

		}

		/// <summary>
		/// Drukowanie wydruku testowego dla drukarki etykiet kurierskich
		/// </summary>
		public async Task PrintTestCourierLabel()
		{
			var printData = new MakePrintDocument
			{
				DocumentType = "PrintTestLabelDocument",
			};

			await PrintTest(PrinterType.CourierLabel, printData, LabelNotFoundCourierLabelPrinter);

		}

		/// <summary>
		/// Drukowanie wydruku testowego dla drukarki dokumentów sprzedaży (Drukarka lasrowa)
		/// </summary>
		public async Task PrintTestSalesDocument()
		{
			var printData = new MakePrintDocument
			{
				DocumentType = "PrintTestDocument",
			};

			await PrintTest(PrinterType.SalesDocument, printData, LabelNotFoundDocumentlPrinter);
		}

		/// <summary>
		/// Metoda odpowiedzialna za wywołanie wydrukow z panelu administracyjnego GarveRel
		/// </summary>
		/// <param name="objectNumber"> Numer zamówienia</param>
		/// <param name="orderStatus">Status na jaki zmieniane jest zamówienie</param>
		public async Task PrintDocumentsFromPanel(string objectNumber, SetOrderStatuses orderStatus, bool withVerification)
		{
			// The status change is first turned into a scenario; a status with no mapping becomes
			// PrinterScenario.empty.
			var printerScenario = MapPrinterScenario(orderStatus, withVerification);
			await PrintDocumentsFromPanel(objectNumber, printerScenario);
		}

		/// <summary>
		/// Metoda odpowiedzialna za wywołanie wydrukow z panelu administracyjnego GarveRel
		/// </summary>
		/// <param name="objectNumber"> Numer zamówienia</param>
		/// <param name="scenario">Scenariusz wydruku</param>
		public async Task PrintDocumentsFromPanel(string objectNumber, PrinterScenario scenario, string objectType = "order")
		{

			if (config.IsAutoPrintingDisabled)
			{
				return;
			}

			// The scenario is sent as its enum name, for example verify_packed, or as an empty
			// string for PrinterScenario.empty.
			var data = new PrinterGetDocuments
			{
				user = config.User,
				objectNumber = objectNumber,
				objectType = objectType,
				printScenarioAction = scenario == PrinterScenario.empty ? string.Empty : scenario.ToString()
			};

			var request = new PrinterRequest
			{
				action = "PrintDocumentsFromItem",
				data = data
			};

			// When no instance stands behind the default printers there is nothing to print, so
			// the method returns without error.
			var instancesPrinter = config.GetPrinterInstancesByDefaultUserPrinters();

			if (instancesPrinter == null || instancesPrinter.Count == 0)
			{
				return;
			}

			var taskPrintsList = new Dictionary<GetPanelPrintersInstancePrinter, Task<PrinterErrorResponse>>();

			// One request object is reused for every instance; its key and printerAccessKey are
			// set to each instance's access key just before that instance's Print call is issued.
			foreach (var instancePrinter in instancesPrinter)
			{
				request.key = instancePrinter.accessKey;
				request.data.printerAccessKey = instancePrinter.accessKey;

				var api = new PrinterApi(GetPrinterInstanceAddress(instancePrinter));
				taskPrintsList.Add(instancePrinter, api.Print(request));
			}

			// WhenAll lets the instances print in parallel and completes only after every task has
			// finished, whether or not some of them failed.
			var taskWaiter = Task.WhenAll(taskPrintsList.Values);

			try
			{
				await taskWaiter;
			}
			catch (Exception)
			{
				// When some print tasks faulted, the combined exception is swallowed so that
				// ParseResponse can report each instance by name. If WhenAll carries no exception,
				// as after a cancellation, the caught exception is rethrown instead.
				if (taskWaiter?.Exception == null)
				{
					throw;
				}
			}

			if (!ParseResponse(taskPrintsList, out var errorMsg))
			{
				// The failure text is logged with the user name as a prefix and then thrown with
				// the same text.
				await eventHelper.AddEvent(EventCode.scanner_app_error, $"{config.User} - {errorMsg}", true);
				throw new Exception(errorMsg);
			}
		}

		/// <summary>
		/// Wraps one instance and its reply into a one-entry dictionary so that test prints reuse
		/// the multi-instance formatter.
		/// </summary>
		bool ParseResponse(GetPanelPrintersInstancePrinter printerInstance, Task<PrinterErrorResponse> response,
			out string errorMsg)
		{
			return ParseResponse(new Dictionary<GetPanelPrintersInstancePrinter, Task<PrinterErrorResponse>>()
			{
				{ printerInstance, response }
			}, out errorMsg);
		}

		/// <summary>
		/// Returns true only when every task finished without an exception and its result is not
		/// explicitly unsuccessful; an empty dictionary gives true and an empty message. Each
		/// failing instance adds a header, followed either by its exception text or by its own code
		/// and message plus its failed Errors entries.
		/// </summary>
		bool ParseResponse(Dictionary<GetPanelPrintersInstancePrinter, Task<PrinterErrorResponse>> responses,
			out string errorMsg)
		{
			var stringBuilder = new System.Text.StringBuilder();
			var isSuccessResult = true;
			foreach (var response in responses)
			{
				// Exception is checked first, so Result is never read on a faulted task. A null
				// Result passes, since null != false is true; only Success == false or a fault
				// counts as failure.
				if (response.Value.Exception == null && response.Value.Result?.Success != false)
				{
					continue;
				}

				isSuccessResult = false;
				stringBuilder.AppendLine(LabelErrorMsgInstancePrinterName(response.Key.name));

				if (response.Value.Exception != null)
				{
					// A faulted task wraps the real error, so the inner exception's message is
					// used; without an inner exception the line holds only the label.
					stringBuilder.AppendLine($"{LabelCriticalError}{response.Value.Exception.InnerException?.Message}");
				}
				else
				{
					// The top-level code and message come first, then one line for each entry in
					// Errors whose Success is false.
					stringBuilder.AppendLine($"{LabelErorrCode}{response.Value.Result.Code}{LabelErrorMessage}{response.Value.Result.ErrorMessage}");

					foreach (var error in response.Value.Result.Errors)
					{
						if (!error.Success)
						{
							stringBuilder.AppendLine($"{LabelErorrCode}{error.Code}{LabelErrorMessage}{error.ErrorMessage}");
						}
					}
				}
			}

			errorMsg = stringBuilder.ToString();
			return isSuccessResult;
		}



		/// <summary>
		/// Mapowanie zmiany statusu zamowienia na wykonana operacje
		/// </summary>
		public static PrinterScenario MapPrinterScenario(SetOrderStatuses orderStatus, bool withVerification)
		{
			// Example: packed with verification gives verify_packed and without it
			// unverify_packed; any status not listed gives empty.
			switch (orderStatus)
			{
				case SetOrderStatuses.finished:
					return withVerification ? PrinterScenario.verify_finished : PrinterScenario.unverify_finished;

				case SetOrderStatuses.packed:
					return withVerification ? PrinterScenario.verify_packed : PrinterScenario.unverify_packed;

				case SetOrderStatuses.packed_ready:
					return withVerification ? PrinterScenario.verify_packed_done : PrinterScenario.unverify_packed_done;

				case SetOrderStatuses.on_order:
					return withVerification ? PrinterScenario.verify_realized : PrinterScenario.unverify_realized;

				case SetOrderStatuses.ready:
					return withVerification ? PrinterScenario.verify_ready : PrinterScenario.unverify_ready;

				default:
					return PrinterScenario.empty;
			}
		}

		/// <summary>
		/// Pobranie nazw skojarzonych aktualnie z domyślnymi drukarkami użytkownika, które zostały podłączone do niekompatybilnej (starszej niż 5.1.4)  wersji instancji GarveRel Printera. 
		/// </summary>
		public List<string> GetDefaultPrinterNamesBelongsToUnsupportedPrinterInstance()
		{
			// Walks every configured printer, skipping null printers and those with no resolvable
			// instance. For each printer whose instance version is missing or below the minimum,
			// it collects "friendly type name: printer name".
			var printerNames = new List<string>();

			var userPrinters = config.GetUserPrinters();
			foreach (var printer in userPrinters)
			{
				if (printer.Value == null)
				{
					continue;
				}

				var instancePrinter = config.GetPrinterInstance(printer.Value);

				if (instancePrinter == null)
				{
					continue;
				}

				if (string.IsNullOrEmpty(instancePrinter.version) || new Version(instancePrinter.version) < minimalSupportedPrinterVersion)
				{
					printerNames.Add($"{MapPrinterTypeToFriendlyName(printer.Key)}: {printer.Value.name}");
				}
			}

			return printerNames;
		}

		/// <summary>
		/// Any type other than the three named cases, SalesDocument included, falls to the sales
		/// document label.
		/// </summary>
		public string MapPrinterTypeToFriendlyName(PrinterType printerType)
		{
			switch (printerType)
			{
				case PrinterType.FiscalReceipt: return LabelFiscalReceiptPrinterName;
				case PrinterType.FiscalInvoice: return LabelFiscalInvoicePrinterName;
				case PrinterType.CourierLabel: return LabelCourierLabelPrinterName;
				default: return LabelSalesDocumentPrinterName;
			}
		}
	}
}
