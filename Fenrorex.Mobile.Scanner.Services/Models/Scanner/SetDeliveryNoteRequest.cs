/*
 * Request that attaches a text note to one delivery. The int delivery_id and the note are sent
 * under params.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetDeliveryNoteRequest: BaseRequestOld
    {
        private SetDeliveryNoteParams _params;

        public SetDeliveryNoteParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class SetDeliveryNoteParams : Observable
    {
        /// <summary>
        /// A non-nullable int, so an id that was never set is sent as 0.
        /// </summary>
        private int _delivery_id;
        private string _note;

        public int delivery_id
        {
            get => _delivery_id;
            set => SetProperty(ref _delivery_id, value);
        }

        public string note
        {
            get => _note;
            set => SetProperty(ref _note, value);
        }
    }
}
