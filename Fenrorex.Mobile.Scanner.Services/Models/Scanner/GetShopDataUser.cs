/*
 * One user from shop data: login, name and four default printer values, for document, fiscal,
 * fiscal invoice and labels.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetShopDataUser : Observable
    {
        private string _login;
        private string _name;
        /// <summary>
        /// All four defaults are int?, the same type as GetShopDataPanelPrinter.id. null therefore
        /// stays apart from printer id 0 and can stand for no value given.
        /// </summary>
        private int? _default_document_printer;
        private int? _default_fiscal_printer;
        private int? _default_fiscal_invoice_printer;
        private int? _default_labels_printer;


        public string login
        {
            get => _login; set => SetProperty(ref _login, value);
        }
        public string name
        {
            get => _name; set => SetProperty(ref _name, value);
        }
        public int? default_document_printer
        {
            get => _default_document_printer; set => SetProperty(ref _default_document_printer, value);
        }
        public int? default_fiscal_printer
        {
            get => _default_fiscal_printer; set => SetProperty(ref _default_fiscal_printer, value);
        }
        public int? default_fiscal_invoice_printer
        {
            get => _default_fiscal_invoice_printer; set => SetProperty(ref _default_fiscal_invoice_printer, value);
        }
        public int? default_labels_printer
        {
            get => _default_labels_printer; set => SetProperty(ref _default_labels_printer, value);
        }
    }
}
