/*
 * Per-order part of the edit-packages response, pairing an order_id with the
 * EditPackagesResponseParamsPackages outcomes for that order; it mirrors
 * EditPackagesRequestParamsOrderPackages, whose order_id is also a string.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class EditPackagesResponseParamsOrderPackages : Observable
    {
        #region order_id

        private string _order_id;
        public string order_id
        {
            get => _order_id;
            set => SetProperty(ref _order_id, value);
        }

        #endregion
        #region packages
        
        /// <summary>
        /// Null, not empty, when the JSON omits packages.
        /// </summary>
        private List<EditPackagesResponseParamsPackages> _packages;
        public List<EditPackagesResponseParamsPackages> packages
        {
            get => _packages;
            set => SetProperty(ref _packages, value);
        }

        #endregion
    }
}
