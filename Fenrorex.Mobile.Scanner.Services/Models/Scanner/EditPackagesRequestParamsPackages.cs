/*
 * One package line in an edit-packages request, giving a package_id, a package_number string and a
 * delivery_id.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class EditPackagesRequestParamsPackages : Observable
    {
        #region package_id

        /// <summary>
        /// Both ids here are plain int, unlike the int? ids in AddDeliveryProductsParams and
        /// GetPackagesPackages, so an id that is never set is written as 0 rather than null.
        /// </summary>
        private int _package_id;
        public int package_id
        {
            get => _package_id;
            set => SetProperty(ref _package_id, value);
        }

        #endregion
        #region package_number

        private string _package_number;
        public string package_number
        {
            get => _package_number;
            set => SetProperty(ref _package_number, value);
        }

        #endregion
        #region delivery_id

        private int _delivery_id;
        public int delivery_id
        {
            get => _delivery_id;
            set => SetProperty(ref _delivery_id, value);
        }

        #endregion
    }
}
