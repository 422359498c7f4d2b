/*
 * Shows the user's default printer for four document types and sends test prints to them. Each
 * printer property reads Config.GetUserPrinters again every time it is read. The test prints go
 * through a PrinterManager that this view model creates itself. All four test commands share
 * PrintTest, which receives the matching PrinterManager method as a delegate and runs it while
 * IsBusy is set. On success it shows a confirmation; on failure it logs an error event and shows
 * the error message.
 */
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services.Models.Fiskalizator;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// The user's default printers from the panel, the automatic printing switch and a test print
    /// for each printer type.
    /// </summary>
    public class PrinterSettingsViewModel : BaseScannerViewModel
    {
        private readonly IEventLogSqlHelper eventHelper;
        /// <summary>
        /// Created in the constructor; besides printing, it also supplies the printer-name label
        /// texts below.
        /// </summary>
        private readonly PrinterManager printerManager;

        #region Labels
        public string LabelTitle => Loc.ByKeyDefault("UstawieniaDrukarek", "Ustawienia drukarek");
        public string LabelIsAutoPrinting => Loc.ByKeyDefault("AutomatyczneDrukowanieDokumentow", "Automatyczne drukowanie dokumentów");
        public string LabelPrinting => Loc.ByKeyDefault("TrwaDrukowanie", "Trwa drukowanie");
        public string LabelPrintTestReceipt => Loc.ByKeyDefault("WydrukTestowyParagonu", "Wydruk testowy paragonu");
        public string LabelPrintTestFiscalInvoice => Loc.ByKeyDefault("WydrukTestowyFakturyVAT", "Wydruk testowy faktury VAT");
        public string LabelPrintTestSalesDocument => Loc.ByKeyDefault("WydrukTestowyDokumentuSprzedazy", "Wydruk testowy dokumentu sprzedaży");
        public string LabelPrintTestCourierLabel => Loc.ByKeyDefault("WydrukTestowyEtykietyKurierskiej", "Wydruk testowy etykiety kurierskiej");
        public string LabelPrintTestOk => Loc.ByKeyDefault("WydrukTestowyZostalWyslanyDoDrukarki", "Wydruk testowy został wysłany do drukarki");
        public string LabelFiscalReceiptPrinterName => printerManager.LabelFiscalReceiptPrinterName;
        public string LabelFiscalInvoicePrinterName => printerManager.LabelFiscalInvoicePrinterName;
        public string LabelSalesDocumentPrinterName => printerManager.LabelSalesDocumentPrinterName;
        public string LabelCourierLabelPrinterName => printerManager.LabelCourierLabelPrinterName;
        #endregion Labels

        /// <summary>
        /// Returns null when no printer of this type is assigned. These properties raise no change
        /// notification, so bindings see a new assignment only when they read the property again.
        /// </summary>
        public GetPanelPrintersDocumentPrinters FiscalReceiptPrinter => Printer(PrinterType.FiscalReceipt);
        public GetPanelPrintersDocumentPrinters FiscalInvoicePrinter => Printer(PrinterType.FiscalInvoice);
        public GetPanelPrintersDocumentPrinters SalesDocumentPrinter => Printer(PrinterType.SalesDocument);
        public GetPanelPrintersDocumentPrinters CourierLabelPrinter => Printer(PrinterType.CourierLabel);

        private CommandAsync printTestReceiptCommand;
        /// <summary>
        /// The lambda passes the PrinterManager method to PrintTest as a delegate; all four
        /// commands share the base CanExecute, so one running test blocks the others.
        /// </summary>
        public ICommand PrintTestReceiptCommand => printTestReceiptCommand ?? (printTestReceiptCommand = new CommandAsync(() => PrintTest(printerManager.PrintTestReceipt), CanExecute));

        private CommandAsync printTestFiscalInvoiceCommand;
        public ICommand PrintTestFiscalInvoiceCommand => printTestFiscalInvoiceCommand ?? (printTestFiscalInvoiceCommand = new CommandAsync(() => PrintTest(printerManager.PrintTestFiscalInvoice), CanExecute));

        private CommandAsync printTestSalesDocumentCommand;
        public ICommand PrintTestSalesDocumentCommand => printTestSalesDocumentCommand ?? (printTestSalesDocumentCommand = new CommandAsync(() => PrintTest(printerManager.PrintTestSalesDocument), CanExecute));

        private CommandAsync printTestCourierLabelCommand;
        public ICommand PrintTestCourierLabelCommand => printTestCourierLabelCommand ?? (printTestCourierLabelCommand = new CommandAsync(() => PrintTest(printerManager.PrintTestCourierLabel), CanExecute));

        public PrinterSettingsViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        public PrinterSettingsViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            eventHelper = eventLogSqlHelper;
            printerManager = new PrinterManager();
        }

        private GetPanelPrintersDocumentPrinters Printer(PrinterType type)
        {
            // TryGetValue turns a missing printer type into null instead of throwing a key lookup
            // error.
            return Config.GetUserPrinters().TryGetValue(type, out var printer) ? printer : null;
        }

        private async Task PrintTest(Func<Task> print)
        {
            // The guard is repeated because the command may run even when CanExecute is false, for
            // example after busy state changes between the check and the call.
            if (!CanExecute())
                return;

            try
            {
                IsBusy = true;
                await print();
                // Busy is cleared before the confirmation dialog, so the commands are usable again
                // while the dialog is open.
                IsBusy = false;
                await MessageBox.Show(LabelInformation, LabelPrintTestOk, MessageBoxTypes.Information);
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred, because it usually carries the real
                // cause of a wrapped failure.
                var msg = ex.InnerException?.Message ?? ex.Message;
                // The event text is prefixed with Config.User, for example "user - message".
                await eventHelper.AddEvent(EventCode.scanner_app_error, $"{Config.User} - {msg}", true);
                // Busy is cleared before the error dialog for the same reason as on the success
                // path.
                IsBusy = false;
                await MessageBox.Show(LabelErrorPrinting, msg, MessageBoxTypes.Error);
            }
            finally
            {
                // The finally block guarantees busy is cleared even if showing a dialog throws.
                IsBusy = false;
            }
        }
    }
}
