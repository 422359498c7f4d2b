/*
 * Loads the locations of a stock from the Locations API page by page and caches the full list in
 * config.Locations, keyed by stock id. Callers can ask for two extra entries to be appended: an
 * "undefined" entry with id -1 and a "clear" entry with id 0. The predicates and GetLocationTextId
 * below recognise those ids so that these entries are never treated as real locations. An API
 * fault is logged as a warning, optionally shown to the user, and gives null. An exception is
 * logged and always shown, and also gives null.
 */
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.Locations;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Common
{
    public static class LocationHelper
    {
        public static string LabelConnectionError => Fenrorex.Mobile.Common.Localize.Loc.ByKeyDefault("BladPolaczenia", "Błąd połączenia");
        public static string LabelError => Fenrorex.Mobile.Common.Localize.Loc.ByKeyDefault("WystapilBladBlad", "Wystąpił błąd");
        public static string LabelEmpty => Fenrorex.Mobile.Common.Localize.Loc.ByKeyDefault("Brak", "Brak");

        public static string LabelUndefinedLocation => Fenrorex.Mobile.Common.Localize.Loc.ByKeyDefault("LokalizacjaNiezdefiniowana", "Lokalizacja niezdefiniowana");

        public static string LabelClearLocation => Fenrorex.Mobile.Common.Localize.Loc.ByKeyDefault("WyczyscLokalizacje", "Wyczyść lokalizacje");

        /// <summary>
        /// Serves from the cache unless forceUpdate is set. Otherwise it refetches every page and
        /// replaces the cache entry. Returns null on an API fault or an exception, so callers must
        /// handle a null result.
        /// </summary>
        public static async Task<ObservableCollection<GetLocations>> GetLocationListProc(int? stockIdParameter = null, System.Func<CallBackTypes, Task> callbackError = null,
                                                                        bool displayUndefinedAndClearLocation = false, bool forceUpdate = false, bool showErrorMessage = true)
        {
            IConfig config = DependencyService.Get<IConfig>();
            IEventLogSqlHelper sqlEvents = DependencyService.Get<IEventLogSqlHelper>();

            try
            {
                var resultsPage = 0;
                // Page size of each API request. Pages are zero-based and are walked by
                // incrementing resultsPage.
                var resultsLimit = 100;
                // A null stockIdParameter falls back to the stock currently configured.
                var stockId = stockIdParameter ?? config.StockId;
                ObservableCollection<GetLocations> data = null;
                if (config.Locations.ContainsKey(stockId) && !forceUpdate)
                {
                    // The pseudo-locations go into a new collection built from the cached items,
                    // so the cached list itself never holds ids -1 or 0.
                    if (displayUndefinedAndClearLocation)
                    {
                        return new ObservableCollection<GetLocations>(config.Locations[stockId])
                        {
                            GetUndefinedLocation(),
                            GetClearLocation()
                        };
                    }

                    return config.Locations[stockId];
                }

                try
                {
                    // The stale entry is dropped before fetching, so a fetch that fails leaves no
                    // entry and the next call tries the API again.
                    if (config.Locations.ContainsKey(stockId))
                    {
                        config.Locations.Remove(stockId);
                    }

                    data = new ObservableCollection<GetLocations>();

                    Session session = new Session(Username: config.User, Password: config.Password, panelName: config.PanelName);

                    LocationsApi locationsApi = new LocationsApi(session);

                    bool nextPage;
                    do
                    {
                        var request = new GetRequest()
                        {
                            @params = new GetParams()
                            {
                                stockId = stockId,
                                resultsLimit = resultsLimit,
                                resultsPage = resultsPage
                            }
                        };

                        var result = await locationsApi.Get(request);
                        // A positive faultCode counts as failure. Pages already collected are
                        // discarded and nothing is cached for this stock.
                        if (result.errors != null && result.errors.faultCode > 0)
                        {
                            await sqlEvents.AddEvent(EventCode.scanner_app_warning, result.errors.faultString);

                            if (showErrorMessage)
                            {
                                await Common.MessageBox.Show(LabelError, result.errors.faultString,
                                                                                 MessageBoxTypes.Error,
                                                                                 callbackError);
                            }

                            return null;
                        }

                        if (result.results != null)
                        {
                            foreach (var item in result.results)
                            {
                                data.Add(item);
                            }
                        }
                        // The server's page index is zero-based. Example: resultsPage 0 with
                        // resultsNumberPage 3 gives page 1 < 3, so page 1 is requested; from page
                        // 2, 3 < 3 is false and the loop stops. A count of 0 or 1 means a single
                        // request.
                        var page = result.resultsPage + 1;
                        var numberPage = result.resultsNumberPage;
                        nextPage = page < numberPage;
                        if (nextPage)
                        {
                            resultsPage++;
                        }
                    }
                    while (nextPage);

                    // Only a fully paged result reaches the cache.
                    config.Locations[stockId] = data;

                    if (displayUndefinedAndClearLocation)
                    {
                        return new ObservableCollection<GetLocations>(config.Locations[stockId])
                        {
                            GetUndefinedLocation(),
                            GetClearLocation()
                        };
                    }

                    return config.Locations[stockId];
                }
                catch (Exception ex)
                {
                    // The inner exception's message is preferred when there is one. This path
                    // ignores showErrorMessage and always shows the connection error box.
                    await sqlEvents.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message);

                    await Common.MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message,
                                                                         MessageBoxTypes.Error,
                                                                         callbackError);
                }

                return null;

            }
            finally
            {
                config = null;
                sqlEvents = null;
            }
        }

        /// <summary>
        /// Pseudo-entry with id -1; its name and path carry a leading asterisk.
        /// </summary>
        private static GetLocations GetUndefinedLocation()
        {
            return new GetLocations()
            {
                locationId = -1,
                locationName = $"*{LabelUndefinedLocation}",
                locationPath = $"*{LabelUndefinedLocation}",
            };
        }

        /// <summary>
        /// Pseudo-entry with id 0, which IsClearLocation detects.
        /// </summary>
        private static GetLocations GetClearLocation()
        {
            return new GetLocations()
            {
                locationId = 0,
                locationName = $"*{LabelClearLocation}",
                locationPath = $"*{LabelClearLocation}",
            };
        }

        public static bool IsUndefinedLocation(int locationId)
        {
            return locationId == -1;
        }

        public static bool IsClearLocation(int? locationId)
        {
            return locationId.HasValue && locationId.Value == 0;
        }

        /// <summary>
        /// Passes through any id below 1 (for example -1, 0 or -3) and returns null for real ids
        /// such as 5, and for null.
        /// </summary>
        public static int? GetUndefinedOrClearLocationId(int? locationId)
        {
            if (locationId.HasValue && locationId.Value < 1)
            {
                return locationId;
            }

            return null;
        }

        /// <summary>
        /// Builds a text id by formatting mask with {0} = stockId and {1} = locationPath. Example:
        /// mask "{0}-{1}", stock 3, path "A/1" gives "3-A/1".
        /// </summary>
        public static string GetLocationTextId(int? stockId, int? locationId, string locationPath, string mask)
        {
            // Gives null when there is no stock, when the id is a pseudo-location (any value below
            // 1), or when the path is blank.
            if (!stockId.HasValue || GetUndefinedOrClearLocationId(locationId).HasValue || String.IsNullOrWhiteSpace(locationPath))
            {
                return null;
            }

            return String.Format(mask, stockId, locationPath);
        }
    }
}
