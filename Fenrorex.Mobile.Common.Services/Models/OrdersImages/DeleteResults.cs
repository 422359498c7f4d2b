/*
 * Wraps the per-image delete outcomes in an images list, one entry per reported image id.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class DeleteResults : Observable
    {
        private List<DeleteImagesResult> _images;

        public List<DeleteImagesResult> images
        {
            get { return _images; }
            set { SetProperty(ref _images, value); }
        }
    }
}
