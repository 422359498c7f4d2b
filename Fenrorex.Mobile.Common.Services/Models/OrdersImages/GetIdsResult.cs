/*
 * Result of the id listing: a list of GetImageId entries, each holding only an image id, which
 * stays null if none is supplied.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class GetIdsResult : Observable
    {
        private List<GetImageId> _images;

        public List<GetImageId> images
        {
            get { return _images; }
            set { SetProperty(ref _images, value); }
        }
    }
}
