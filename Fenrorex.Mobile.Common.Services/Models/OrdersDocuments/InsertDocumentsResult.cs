/*
 * Outcome for one inserted document. It repeats the order serial number and name so it can be
 * paired with the document that was sent, and holds an Error object describing any failure for
 * that document.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersDocuments
{
    public class InsertDocumentsResult : Observable
    {
        private int _orderSerialNumber;

        private string _name;

        private Error _errors;

        public int orderSerialNumber
        {
            get { return _orderSerialNumber; }
            set { SetProperty(ref _orderSerialNumber, value); }
        }

        public string name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public Error errors
        {
            get { return _errors; }
            set { SetProperty(ref _errors, value); }
        }
    }
}
