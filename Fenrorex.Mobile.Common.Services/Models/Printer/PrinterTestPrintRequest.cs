/*
 * Printer request whose payload is a list of print documents. Each document names a printer, a
 * document type and a body, and has an ErrorsType that holds a fault code and fault text.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.Printer
{
    public class PrinterTestPrintRequest : PrinterBaseRequest<List<MakePrintDocument>>
    {
    }

    public class MakePrintDocument : Observable
    {
        private ErrorsType error;

        private string printer;

        private string documentType;

        private string documentBody;

        public ErrorsType Error
        {
            get { return error; }
            set { SetProperty(ref error, value); }
        }

        public string Printer
        {
            get { return printer; }
            set { SetProperty(ref printer, value); }
        }

        public string DocumentType
        {
            get { return documentType; }
            set { SetProperty(ref documentType, value); }
        }

        public string DocumentBody
        {
            get { return documentBody; }
            set { SetProperty(ref documentBody, value); }
        }
    }

    /// <summary>
    /// ErrorsType uses auto-properties, so unlike the other models its setters do not go through
    /// SetProperty.
    /// </summary>
    public class ErrorsType : Observable
    {
        public int faultCode { get; set; }
        public string faultString { get; set; }
    }
}
