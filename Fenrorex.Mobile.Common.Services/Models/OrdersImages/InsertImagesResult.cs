/*
 * Per-image outcome of an upload: the id assigned to the image and an Error object describing any
 * failure for that entry.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class InsertImagesResult : Observable
    {
        private int _id;

        private Error _errors;

        public int id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public Error errors
        {
            get { return _errors; }
            set { SetProperty(ref _errors, value); }
        }
    }
}
