/*
 * Parameters for deleting order images: the order the images belong to and the list of image ids
 * to remove in one call.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class DeleteParams : Observable
    {
        private DeleteOrder _order;

        private List<DeleteImages> _images;

        public DeleteOrder order
        {
            get { return _order; }
            set { SetProperty(ref _order, value); }
        }

        public List<DeleteImages> images
        {
            get { return _images; }
            set { SetProperty(ref _images, value); }
        }
    }
}
