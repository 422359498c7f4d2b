/*
 * Printer request whose data payload is one PrinterGetDocuments object.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.Printer
{
    public class PrinterRequest : PrinterBaseRequest<PrinterGetDocuments>
    {
    }
}
