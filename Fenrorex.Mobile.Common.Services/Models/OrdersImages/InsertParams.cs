/*
 * Parameters for uploading order images: the user name, settings holding the source type, the
 * target order and the list of images. A single settings object and a single order cover every
 * image in the list, so images with different source types need separate calls.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public class InsertParams : Observable
    {
        private string _userName;

        private InsertSettings _settings;

        private InsertOrder _order;

        private List<InsertImages> _images;

        public string userName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        public InsertSettings settings
        {
            get { return _settings; }
            set { SetProperty(ref _settings, value); }
        }

        public InsertOrder order
        {
            get { return _order; }
            set { SetProperty(ref _order, value); }
        }

        public List<InsertImages> images
        {
            get { return _images; }
            set { SetProperty(ref _images, value); }
        }
    }
}
