/*
 * Outcome for one package in the edit-packages response: its package_id and an Error object in
 * errors.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class EditPackagesResponseParamsPackages : Observable
    {
        #region package_id

        private int _package_id;
        public int package_id
        {
            get => _package_id;
            set => SetProperty(ref _package_id, value);
        }

        #endregion
        #region errors

        /// <summary>
        /// Holds a single Error instance, null until the JSON supplies one.
        /// </summary>
        private Error _errors;
        public Error errors
        {
            get => _errors;
            set => SetProperty(ref _errors, value);
        }

        #endregion
    }
}
