/*
 * Per-package entry in the get-packages reply: an Error, nullable package, delivery and system
 * item ids, and a permission_to_edit flag.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetPackagesPackages : Observable
    {
        #region error

        private Error _error;
        public Error error
        {
            get => _error;
            set => SetProperty(ref _error, value);
        }

        #endregion
        #region package_id
        
        /// <summary>
        /// The ids are int?, so a missing value reads as null rather than 0, in contrast to the int
        /// ids in EditPackagesRequestParamsPackages.
        /// </summary>
        private int? _package_id;
        public int? package_id
        {
            get => _package_id;
            set => SetProperty(ref _package_id, value);
        }

        #endregion
        #region delivery_id
        
        private int? _delivery_id;
        public int? delivery_id
        {
            get => _delivery_id;
            set => SetProperty(ref _delivery_id, value);
        }

        #endregion
        #region permission_to_edit
        
        /// <summary>
        /// Plain bool, so an omitted value reads as false.
        /// </summary>
        private bool _permission_to_edit;
        public bool permission_to_edit
        {
            get => _permission_to_edit;
            set => SetProperty(ref _permission_to_edit, value);
        }

        #endregion
        #region system_item_id
        
        /// <summary>
        /// A single int?, while GetPackagesSystemItem in the request holds id as a list of strings.
        /// </summary>
        private int? _system_item_id;
        public int? system_item_id
        {
            get => _system_item_id;
            set => SetProperty(ref _system_item_id, value);
        }

        #endregion
    }
}
