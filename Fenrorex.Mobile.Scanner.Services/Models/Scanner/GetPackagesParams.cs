/*
 * Params for the get-packages request: a list of GetPackagesSystemItem entries, which starts null
 * and must be assigned before items are added.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetPackagesParams : Observable
    {
        #region system_items
        
        private List<GetPackagesSystemItem> _system_items;
        public List<GetPackagesSystemItem> system_items
        {
            get => _system_items;
            set => SetProperty(ref _system_items, value);
        }

        #endregion
    }
}
