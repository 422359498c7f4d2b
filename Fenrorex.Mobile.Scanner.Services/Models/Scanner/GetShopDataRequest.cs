/*
 * Shop data request built on BaseRequestOld: a list of element names to return plus two optional
 * flags. Both flags are bool?, so null is kept apart from false. return_elements stays null until
 * assigned.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetShopDataRequest : BaseRequestOld
    {
        private List<string> _return_elements;
        private bool? _return_fiscal;
        private bool? _return_courier;

        public List<string> return_elements
        {
            get => _return_elements; set => SetProperty(ref _return_elements, value);
        }

        public bool? return_fiscal
        {
            get => _return_fiscal; set => SetProperty(ref _return_fiscal, value);
        }
        
        public bool? return_courier
        {
            get => _return_courier; set => SetProperty(ref _return_courier, value);
        }
    }
}
