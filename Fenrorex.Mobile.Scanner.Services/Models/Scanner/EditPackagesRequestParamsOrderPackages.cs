/*
 * One order's entry in an edit-packages request: an order_id string and the
 * EditPackagesRequestParamsPackages list for it, shaped like
 * EditPackagesResponseParamsOrderPackages, which also has a string order_id.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class EditPackagesRequestParamsOrderPackages : Observable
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
        /// Starts null, so a caller must assign a list before adding packages to it.
        /// </summary>
        private List<EditPackagesRequestParamsPackages> _packages;
        public List<EditPackagesRequestParamsPackages> packages
        {
            get => _packages;
            set => SetProperty(ref _packages, value);
        }

        #endregion
    }
}
