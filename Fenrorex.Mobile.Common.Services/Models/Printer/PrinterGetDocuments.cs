/*
 * Payload for a printer documents request: the user, the print scenario action, the object number
 * and type, and a printer access key. All five are plain strings, so any numeric object number has
 * to be passed in as text. It travels as the data member of PrinterRequest.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.Printer
{
    public class PrinterGetDocuments : Observable
    {
        private string _user;

        private string _printScenarioAction;

        private string _objectNumber;

        private string _objectType;

        private string _printerAccessKey;

        public string user
        {
            get { return _user; }
            set { SetProperty(ref _user, value); }
        }

        public string printScenarioAction
        {
            get { return _printScenarioAction; }
            set { SetProperty(ref _printScenarioAction, value); }
        }

        public string objectNumber
        {
            get { return _objectNumber; }
            set { SetProperty(ref _objectNumber, value); }
        }

        public string objectType
        {
            get { return _objectType; }
            set { SetProperty(ref _objectType, value); }
        }

        public string printerAccessKey
        {
            get { return _printerAccessKey; }
            set { SetProperty(ref _printerAccessKey, value); }
        }
    }
}
