/*
 * Request that sets an annotation text on one product, identified by its string product_index.
 * Both values are nested under params.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetProductInfoRequest: BaseRequestOld
    {
        private SetProductInfoParams _params;

        public SetProductInfoParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class SetProductInfoParams : Observable
    {
        /// <summary>
        /// A string, unlike the int product_id used in other requests here, so it goes out as a
        /// JSON string.
        /// </summary>
        private string _product_index;
        private string _annotation;

        public string product_index
        {
            get => _product_index;
            set => SetProperty(ref _product_index, value);
        }

        public string annotation
        {
            get => _annotation;
            set => SetProperty(ref _annotation, value);
        }
    }
}
