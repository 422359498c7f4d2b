/*
 * Generic printer request made of an action string, a key and a payload of type TData. It
 * implements IBaseRequest directly instead of deriving from BaseRequest. Subclasses fix TData to a
 * document query or to a list of print documents.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.Printer
{
    public abstract class PrinterBaseRequest<TData> : Observable, IBaseRequest
    {
        private string _action;

        private string _key;

        private TData _data;

        public string action
        {
            get { return _action; }
            set { SetProperty(ref _action, value); }
        }

        public string key
        {
            get { return _key; }
            set { SetProperty(ref _key, value); }
        }

        public TData data
        {
            get { return _data; }
            set { SetProperty(ref _data, value); }
        }
    }
}
