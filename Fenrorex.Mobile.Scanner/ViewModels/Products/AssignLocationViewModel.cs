/*
 * Lets a scanner user choose a product by typed code, return key or camera scan, then assign it a
 * warehouse location in the configured stock through the panel API. AppearingProc loads the
 * location list and save-mode names. CheckProductProc looks the product up in the local store,
 * offers an online refresh when it is missing, and opens location entry once it is found.
 * AssignLocationProc builds a main or additional location request, either by code or by path,
 * sends it, and refreshes local product and location data. When BackEndProc is set the screen runs
 * as a modal step: finishing or dismissing an assignment calls BackEndProc and pops the page,
 * while otherwise the screen resets for the next product.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Models.Locations;
using Fenrorex.Mobile.Common.Services.Models.Products;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Products
{
    public class AssignLocationViewModel : BaseScannerViewModel
    {
        #region Services

        /// <summary>
        /// Records a warning when the panel rejects an assignment and an error when the call
        /// throws.
        /// </summary>
        readonly IEventLogSqlHelper eventHelper;
        /// <summary>
        /// Local product store, read on lookup and on appearing and refreshed from the panel after
        /// a lookup miss or a successful assignment.
        /// </summary>
        readonly IProductsSqlHelper productsHelper;

        #endregion Services

        #region Properties

        #region Translates

        #region Labels

        public string LabelTitle => Loc.ByKeyDefault("PrzypiszLokalizacje", "Przypisz lokalizację");

        public string LabelProductId => Loc.ByKeyDefault("KodTowaru", "Kod towaru");

        /// <summary>
        /// Button labels end with the function-key hint, matching the F2 and F1 handling in
        /// OnKeyPress.
        /// </summary>
        public string LabelButtonNewProduct => $"{Loc.ByKeyDefault("PominKodTowaru", "Pomiń kod towaru")}{FunctionKey(Keys.F2)}";

        /// <summary>
        /// This is the F1 action, which OnKeyPress routes to AssignLocationProc.
        /// </summary>
        public string LabelButtonSendResults => $"{Loc.ByKeyDefault("ZsynchronizujDaneZPanelem", "Zsynchronizuj dane z panelem")}{FunctionKey(Keys.F1)}";

        public string LabelLocation => Loc.ByKeyDefault("LokalizacjaWMagazynie", "Lokalizacja w magazynie");

        public string LabelStockLocation => Loc.ByKeyDefault("LokalizacjaTowarowWMagazynie", "Lokalizacja towarów w magazynie");

        public string LabelLocationSaveMode => Loc.ByKeyDefault("TrybZapisuUstawianejLokalizacji", "Tryb zapisu ustawianej lokalizacji");

        public string LabelStock => Loc.ByKeyDefault("Magazyn", "Magazyn");

        /// <summary>
        /// This and the next label are the two halves of the success message, and their trailing
        /// and leading spaces separate them from the location and product code shown between them.
        /// </summary>
        public string LabelAssignLocationInfo1 => $"{Loc.ByKeyDefault("Lokalizacja", "Lokalizacja")} ";

        public string LabelAssignLocationInfo2 => $" {Loc.ByKeyDefault("zostalaPoprawniePrzypisanaDoTowaruOKodzie", "została poprawnie przypisana do towaru o kodzie")} ";

        public string LabelLocationSetAsMain => Loc.ByKeyDefault("JakoLokalizacjaGlowna", "Jako lokalizacja główna");

        /// <summary>
        /// This text is also a value of LocationType, and AssignLocationProc compares LocationType
        /// against it to choose the additional-location request, so display text and logic are tied
        /// together.
        /// </summary>
        public string LabelLocationSetAsAdditional => $"{Loc.ByKeyDefault("JakoLokalizacjaDodatkowa", "Jako lokalizacja dodatkowa")} ({Loc.ByKeyDefault("kolejnaNaLiscie", "kolejna na liście")})";

        public string LabelLocationTitle => Loc.ByKeyDefault("LokalizacjaTowarowWMagazynie", "Lokalizacja towarów w magazynie");

        public string LabelPlaceholderSelect => $"* {Loc.ByKeyDefault("wybierz", "wybierz")}";

        public string LabelNoData => Loc.ByKeyDefault("BrakDanych", "Brak danych");

        /// <summary>
        /// The {0} slot receives the last product-synchronization time, formatted in
        /// CheckProductProc.
        /// </summary>
        public string LabelLastProductSynchronization(string czas) => Loc.ByKeyDefault("DataOstatniejSynchronizacjiKodowTowarowToX", "Data ostatniej synchronizacji kodów towarów to: {0}", czas);

        public string LabelWantSynchronization(string produckId) => $"{Loc.ByKeyDefault("CzyChceszTerazSprawdzicOnLineCzyTowarOKodzieXIstniejeWPaneluGarveRelShop", "Czy chcesz teraz sprawdzić on-line czy towar o kodzie {0} istnieje w panelu GarveRel Shop", produckId)}?";

        public string LabelProductNotFoundTitle => Loc.ByKeyDefault("NieOdnalezionoProduktuOTakimKodzie", "Nie odnaleziono towaru o takim kodzie");

        public string LabelProductNotFoundInShop(string produckId) => $"{Loc.ByKeyDefault("ZeskanowanyKodXNieZostalOdnalezionyWBaziePaneluGarveRelShop", "Zeskanowany kod {0} nie został odnaleziony w bazie panelu GarveRel Shop", produckId)}.";

        #endregion Labels

        #endregion Translates

        #region Binding

        /// <summary>
        /// Callback supplied by whoever opens this screen; a non-null value is what makes the
        /// screen modal.
        /// </summary>
        Func<Task> backEndProc;

        protected string productId = string.Empty;

        public Func<Task> BackEndProc
        {
            get => backEndProc;
            set
            {
                SetProperty(ref backEndProc, value);
                // IsModalMode has no field of its own and is derived from this value, so its
                // change is raised here by hand.
                OnPropertyChanged("IsModalMode");
            }
        }

        protected string locationId = string.Empty;

        public string ProductId
        { 
            get => productId; 
            set 
            { 
                SetProperty(ref productId, value);
                // Changing the product clears the location, which in turn hides the success
                // banner, so a new product never shows the previous assignment.
                LocationId = string.Empty;
            }
        }

        public string LocationId
        {
            get => locationId;
            set
            {
                SetProperty(ref locationId, value);
                // Any location edit hides the success banner, so the banner lasts only until the
                // next input.
                IsAssignLocationInfoVisible = false;
            }
        }

        GetLocations selectedLocation;
        public GetLocations SelectedLocation
        {
            get => selectedLocation;
            set
            {
                SetProperty(ref selectedLocation, value);
            }
        }

        /// <summary>
        /// Snapshot of the product code being assigned, kept after ProductId is cleared so the
        /// success message and the warning log can still show it.
        /// </summary>
        protected string productIdSend = string.Empty;
        public string ProductIdSend
        {
            get => productIdSend;
            set => SetProperty(ref productIdSend, value);
        }

        /// <summary>
        /// Trimmed copy of the entered location; after a successful save it is replaced by the
        /// matching LocationPathCode when one is found in LocationList.
        /// </summary>
        protected string locationIdSend = string.Empty;
        public string LocationIdSend
        {
            get => locationIdSend;
            set => SetProperty(ref locationIdSend, value);
        }

        /// <summary>
        /// Product entry is locked while busy and in modal mode.
        /// </summary>
        public bool IsProductEnabled => IsNotBusy && !IsModalMode;

        public bool IsModalMode => BackEndProc != null;

        /// <summary>
        /// True only after a product passed CheckProductProc; each place that clears ProductId
        /// recomputes it from ProductId, which then yields false.
        /// </summary>
        bool isLocationOpen = false;

        public bool IsLocationOpen
        {
            get => isLocationOpen;
            set => SetProperty(ref isLocationOpen, value);
        }

        bool isAssignLocationInfoVisible = false;

        public bool IsAssignLocationInfoVisible
        {
            get => isAssignLocationInfoVisible;
            set => SetProperty(ref isAssignLocationInfoVisible, value);
        }

        bool isLocationEntryVisible = false;

        public bool IsLocationEntryVisible
        {
            get => isLocationEntryVisible;
            set => SetProperty(ref isLocationEntryVisible, value);
        }

        /// <summary>
        /// Holds a display name from Config.MapLocationSetOptionName, and every comparison in this
        /// class maps an enum value the same way first, so modes are matched by their display text.
        /// </summary>
        string locationSetOption;

        public string LocationSetOption
        {
            get => locationSetOption;
            set
            {
                SetProperty(ref locationSetOption, value);
                // Each assignment clears the location entry and selection through
                // OnLocationSetOptionChange, including the reassignment made when a product is
                // found.
                OnLocationSetOptionChange();
            }
        }

        /// <summary>
        /// One of the two LocationTypes labels; starts as main in the constructor.
        /// </summary>
        string locationType;

        public string LocationType
        {
            get => locationType;
            set => SetProperty(ref locationType, value);
        }

        List<string> locationSetOptions;

        public List<string> LocationSetOptions
        {
            get => locationSetOptions;
            set => SetProperty(ref locationSetOptions, value);
        }

        /// <summary>
        /// Rebuilt on each read from the current labels, so the items equal the strings compared
        /// against LocationType.
        /// </summary>
        public List<string> LocationTypes => new List<string>() { LabelLocationSetAsMain, LabelLocationSetAsAdditional };

        ObservableCollection<GetLocations> locationList;

        public ObservableCollection<GetLocations> LocationList
        {
            get => locationList;
            set => SetProperty(ref locationList, value);
        }

        /// <summary>
        /// True when the product has an entry for Config.StockId; the additional-location request
        /// reuses that entry's stockLocationTextId.
        /// </summary>
        public bool MainLocationExistsInProduct => ProductStockLocation != null;

        GetSKUByBarcodeStockLocations productStockLocation;

        public GetSKUByBarcodeStockLocations ProductStockLocation
        {
            get => productStockLocation;
            set
            {
                SetProperty(ref productStockLocation, value);
                OnPropertyChanged("MainLocationExistsInProduct");
                // Without a location in this stock the product can only be saved as its main
                // location, as the disabled save-mode picker shows.
                if (value == null) { LocationType = LabelLocationSetAsMain; }
            }
        }

        #region Commands

        public ICommand AppearingCommand
        {
            // Each command is created on first read and cached in its backing field, so the bound
            // view keeps one instance.
            get { return appearingCommand ?? (appearingCommand = new CommandAsync<ContentPage>(AppearingProc, CanExecute)); }
        }
        CommandAsync<ContentPage> appearingCommand;

        public ICommand NewProductCommand
        {
            get { return newProductCommand ?? (newProductCommand = new CommandAsync(NewProductProc, NewProductCanExecute)); }
        }
        CommandAsync newProductCommand;

        public ICommand AssignLocationCommand
        {
            get { return assignLocationCommand ?? (assignLocationCommand = new CommandAsync(AssignLocationProc, CanExecuteAssignLocation)); }
        }
        CommandAsync assignLocationCommand;

        public ICommand ScanningProductCommand
        {
            get { return scanningProductCommand ?? (scanningProductCommand = new CommandAsync(ScanningProductProc, ScanningCanExecute)); }
        }
        CommandAsync scanningProductCommand;

        public ICommand ScanningLocationCommand
        {
            get { return scanningLocationCommand ?? (scanningLocationCommand = new CommandAsync(ScanningLocationProc, ScanningCanExecute)); }
        }
        CommandAsync scanningLocationCommand;

        public ICommand ProductReturnCommand
        {
            get { return productReturnCommand ?? (productReturnCommand = new CommandAsync(ProductReturnProc, CanExecute)); }
        }
        CommandAsync productReturnCommand;

        public ICommand LocationTapCommand
        {
            // Tapping the location field opens the search popup instead of a free-text entry.
            get { return locationTapCommand ?? (locationTapCommand = new CommandAsync(LocationAutoCompleteSearchProc, CanExecute)); }
        }
        CommandAsync locationTapCommand;
        #endregion
        #endregion Binding

        #endregion Properties

        /// <summary>
        /// Used when the view model is built without arguments; dependencies come from the
        /// DependencyService global instances.
        /// </summary>
        public AssignLocationViewModel()
            : this
                (
                DependencyService.Get<IConfig>(DependencyFetchTarget.GlobalInstance),
                DependencyService.Get<IProductsSqlHelper>(DependencyFetchTarget.GlobalInstance),
                DependencyService.Get<IEventLogSqlHelper>(DependencyFetchTarget.GlobalInstance)
                )
        { }

        public AssignLocationViewModel
            (
            IConfig config,
            IProductsSqlHelper productsSqlHelper,
            IEventLogSqlHelper eventLogSqlHelper
            )
        {
            Config = config;

            this.productsHelper = productsSqlHelper;
            this.eventHelper = eventLogSqlHelper;

            // Main is the default save mode, the only one usable before the product's stock
            // location is known.
            LocationType = LabelLocationSetAsMain;
        }

        #region Commads

        #region CanExecute

        public bool NewProductCanExecute()
        {
            // In modal mode a skip would close the screen through AssignCallBack, so the command
            // is disabled there.
            return IsNotBusy && !IsModalMode;
        }

        public bool CanExecuteAssignLocation()
        {
            // AssignLocationProc repeats this check because the F1 key and the location scan call
            // it directly rather than through the command.
            return IsNotBusy && !string.IsNullOrEmpty(ProductId) && !string.IsNullOrEmpty(LocationId);
        }

        #endregion CanExecute

        #region ProductReturnProc

        public async Task ProductReturnProc()
        {
            // Whitespace-only codes are ignored without touching busy state.
            if (string.IsNullOrWhiteSpace(ProductId))
            {
                return;
            }

            await CheckProductProc(true);
        }

        /// <summary>
        /// isFirst separates a miss in the local store, which offers an online check, from a miss
        /// after that check, which is shown as an error. IsBusy is set here and cleared only in the
        /// found branch or in CheckProductCallBack. Example: an unknown code asks the question, Ok
        /// refreshes that one code from the panel, and the second call either opens location entry
        /// or shows the error.
        /// </summary>
        async Task CheckProductProc(bool isFirst)
        {
            IsBusy = true;

            var product = await productsHelper.GetProductFirst(ProductId, false);
            if (product == null && isFirst)
            {
                var dt = Config.LastProductSynchronization;
                var lastSynchronization = LabelNoData;
                // Zero ticks means no synchronization was ever recorded, so the no-data label is
                // shown instead of a date.
                if (dt.Ticks > 0)
                {
                    lastSynchronization = dt.ToShortDateString() + " " + dt.ToLongTimeString();
                }
                var message = LabelLastProductSynchronization(lastSynchronization) + Environment.NewLine + Environment.NewLine + LabelWantSynchronization(ProductId);
                await MessageBox.Show(LabelProductNotFoundTitle, message, MessageBoxTypes.Question, CheckProductCallBack);
            }
            else if (product == null)
            {
                // The error box uses the same callback as the question, so Ok on it triggers
                // another refresh and lookup.
                await MessageBox.Show(LabelError, LabelProductNotFoundInShop(ProductId), MessageBoxTypes.Error, CheckProductCallBack);
            }
            else
            {
                // ProductId is non-empty here, so this opens the location section.
                IsLocationOpen = !string.IsNullOrWhiteSpace(ProductId);
                // Restores the configured save mode, which through the setter also clears any
                // typed location.
                LocationSetOption = Config.MapLocationSetOptionName(Config.LocationSetOption);
                // Takes the product's entry for the configured stock, or null when it has none,
                // which forces main mode in the ProductStockLocation setter.
                ProductStockLocation = product.StockLocations.Where(stockLocation => stockLocation.stockId == Config.StockId).FirstOrDefault();
                await EntryFocus("LocationId");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Ok refreshes just this code from the panel and looks it up again; any other answer
        /// clears the product and returns focus to product entry.
        /// </summary>
        async Task CheckProductCallBack(CallBackTypes type)
        {
            if (type == CallBackTypes.Ok)
            {
                await productsHelper.UpdateProductByCodeFromPanel(new List<string>() { ProductId }, false);
                await CheckProductProc(false);
            }
            else
            {
                ProductId = string.Empty;
                IsLocationOpen = !string.IsNullOrWhiteSpace(ProductId);
                await EntryFocus("ProductId");
                IsBusy = false;
            }
        }

        #endregion ProductReturnProc

        #region NewProductProc

        public async Task NewProductProc()
        {
            // Reuses the post-assignment reset: in normal mode it clears the product and refocuses
            // product entry, in modal mode it runs BackEndProc and closes.
            await AssignCallBack(CallBackTypes.Ok);
        }

        #endregion NewProductProc

        #region AssignLocationProc

        /// <summary>
        /// Validates, snapshots the inputs, builds one of four request shapes from LocationType and
        /// LocationSetOption, and sends it. On success it refreshes the local data and shows the
        /// banner, and a fault or exception is logged and shown with AssignCallBack as the
        /// dismissal handler.
        /// </summary>
        public async Task AssignLocationProc()
        {
            if (!CanExecuteAssignLocation())
            {
                return;
            }

            // The inputs are copied before ProductId is cleared, because clearing it cascades into
            // clearing LocationId.
            ProductIdSend = ProductId;
            LocationIdSend = LocationId.Trim();
            ProductId = string.Empty;
            IsLocationOpen = !string.IsNullOrWhiteSpace(ProductId);

            try
            {
                IsBusy = true;
                var api = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));

                SetProductLocationRequest request;
                // Additional mode keeps the product's current main location text id and adds one
                // additional location with the add setting.
                if (LocationType == LabelLocationSetAsAdditional)
                {
                    request = new SetProductLocationRequest
                    {
                        @params = new SetProductLocationParams()
                        {
                            product_index = ProductIdSend,
                            location_text_id = ProductStockLocation.stockLocationTextId,
                            stockAdditionalLocations = new List<SetProductLocationAdditional>()
                            {
                                new SetProductLocationAdditional()
                                {
                                    stockAdditionalLocationSettings = SetProductAdditionalLocationSettings.add
                                }
                            }
                        }
                    };
                    // Every option except by-code, including from-list, takes the path branch.
                    if (LocationSetOption == Config.MapLocationSetOptionName(Common.LocationSetOption.SetByCode))
                    {
                        request.@params.stockId = Config.StockId;
                        request.@params.stockAdditionalLocations.First().stockAdditionalLocationCode = LocationIdSend;
                    }
                    else
                    {
                        // The path is prefixed with M, the stock id and a backslash; for stock 3
                        // and input A\01 this gives M3\A\01.
                        request.@params.stockAdditionalLocations.First().stockAdditionalLocationTextId = $"M{Config.StockId}\\{LocationIdSend}";
                    }
                }
                else
                {
                    // Main mode sends only the product index plus either stock id and code or the
                    // prefixed path.
                    request = new SetProductLocationRequest
                    {
                        @params = new SetProductLocationParams()
                        {
                            product_index = ProductIdSend
                        }
                    };
                    if (LocationSetOption == Config.MapLocationSetOptionName(Common.LocationSetOption.SetByCode))
                    {
                        request.@params.stockId = Config.StockId;
                        request.@params.location_code = LocationIdSend.Trim();
                    }
                    else
                    {
                        request.@params.location_text_id = $"M{Config.StockId}\\{LocationIdSend}";
                    }
                }

                var response = await api.SetProductLocation(request);

                // A fault code of 0 is success; any other value goes to the warning and error box.
                if (response.errors.faultCode == 0)
                {
                    // In by-name mode the cached locations for this stock are removed from
                    // Config.Locations and reloaded, so the path lookup below searches a fresh
                    // list.
                    if (LocationSetOption == Config.MapLocationSetOptionName(Common.LocationSetOption.SetByName))
                    {
                        if (Config.Locations.ContainsKey(Config.StockId))
                        {
                            Config.Locations.Remove(Config.StockId);
                        }
                        LocationList = await LocationHelper.GetLocationListProc(null, ApiErrorCallback, false, true, true);

                        // A null list ends the method here, leaving the error path to
                        // ApiErrorCallback, which was handed to the loader.
                        if (LocationList == null)
                        {
                            return;
                        }
                    }

                    // Refreshes the stored product so later lookups see its new location.
                    await productsHelper.UpdateProductByCodeFromPanel(new List<string>() { ProductIdSend }, false);

                    string saveLocationText;
                    if (LocationSetOption == Config.MapLocationSetOptionName(Common.LocationSetOption.SetByCode))
                    {
                        // Codes are compared after upper-casing the input and paths are compared
                        // exactly; when nothing matches, LocationIdSend keeps the entered text.
                        saveLocationText = LocationList.Where(x => x.locationCode == LocationIdSend.ToUpper()).Select(x => x.LocationPathCode).FirstOrDefault();
                    }
                    else
                    {
                        saveLocationText = LocationList.Where(x => x.locationPath == LocationIdSend).Select(x => x.LocationPathCode).FirstOrDefault();
                    }

                    if (!string.IsNullOrEmpty(saveLocationText)) { LocationIdSend = saveLocationText; }

                    IsAssignLocationInfoVisible = true;
                    SoundHelper.Play(SoundType.Success);
                    IsBusy = false;
                    // Modal mode hands control back through BackEndProc and pops the page;
                    // otherwise focus returns to product entry for the next item.
                    if (IsModalMode)
                    {
                        if (BackEndProc != null)
                        {
                            await BackEndProc();
                        }
                        await detailPage.Navigation.PopAsync(Settings.WithAnimatePage);
                    }
                    else
                    {
                        await EntryFocus("ProductId");
                    }
                }
                else
                {
                    // The log line joins the fault text, product code and the prefixed stock path,
                    // whichever save mode was used.
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, $"{response.errors.faultString} - {ProductIdSend} - M{Config.StockId}\\{LocationIdSend}", true);
                    // Dismissing the error runs AssignCallBack, so the input is reset or the modal
                    // screen closes.
                    await MessageBox.Show
                        (
                        LabelError, response.errors.faultString ?? "",
                        MessageBoxTypes.Error,
                        AssignCallBack
                        );
                }
            }
            catch (Exception ex)
            {
                // The inner exception message is preferred when present, both in the log and in
                // the dialog.
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show
                    (
                    LabelConnectionError,
                    ex.InnerException?.Message ?? ex.Message,
                    MessageBoxTypes.Error,
                    AssignCallBack
                    );
            }
        }

        /// <summary>
        /// Shared ending for failures, dismissals and skips; the callback type is ignored.
        /// </summary>
        public async Task AssignCallBack(CallBackTypes callBack)
        {
            IsBusy = false;
            if (IsModalMode)
            {
                if (BackEndProc != null)
                {
                    await BackEndProc();
                }
                await detailPage.Navigation.PopAsync(Settings.WithAnimatePage);
            }
            else
            {
                ProductId = string.Empty;
                IsLocationOpen = !string.IsNullOrWhiteSpace(ProductId);
                await EntryFocus("ProductId");
            }
        }

        #endregion AssignLocationProc

        #region ScanningProc

        /// <summary>
        /// Opens the camera scanner page modally, with ScanningProductFinish receiving its result.
        /// </summary>
        public async Task ScanningProductProc()
        {
            if (!ScanningCanExecute())
            {
                return;
            }

            var vm_scan = new ScannerViewModel() { ScanningFinish = ScanningProductFinish };
            var scanPage = new Views.ScannerPage() { BindingContext = vm_scan };

            await detailPage.Navigation.PushModalAsync
                (
                scanPage,
                Settings.WithAnimatePage
                );
        }

        /// <summary>
        /// The scanner page is popped first; an empty result leaves the screen unchanged, and
        /// otherwise the code goes through the same check as a typed return.
        /// </summary>
        public async Task ScanningProductFinish(string result)
        {
            await RunOnUIThread(() =>
            {
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });
            if (string.IsNullOrEmpty(result))
            {
                return;
            }
            await RunOnUIThread(async () =>
            {
                ProductId = result;
                await ProductReturnProc();
            });
        }

        public async Task ScanningLocationProc()
        {
            if (!ScanningCanExecute())
            {
                return;
            }

            var vm_scan = new ScannerViewModel() { ScanningFinish = ScanningLocationFinish };
            var scanPage = new Views.ScannerPage() { BindingContext = vm_scan };

            await detailPage.Navigation.PushModalAsync
                (
                scanPage,
                Settings.WithAnimatePage
                );
        }

        /// <summary>
        /// Unlike the product scan, a scanned location triggers the assignment at once, without
        /// pressing F1.
        /// </summary>
        public async Task ScanningLocationFinish(string result)
        {
            await RunOnUIThread(() =>
            {
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });
            if (string.IsNullOrEmpty(result))
            {
                return;
            }
            await RunOnUIThread(async () =>
            {
                LocationId = result;
                await AssignLocationProc();
            });
        }

        #endregion ScanningProc

        #region AppearingProc

        /// <summary>
        /// Stores the page, and a null page ends the method. Locations load while busy; a null list
        /// stops setup. Then the save-mode names are built and focus is set. ToDictionary requires
        /// each option in PossibleLocationSetOptionList to be distinct.
        /// </summary>
        async Task AppearingProc(ContentPage page)
        {
            Page = page;

            if (Page == null)
            {
                return;
            }

            IsBusy = true;

            LocationList = await LocationHelper.GetLocationListProc(null, ApiErrorCallback, false, false, true);

            IsBusy = false;

            if (LocationList == null)
            {
                return;
            }

            LocationSetOptions = Config.PossibleLocationSetOptionList
                .ToDictionary(locationSetOption => locationSetOption, locationSetOption => Config.MapLocationSetOptionName(locationSetOption))
                .Values
                .ToList();

            LocationSetOption = Config.MapLocationSetOptionName(Config.LocationSetOption);

            // An empty ProductId starts at product entry; a preset one skips the check, loads the
            // product's stock location and focuses location entry.
            if (string.IsNullOrEmpty(ProductId))
            {
                await EntryFocus("ProductId");
            }
            else
            {
                OnPropertyChanged("IsProductEnabled");
                var product = await productsHelper.GetProductFirst(ProductId, false);
                ProductStockLocation = product.StockLocations.Where(stockLocation => stockLocation.stockId == Config.StockId).FirstOrDefault();

                await EntryFocus("LocationId");
            }
        }

        #endregion AppearingProc

        #region KeyPress

        /// <summary>
        /// Function keys act only when Config.DisabledFunctionKeys is false, and the base handler
        /// runs after them in every case.
        /// </summary>
        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                {
                    await AssignLocationProc();
                }
                if (e.Key == Keys.F2)
                {
                    await NewProductProc();
                }
            }

            await base.OnKeyPress(e);
        }

        #endregion KeyPress

        #region OnLocationSetOptionChange

        /// <summary>
        /// The two typed modes show the location entry and from-list hides it in favour of the
        /// popup; either way the current location and selection are cleared, and any other value
        /// changes nothing.
        /// </summary>
        void OnLocationSetOptionChange()
        {
            if (LocationSetOption == Config.MapLocationSetOptionName(Common.LocationSetOption.SetByCode) || LocationSetOption == Config.MapLocationSetOptionName(Common.LocationSetOption.SetByName))
            {
                IsLocationEntryVisible = true;

                LocationId = string.Empty;
                SelectedLocation = null;
            }
            else if (LocationSetOption == Config.MapLocationSetOptionName(Common.LocationSetOption.SetFromList))
            {
                IsLocationEntryVisible = false;

                LocationId = string.Empty;
                SelectedLocation = null;
            }
        }

        #endregion OnLocationSetOptionChange

        #region LocationAutoCompleteSearchProc

        /// <summary>
        /// Lists LocationList in the popup, displaying each item's LocationPathCode.
        /// </summary>
        public async Task LocationAutoCompleteSearchProc()
        {
            await AutoCompleteSearchPopup.Show(LabelLocationTitle, LocationList, "LocationPathCode", LocationAutoCompleteSearchCallBack, null);
        }

        /// <summary>
        /// Ok stores the item's path, which the path branch of AssignLocationProc expects; choosing
        /// does not start the assignment.
        /// </summary>
        public async Task LocationAutoCompleteSearchCallBack(CallBackTypes type, object item)
        {
            if (type == CallBackTypes.Ok)
            {
                GetLocations locationItem = item as GetLocations;

                LocationId = locationItem.locationPath;
                SelectedLocation = locationItem;
            }
        }

        #endregion LocationAutoCompleteSearchProc

        #region ApiErrorCallback

        /// <summary>
        /// Clears busy state and leaves the screen, whatever the callback type.
        /// </summary>
        async Task ApiErrorCallback(CallBackTypes type)
        {
            IsBusy = false;

            await BackProc();
        }

        #endregion ApiErrorCallback



        #endregion Commads
    }
}
