/*
 * Lets the user choose a warehouse location and see how much stock it holds. On appearing, it
 * loads the location list and builds the names of the selection modes from Config. The user then
 * picks a location from a popup, types a code or name, or scans one, and SearchLocationProc
 * matches that text against LocationList. Setting SelectedLocation recomputes the product, SKU and
 * unit counts. F1 or ShowListCommand wraps the location's products in a new StockHelper and opens
 * the list, and F1 again closes it. The setters of LocationSetOption, LocationName and
 * SelectedLocation trigger each other, so changing the mode clears both the name and the
 * selection.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services.Models.Locations;
using Fenrorex.Mobile.Common.Services.Models.Products;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public class LocationSkuViewModel : BaseScannerViewModel
    {
        /// <summary>
        /// Set once by the constructor, either from the arguments or from DependencyService.
        /// </summary>
        protected readonly IEventLogSqlHelper eventHelper;
        #region Private Fields
        /// <summary>
        /// Rebuilt over the selected location's products each time the list opens; the previous
        /// instance's change event is unhooked first.
        /// </summary>
        private StockHelper helper;
        private ObservableCollection<GetLocations> locationList;
        private GetLocations selectedLocation;
        private bool isLocationScanEntryVisible;
        /// <summary>
        /// Holds the display name returned by Config.MapLocationSetOptionName, not the raw option,
        /// so every comparison maps the option value before comparing.
        /// </summary>
        private string locationSetOption; 
        private List<string> locationSetOptions;
        private int locationProductCount;
        private int locationSkuCount;
        private decimal locationUnitsCount;
        private string locationName;
        private bool isSkuListOpen;
        #endregion

        #region Public Properties

        public string LabelLocationTitle => Loc.ByKeyDefault("LokalizacjaTowarowWMagazynie", "Lokalizacja towarów w magazynie");
        public string LabelStockLocation => Loc.ByKeyDefault("LokalizacjaTowarowWMagazynie", "Lokalizacja towarów w magazynie");
        public string LabelLocationSetFromList => Loc.ByKeyDefault("WybranaZPonizszejListy", "Wybrana z poniższej listy");
        public string LabelLocationSet => Loc.ByKeyDefault("PodanaPonizej", "Podana poniżej");
        public string LabelPlaceholder => $"* {Loc.ByKeyDefault("wybierz", "wybierz")}";
        public string LabelAllProductCount => Loc.ByKeyDefault("LacznaLiczbaTowarow", "Łączna liczba towarów");
        public string LabelAllSkuCount => Loc.ByKeyDefault("LacznaLiczbaRozmiarow", "Łączna liczba rozmiarów");
        public string LabelAllUnitsCount => Loc.ByKeyDefault("LacznaLiczbaSztuk", "Łączna liczba sztuk");
        public string LabelShowSkuList => $"{Loc.ByKeyDefault("ListaTowarow", "Lista towarów")}{FunctionKey(Keys.F1)}";
        public string LabelBackFromList => $"{Loc.ByKeyDefault("SprawdxInnaLokalizacje", "Sprawdź inną lokalizację")}{FunctionKey(Keys.F1)}";

        public string LabelErrorFindLocation => Loc.ByKeyDefault("BlednaLokalizacjaTowarowWMagazynie", "Błędna lokalizacja towarów w magazynie");
        /// <summary>
        /// The {0} in the default text is filled with the location name that was passed in.
        /// </summary>
        public string LabelErrorFindLocationInfo(string locationName) => Loc.ByKeyDefault("PodanaLokalizacjaMagazynowaXNieZostalaOdnalezionaWPaneluGarveRelShop", "Podana lokalizacja magazynowa {0} nie została odnaleziona w panelu GarveRel Shop", locationName);
        public string LabelStatsTitle => $"{Loc.ByKeyDefault("Statystyki", "Statystyki")}:";

        public StockHelper Helper
        {
            get { return helper; }
            set { SetProperty(ref helper, value); }
        }

        public ObservableCollection<GetLocations> LocationList
        {
            get { return locationList; }
            set { SetProperty(ref locationList, value); }
        }

        /// <summary>
        /// Setting this recomputes the counts; null gives zero for each.
        /// </summary>
        public GetLocations SelectedLocation
        {
            get { return selectedLocation; }
            set
            {
                SetProperty(ref selectedLocation, value);
                // Distinct productId values are counted: products with ids 5, 5 and 7 and
                // quantities 2, 1 and 4 give 2 products, 3 SKUs and 7 units.
                LocationProductCount = SelectedLocation == null ? 0 : SelectedLocation.products.GroupBy(p => p.productId).Count();
                LocationSkuCount = SelectedLocation == null ? 0 : SelectedLocation.products.Count();
                LocationUnitsCount = SelectedLocation == null ? 0 : SelectedLocation.products.Sum(p => p.quantity);
            }
        }

        public bool IsLocationScanEntryVisible
        {
            get { return isLocationScanEntryVisible; }
            set { SetProperty(ref isLocationScanEntryVisible, value); }
        }

        public string LocationSetOption
        {
            get { return locationSetOption; }
            set
            {
                SetProperty(ref locationSetOption, value);
                // This runs on every assignment, even when the value is unchanged, so re-applying
                // the same mode still clears the name and the selection.
                OnLocationSetOptionChange();
            }
        }

        public List<string> LocationSetOptions
        {
            get { return locationSetOptions; }
            set { SetProperty(ref locationSetOptions, value); }
        }

        public int LocationProductCount
        {
            get { return locationProductCount; }
            set { SetProperty(ref locationProductCount, value); }
        }

        public int LocationSkuCount
        {
            get { return locationSkuCount; }
            set { SetProperty(ref locationSkuCount, value); }
        }

        public decimal LocationUnitsCount
        {
            get { return locationUnitsCount; }
            set { SetProperty(ref locationUnitsCount, value); }
        }

        public string LocationName
        {
            get { return locationName; }
            set
            {
                SetProperty(ref locationName, value);
                // Clearing the name also clears the selection, which sets all three counts to
                // zero.
                if (string.IsNullOrEmpty(LocationName))
                    SelectedLocation = null;
            }
        }

        public bool IsSkuListOpen
        {
            get { return isSkuListOpen; }
            set { SetProperty(ref isSkuListOpen, value); }
        }
        #endregion

        #region Commands Properties

        private CommandAsync<ContentPage> appearingCommand;
        private CommandAsync locationTapCommand;
        private CommandAsync scanningLocationCommand;
        private CommandAsync searchLocationCommand;
        private CommandAsync showListCommand;
        private CommandAsync backFromListCommand;

        /// <summary>
        /// Each command is created on first access and then reused, so bindings always see the same
        /// instance.
        /// </summary>
        public System.Windows.Input.ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync<ContentPage>(AppearingProc, CanExecute));
        public System.Windows.Input.ICommand LocationTapCommand => locationTapCommand ?? (locationTapCommand = new CommandAsync(LocationAutoCompleteSearchProc, CanExecute));
        public System.Windows.Input.ICommand ScanningLocationCommand => scanningLocationCommand ?? (scanningLocationCommand = new CommandAsync(ScanningLocationProc, ScanningCanExecute));
        public System.Windows.Input.ICommand SearchLocationCommand => searchLocationCommand ?? (searchLocationCommand = new CommandAsync(SearchLocationProc, CanExecute));
        public System.Windows.Input.ICommand ShowListCommand => showListCommand ?? (showListCommand = new CommandAsync(ShowSkuListProc, ShowListCanExecute));
        public System.Windows.Input.ICommand BackFromListCommand => backFromListCommand ?? (backFromListCommand = new CommandAsync(CloseSkuListProc, CanExecute));
        #endregion

        public LocationSkuViewModel() : this(DependencyService.Get<Common.IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        public LocationSkuViewModel(Common.IConfig config, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            eventHelper = eventLogSqlHelper;
        }

        public bool ShowListCanExecute()
        {
            // True only when the view model is idle and the selected location has at least one
            // product, so an empty location never opens the list.
            return IsNotBusy && SelectedLocation != null && LocationProductCount > 0;
        }

        #region Commands
        private async Task AppearingProc(ContentPage page)
        {
            Page = page;
            if (Page == null) return;

            IsBusy = true;
            // The busy flag covers only the fetch; if the API fails, ApiErrorCallback resets the
            // flag and navigates back.
            LocationList = await LocationHelper.GetLocationListProc(callbackError: ApiErrorCallback);
            IsBusy = false;

            // If no list comes back, setup stops and the mode options stay unset.
            if (LocationList == null) return;

            // The dictionary is keyed by raw option, so ToDictionary throws if the configured list
            // repeats an option; only the mapped names are exposed.
            LocationSetOptions = Config.PossibleLocationSetOptionList
                .ToDictionary(locationSetOption => locationSetOption, locationSetOption => Config.MapLocationSetOptionName(locationSetOption))
                .Values.ToList();
            // Assigning the configured default mode runs OnLocationSetOptionChange, which sets
            // whether the entry is visible and clears any earlier name and selection.
            LocationSetOption = Config.MapLocationSetOptionName(Config.LocationSetOption);
        }

        private async Task ShowSkuListProc()
        {
            // The guard is checked again here because OnKeyPress calls this method directly,
            // bypassing the command's CanExecute.
            if (!ShowListCanExecute()) return;

            #region Initialize
            IsBusy = true;

            // Unsubscribing means the old helper no longer raises Helper change notifications
            // here.
            if (Helper != null)
                Helper.StockHelperChanged -= Helper_StockHelperChanged;

            Helper = new StockHelper(string.Empty, SaveStateExtend.Convert(SelectedLocation.products), HelpId, Sql.Models.SaveStateTypes.No);
            // The handler is attached before Init, so changes raised during Init already refresh
            // the bindings.
            Helper.StockHelperChanged += Helper_StockHelperChanged;
            await Helper.Init();

            // The list opens only after Init has finished.
            IsSkuListOpen = true;
            #endregion Initialize

            IsBusy = false;
        }

        private async Task CloseSkuListProc()
        {
            IsSkuListOpen = false;
            // Re-applying the default mode clears the name and selection through
            // OnLocationSetOptionChange, so the next lookup starts empty; focus then returns to
            // the name entry.
            LocationSetOption = Config.MapLocationSetOptionName(Config.LocationSetOption);
            await EntryFocus(nameof(LocationName));
        }

        private async Task ApiErrorCallback(CallBackTypes type)
        {
            // Every error type leads off the page; the busy flag is cleared before BackProc
            // navigates away.
            IsBusy = false;

            await BackProc();
        }

        public async Task LocationAutoCompleteSearchProc()
        {
            // The popup searches LocationList by LocationPathCode and returns its choice through
            // LocationAutoCompleteSearchCallBack.
            await Common.Popups.AutoCompleteSearchPopup.Show(LabelLocationTitle, LocationList, nameof(GetLocations.LocationPathCode), LocationAutoCompleteSearchCallBack);
        }

        public async Task LocationAutoCompleteSearchCallBack(CallBackTypes type, object item)
        {
            // Only Ok applies a choice; an item that is not a GetLocations becomes null and zeroes
            // the counts. LocationName is left unchanged here.
            if (type == CallBackTypes.Ok)
                SelectedLocation = item as GetLocations;
        }

        private async Task ScanningLocationProc()
        {
            if (!ScanningCanExecute()) return;

            // The scanner page hands its result back through ScanningFinish.
            var vm = new ScannerViewModel()
            {
                ScanningFinish = ScanningLocationFinish
            };

            var page = new ScannerPage()
            {
                BindingContext = vm
            };
            await detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);
        }

        private async Task ScanningLocationFinish(string result)
        {
            // The modal page is popped before the result is checked, so an empty scan still closes
            // the scanner; the pop itself is not awaited.
            await RunOnUIThread(() =>
            {
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });

            if (string.IsNullOrEmpty(result))
                return;

            // The name is set and the search run on the UI thread because both update bound
            // properties and may show a message box.
            await RunOnUIThread(async () =>
            {
                LocationName = result;
                await SearchLocationProc();
            });
        }

        private async Task SearchLocationProc()
        {
            if (!CanExecute() && !string.IsNullOrEmpty(LocationName))
                return;

            GetLocations location = null;
            // In by-code mode, locationCode is compared with the trimmed input, ignoring case, so
            // " a-01 " matches "A-01". Every other mode compares locationName exactly, without
            // trimming.
            if (LocationSetOption == Config.MapLocationSetOptionName(Common.LocationSetOption.SetByCode))
                location = LocationList.Where(loc => loc.locationCode.ToUpper() == LocationName.Trim().ToUpper()).Select(loc => loc).FirstOrDefault();
            else
                location = LocationList.Where(loc => loc.locationName == LocationName).Select(loc => loc).FirstOrDefault();
            if (location == null)
            {
                // The backing field still holds the text that was searched, so the message names
                // the failed input before the name is cleared.
                await MessageBox.Show(LabelErrorFindLocation, LabelErrorFindLocationInfo(locationName), MessageBoxTypes.Error);
                LocationName = string.Empty;
                SelectedLocation = null;
            }
            else
            {
                // After a match, the entry text becomes the location's path code, and the
                // selection setter recomputes the counts.
                LocationName = location.LocationPathCode;
                SelectedLocation = location;
                await Task.Run(() => Unfocus(nameof(LocationName)));
            }
        }
        #endregion

        #region Events

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // F1 opens or closes the list only while function keys are enabled; the key is passed
            // to the base handler in every case.
            if (!Config.DisabledFunctionKeys && e.Key == Keys.F1)
            {
                if (IsSkuListOpen)
                    await CloseSkuListProc();
                else await ShowSkuListProc();
            }
            await base.OnKeyPress(e);
        }

        private void OnLocationSetOptionChange()
        {
            // The code and name modes show the text entry and list mode hides it. Each branch
            // clears the name and selection, and an unrecognised name changes nothing.
            if (LocationSetOption == Config.MapLocationSetOptionName(Common.LocationSetOption.SetByCode) ||
                LocationSetOption == Config.MapLocationSetOptionName(Common.LocationSetOption.SetByName))
            {
                IsLocationScanEntryVisible = true;
                LocationName = string.Empty;
                SelectedLocation = null;
            }
            else if (LocationSetOption == Config.MapLocationSetOptionName(Common.LocationSetOption.SetFromList))
            {
                IsLocationScanEntryVisible = false;
                LocationName = string.Empty;
                SelectedLocation = null;
            }
        }

        private void Helper_StockHelperChanged(object sender, EventArgs e)
        {
            // Any helper change is passed on as a change to Helper, so bindings that read through
            // Helper refresh.
            OnPropertyChanged(nameof(Helper));
        }
        #endregion
    }
}
