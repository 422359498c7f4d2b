/*
 * Holds one location record from the locations query. It carries the location's ids and labels,
 * its stock id and a list of product quantities. It also exposes a computed display label that is
 * kept out of JSON.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.Locations
{
    public class GetLocations : Observable
    {
        private int _locationId;

        private int _parentId;

        private string _locationName;

        private string _locationPath;

        private string _locationCode;

        private int _stockId;

        /// <summary>
        /// Stays null unless it is set or the response includes it, because the class never creates
        /// an empty list.
        /// </summary>
        private List<GetLocationsProduct> _products;

        public int locationId
        {
            get { return _locationId; }
            set { SetProperty(ref _locationId, value); }
        }

        public int parentId
        {
            get { return _parentId; }
            set { SetProperty(ref _parentId, value); }
        }

        public string locationName
        {
            get { return _locationName; }
            set { SetProperty(ref _locationName, value); }
        }

        public string locationPath
        {
            get { return _locationPath; }
            set { SetProperty(ref _locationPath, value); }
        }

        public string locationCode
        {
            get { return _locationCode; }
            set { SetProperty(ref _locationCode, value); }
        }

        /// <summary>
        /// JsonIgnore keeps this read-only label out of serialization in both directions, and it is
        /// rebuilt on every read. The code is added in parentheses only when it has non-whitespace
        /// text. For example, path "Hall/Rack 2" with code "R2" gives "Hall/Rack 2 (R2)". A code of
        /// null, "" or "  " returns the path alone. A null path with code "R2" gives " (R2)",
        /// because concatenation treats null as empty.
        /// </summary>
        [JsonIgnore]
        public string LocationPathCode
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(locationCode))
                {
                    return locationPath + " (" + locationCode + ")";
                }

                return locationPath;
            }
        }

        public int stockId
        {
            get { return _stockId; }
            set { SetProperty(ref _stockId, value); }
        }

        public List<GetLocationsProduct> products
        {
            get { return _products; }
            set { SetProperty(ref _products, value); }
        }
    }
}
