/*
 * One page of the locations response: the inherited paging fields plus results, the list of
 * location records, which stays null if none is supplied.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.Locations
{
    public class GetResponse : PageResponse
    {
        private List<GetLocations> _results;

        public List<GetLocations> results
        {
            get { return _results; }
            set { SetProperty(ref _results, value); }
        }
    }
}
