/*
 * Request that stores a note on a stock document identified by an int id, with both values nested
 * under params. The id is non-nullable, so an unset one goes out as 0.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetStockDocumentNoteRequest : BaseRequestOld
    {
        private SetStockDocumentNoteParams _params;

        public SetStockDocumentNoteParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class SetStockDocumentNoteParams : Observable
    {
        private int _id;
        private string _note;

        public int id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string note
        {
            get => _note;
            set => SetProperty(ref _note, value);
        }
    }
}
