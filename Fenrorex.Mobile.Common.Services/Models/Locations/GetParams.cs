/*
 * Query parameters for the locations request, added to the inherited paging fields. They are
 * optional location and stock filters plus a list of element names to return.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.Locations
{
    public class GetParams : PageParams
    {
        /// <summary>
        /// The filter ids are nullable, so an unset filter stays distinct from an id of 0.
        /// </summary>
        private int? _locationId;

        private int? _stockId;

        private List<string> _returnElements;

        public int? locationId
        {
            get { return _locationId; }
            set { SetProperty(ref _locationId, value); }
        }

        public int? stockId
        {
            get { return _stockId; }
            set { SetProperty(ref _stockId, value); }
        }

        public List<string> returnElements
        {
            get { return _returnElements; }
            set { SetProperty(ref _returnElements, value); }
        }
    }
}
