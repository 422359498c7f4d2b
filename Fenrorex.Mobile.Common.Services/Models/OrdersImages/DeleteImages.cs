/*
 * One image to delete, identified only by its numeric id.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class DeleteImages : Observable
    {
        private int _id;

        public int id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }
    }
}
