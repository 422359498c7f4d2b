/*
 * Top level of the edit-packages params: a list of EditPackagesRequestParamsOrderPackages, each
 * pairing an order_id with its packages, which stays null until a caller assigns it.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class EditPackagesRequestParams : Observable
    {
        #region order_packages
        
        private List<EditPackagesRequestParamsOrderPackages> _order_packages;
        public List<EditPackagesRequestParamsOrderPackages> order_packages
        {
            get => _order_packages;
            set => SetProperty(ref _order_packages, value);
        }

        #endregion
    }
}
