/*
 * Wraps the per-image upload outcomes in an images list, each entry holding an id and its errors.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class InsertResults : Observable
    {
        private List<InsertImagesResult> _images;

        public List<InsertImagesResult> images
        {
            get { return _images; }
            set { SetProperty(ref _images, value); }
        }
    }
}
