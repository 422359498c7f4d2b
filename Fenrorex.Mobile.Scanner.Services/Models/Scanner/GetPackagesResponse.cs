/*
 * Get-packages reply: beside BaseResponse members, a packages list of GetPackagesPackages entries
 * that stays null when the key is absent.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetPackagesResponse : BaseResponse
    {
        #region packages
        
        private List<GetPackagesPackages> _packages;
        public List<GetPackagesPackages> packages
        {
            get => _packages;
            set => SetProperty(ref _packages, value);
        }

        #endregion
    }
}
