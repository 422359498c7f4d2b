/*
 * One system item in a get-packages request; its id is a list of strings, not a single value, and
 * starts null.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetPackagesSystemItem : Observable
    {
        #region id
        
        private List<string> _id;
        public List<string> id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        #endregion
    }
}
