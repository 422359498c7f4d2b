/*
 * Response to editing packages: beside BaseResponse's members it returns order_packages, a list of
 * per-order results that is null when the reply lacks that key.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class EditPackagesResponse : BaseResponse
    {
        #region order_packages
        
        private List<EditPackagesResponseParamsOrderPackages> _order_packages;
        public List<EditPackagesResponseParamsOrderPackages> order_packages
        {
            get => _order_packages;
            set => SetProperty(ref _order_packages, value);
        }

        #endregion
    }
}
