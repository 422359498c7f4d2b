/*
 * Backs the settings screen. It provides localized label text, binds the stock, packed-status and
 * location-option pickers to display names that it maps back to Config values, and runs the
 * commands that reset stored help settings and synchronize product codes. Synchronization is a
 * callback chain. SynchronizationProc sets IsBusy and asks for confirmation. On Ok,
 * SynchronizationCallBack sets IsSynchronizationRunning and starts the download with
 * GetProductCallback, which shows page progress. The finish, abort and error paths all end in
 * OnSynchronizationCompleted, which clears both flags. IsBusyIndicator is derived from both flags,
 * so the general spinner is hidden while progress text is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    public partial class SettingsViewModel : BaseScannerViewModel
    {
        /// <summary>
        /// Used only to log exceptions raised while downloading products.
        /// </summary>
        private readonly IEventLogSqlHelper eventHelper;

        #region Lang properties

        /// <summary>
        /// Each label getter looks its key up again on every read and falls back to the Polish
        /// default text, so nothing is cached here.
        /// </summary>
        public string LabelTitle
        {
            get { return Loc.ByKeyDefault("UstawieniaAplikacji", "Ustawienia aplikacji"); }
        }

        public string LabelPanelName
        {
            get { return Loc.ByKeyDefault("DomenaPaneluGarveRelShop", "Domena panelu GarveRel Shop"); }
        }

        public string LabelStock
        {
            get { return Loc.ByKeyDefault("Magazyn", "Magazyn"); }
        }

        public string LabelRememberCredentials
        {
            get { return Loc.ByKeyDefault("ZapamietajDaneLogowania", "Zapamiętaj dane logowania"); }
        }

        public string LabelAutoLogout
        {
            get { return Loc.ByKeyDefault("WylogujAutomatycznie", "Wyloguj automatycznie"); }
        }

        public string LabelAutoLogoutMinutes
        {
            // The question mark is appended outside the localized text, so translations must not
            // include it.
            get { return Loc.ByKeyDefault("PoUplywieIluMinut", "Po upływie ilu minut") + "?"; }
        }

        public string LabelDisabledFunctionKeys
        {
            get { return Loc.ByKeyDefault("WylaczKlawiszeFunkcyjne", "Wyłącz klawisze funkcyjne"); }
        }

        public string LabelIsScanner
        {
            get { return Loc.ByKeyDefault("AktywujFunkcjeKameryJakoCzytnikaKodowKreskowych", "Aktywuj funkcję kamery jako czytnika kodów kreskowych"); }
        }

        public string LabelIsProductIconVisibleOnList
        {
            get { return Loc.ByKeyDefault("PokazIkonyNaListachTowarow", "Pokaż ikony na listach towarów"); }
        }

        public string LabelHideKeyboard
        {
            get { return Loc.ByKeyDefault("UkryjKlawiatureEkranowa", "Ukryj klawiaturę ekranową"); }
        }

        public string LabelShowActionButtons
        {
            get { return Loc.ByKeyDefault("PokazPrzyciskiAkcjiNaListachTowarow", "Pokaż przyciski akcji na listach towarów"); }
        }

        public string LabelShowNextProduct
        {
            get { return Loc.ByKeyDefault("UkryjOkienkoTowarDoSpakowaniaOrazTowarDoZweryfikowaniaWModulachPakujZamowienieOrazWeryfikujZamowienie", "Ukryj okienko Towar do spakowania oraz Towar do zweryfikowania w modulach Pakuj zamówienie oraz Weryfikuj zamówienie"); }
        }

        public string LabelAnimatePage
        {
            get { return Loc.ByKeyDefault("Animacje", "Animacje"); }
        }

        public string LabelHelpSettings
        {
            get { return Loc.ByKeyDefault("UstawieniaWyswietlaniaOkienPomocy", "Ustawienia wyświetlania okien pomocy"); }
        }

        public string LabelExecute
        {
            get { return Loc.ByKeyDefault("PobierzKodyTowarow", "Pobierz kody towarów"); }
        }

        public string LabelReset
        {
            get { return Loc.ByKeyDefault("PrzywrocWyswietlanieOkienPomocy", "Przywróć wyświetlanie okien pomocy"); }
        }

        public string LabelRefresh
        {
            get { return Loc.ByKeyDefault("PobierzUstawieniaDrukarekMagazynowOrazIchLokalizacji", "Pobierz ustawienia drukarek, magazynów oraz ich lokalizacji"); }
        }

        public string LabelBackup
        {
            get { return Loc.ByKeyDefault("WykonajKopieBezpieczenstwaDanych", "Wykonaj kopię bezpieczeństwa danych"); }
        }

        public string LabelShopData
        {
            get { return Loc.ByKeyDefault("DanePobraneZPaneluSklepu", "Dane pobrane z panelu sklepu"); }
        }

        public string LabelBackupData
        {
            get { return Loc.ByKeyDefault("WykonajKopieBezpieczenstwaDanych", "Wykonaj kopię bezpieczeństwa danych"); }
        }

        public string LabelAppName
        {
            get { return Loc.ByKeyDefault("GarveRelScanner", "GarveRel Scanner"); }
        }

        /// <summary>
        /// Meant to be placed before a path: the text ends with a colon and two line breaks, and
        /// LabelDataBaseCopyInfo starts with two line breaks to go after it.
        /// </summary>
        public string LabelDataBaseCopyName
        {
            get { return Loc.ByKeyDefault("KopiaBezpieczenstwaBazyDanychZostalaZapisanaW", "Kopia bezpieczeństwa bazy danych została zapisana w") + ":" + Environment.NewLine + Environment.NewLine; }
        }

        public string LabelDataBaseCopyInfo
        {
            get { return Environment.NewLine + Environment.NewLine + Loc.ByKeyDefault("PodanaSciezkaZostalaAutomatycznieSkopiowanaDoSystemowegoSchowka", "Podana ścieżka została automatycznie skopiowana do systemowego schowka") + "."; }
        }

        public string LabelProductSynchronization
        {
            get { return Loc.ByKeyDefault("SynchronizacjaKodowTowarow", "Synchronizacja kodów towarów"); }
        }

        public string LabelSynchronization
        {
            get { return Loc.ByKeyDefault("Synchronizacja", "Synchronizacja"); }
        }

        public string LabelNoData
        {
            get { return Loc.ByKeyDefault("BrakDanych", "Brak Danych"); }
        }

        /// <summary>
        /// Passes czas as an extra argument next to a default text containing {0};
        /// SynchronizationProc supplies either a formatted date or LabelNoData.
        /// </summary>
        public string LabelLastProductSynchronization(string czas)
        {
            return Loc.ByKeyDefault("DataOstatniejSynchronizacjiKodowTowarowToX", "Data ostatniej synchronizacji kodów towarów to: {0}", czas);
        }

        public string LabelSynchronizationInfo
        {
            get { return Loc.ByKeyDefault("CzasAktualizowaniaKodowWProgramieZalezyOdIlosciTowarowWPaneluGarveRelShop", "Czas aktualizowania kodów w programie zależy od ilości towarów w panelu GarveRel Shop") + "."; }
        }

        public string LabelWantSynchronization
        {
            get { return Loc.ByKeyDefault("CzyChceszTerazPobracAktualnaListeKodowTowarow", "Czy chcesz teraz pobrać aktualną listę kodów towarów") + "?"; }
        }

        /// <summary>
        /// Separator in the progress text built in GetProductCallback, e.g. "3 z 10".
        /// </summary>
        public string LabelIn
        {
            get { return Loc.ByKeyDefault("z", "z"); }
        }

        public string LabelAbortProductSynchronization
        {
            get { return Loc.ByKeyDefault("PrzerwijSynchronizacje", "Przerwij synchronizację"); }
        }

        public string LabelHidePackageList
        {
            get { return Loc.ByKeyDefault("UkryjListeZamowienWModuleZamowieniaPakujZamowienie", "Ukryj listę zamówień w module Zamówienia / Pakuj zamówienie"); }
        }

        public string LabelPackedStatus
        {
            get { return Loc.ByKeyDefault("PoSpakowaniuZamowieniaUstawJegoStatusNa", "Po spakowaniu zamówienia ustaw jego status na"); }
        }

        public string LabelLocationSetType
        {
            get { return Loc.ByKeyDefault("WyborLokalizacjiWMagazynieUstawNa", "Wybór lokalizacji w magazynie ustaw na"); }
        }

        #endregion

        #region Properties begin

        /// <summary>
        /// Besides running the download, it exposes the page counters, the last response and the
        /// abort flag that the synchronization callbacks read.
        /// </summary>
        public IProductsSqlHelper ProductsSqlHelper { get; }

        private bool isSynchronizationRunning;
        /// <summary>
        /// IsBusyIndicator depends on this value, so its change is raised here as well; otherwise
        /// the bound spinner would not update.
        /// </summary>
        public bool IsSynchronizationRunning
        {
            get => isSynchronizationRunning;
            set
            {
                SetProperty(ref isSynchronizationRunning, value);
                OnPropertyChanged(nameof(IsBusyIndicator));
            }
        }

        /// <summary>
        /// Example: IsBusy true and IsSynchronizationRunning false gives true (plain spinner);
        /// during a download both are true, so it gives false and the progress label is shown
        /// instead.
        /// </summary>
        public bool IsBusyIndicator => IsBusy && !IsSynchronizationRunning;

        /// <summary>
        /// Overridden only to raise the change for IsBusyIndicator whenever the base busy flag
        /// changes.
        /// </summary>
        public override bool IsBusy
        {
            get => base.IsBusy;
            set
            {
                base.IsBusy = value;
                OnPropertyChanged(nameof(IsBusyIndicator));
            }
        }

        /// <summary>
        /// Reading this property has a side effect: when no camera is present it switches
        /// Config.IsScanner off, so the scanner option cannot stay enabled on such a device.
        /// </summary>
        public bool IsCameraAvailable
        {
            get
            {
                if (!CrossMedia.Current.IsCameraAvailable)
                    Config.IsScanner = false;
                return CrossMedia.Current.IsCameraAvailable;
            }
        }

        private string stockName;
        private Dictionary<int, string> stocksAvailable;

        /// <summary>
        /// The getter loads the name from Config on first read and again whenever the field is
        /// empty. The setter turns the display name back into an id by searching
        /// Config.GetStocksAvailable() for a matching value. First throws if no stock has that
        /// name, and with duplicate names it takes the first match found. An empty value leaves
        /// Config unchanged but empties the field, so the next read reloads the name from Config.
        /// </summary>
        public string StockName
        {
            get
            {
                if (string.IsNullOrEmpty(stockName))
                    stockName = Config.StockName;

                return stockName;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && stockName != value)
                {
                    Config.StockId = Config.GetStocksAvailable().Where(x => x.Value == value).Select(x => x.Key).First();

                    // Lets the main screen react to the new stock; when the main page's binding
                    // context is not a MainViewModel, the notification is skipped.
                    var vm = mainPage.BindingContext as MainViewModel;
                    vm?.OnStockChanged();
                }

                SetProperty(ref stockName, value);
            }
        }

        /// <summary>
        /// The dictionary is fetched once and cached, but a new list of names is built on every
        /// read; the StockName setter does not use this cache and queries Config again.
        /// </summary>
        public List<string> StocksAvailable
        {
            get
            {
                if (stocksAvailable == null)
                    stocksAvailable = Config.GetStocksAvailable();

                return stocksAvailable.Values.Select(x => x).ToList();
            }
        }

        private string packedStatus;
        private Dictionary<SetOrderStatuses, string> possiblePackedStatus;
        /// <summary>
        /// Same lazy-load and reverse-lookup pattern as StockName, using possiblePackedStatus; a
        /// value absent from that dictionary makes First throw.
        /// </summary>
        public string PackedStatus
        {
            get
            {
                if (string.IsNullOrEmpty(packedStatus))
                    packedStatus = Config.MapStatusName(Config.PackedStatus);

                return packedStatus;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && packedStatus != value)
                    Config.PackedStatus = possiblePackedStatus.Where(x=>x.Value == value).Select(x=>x.Key).First();

                SetProperty(ref packedStatus, value);
            }
        }

        /// <summary>
        /// Returns the display names in dictionary order, as a new list on each read.
        /// </summary>
        public List<string> PossiblePackedStatus => possiblePackedStatus.Values.ToList();

        private string locationSetOption;
        private Dictionary<LocationSetOption, string> possibleLocationSetOption;
        /// <summary>
        /// Mirrors PackedStatus: the display name is mapped back to a LocationSetOption value
        /// through possibleLocationSetOption before it is stored in Config.
        /// </summary>
        public string LocationSetOption
        {
            get
            {
                if (string.IsNullOrEmpty(locationSetOption))
                    locationSetOption = Config.MapLocationSetOptionName(Config.LocationSetOption);

                return locationSetOption;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && locationSetOption != value)
                    Config.LocationSetOption = possibleLocationSetOption.Where(x => x.Value == value).Select(x => x.Key).First();

                SetProperty(ref locationSetOption, value);
            }
        }

        public List<string> PossibleLocationSetOptions => possibleLocationSetOption.Values.ToList();

        /// <summary>
        /// Holds "page z total" text during a download; it is reset to empty when a run starts and
        /// after every finish, abort or error callback.
        /// </summary>
        private string labelInProgress = string.Empty;
        public string LabelInProgress
        {
            get => labelInProgress;
            set => SetProperty(ref labelInProgress, value);
        }

        #endregion Properties end

        #region Commands begin

        /// <summary>
        /// Each command is created on first read and cached. Every command except abort is gated by
        /// the shared CanExecute, while abort uses AbortSynchronizationCanExecute.
        /// </summary>
        private CommandAsync helpSettingsResetCommand;
        public System.Windows.Input.ICommand HelpSettingsResetCommand =>
            helpSettingsResetCommand ?? (helpSettingsResetCommand = new CommandAsync(HelpSettingsResetProc, CanExecute));

        private CommandAsync shopDataCommand;
        public System.Windows.Input.ICommand ShopDataCommand =>
            shopDataCommand ?? (shopDataCommand = new CommandAsync(ShopDataProc, CanExecute));

        private CommandAsync backupDataCommand;
        public System.Windows.Input.ICommand BackupDataCommand =>
            backupDataCommand ?? (backupDataCommand = new CommandAsync(BackupDataProc, CanExecute));

        private CommandAsync synchronizationCommand;
        public System.Windows.Input.ICommand SynchronizationCommand =>
            synchronizationCommand ?? (synchronizationCommand = new CommandAsync(SynchronizationProc, CanExecute));

        private CommandAsync abortSynchronizationCommand;
        public System.Windows.Input.ICommand AbortSynchronizationCommand =>
            abortSynchronizationCommand ?? (abortSynchronizationCommand = new CommandAsync(AbortSynchronizationProc, AbortSynchronizationCanExecute));

        #endregion Commands end

        #region Constructors

        /// <summary>
        /// Konstruktor
        /// </summary>
        public SettingsViewModel()
            : this(DependencyService.Get<IConfig>(), DependencyService.Get<IProductsSqlHelper>(), DependencyService.Get<IEventLogSqlHelper>())
        {
            // Runs after the chained constructor has set Config. Each allowed value is keyed to
            // its display name, and the pickers use these names in reverse to find the key, so
            // duplicate names would resolve to the first match. ToDictionary throws if a value
            // appears twice in the list.
            possiblePackedStatus = Config.PossiblePackedStatusList.ToDictionary(packedStatus => packedStatus, packedStatus => Config.MapStatusName(packedStatus));
            possibleLocationSetOption = Config.PossibleLocationSetOptionList.ToDictionary(locationSetOption => locationSetOption, locationSetOption => Config.MapLocationSetOptionName(locationSetOption));
        }
        /// <summary>
        /// Kostruktor
        /// </summary>
        /// <param name="config"></param>
        /// <param name="productsSqlHelper"></param>
        public SettingsViewModel(IConfig config, IProductsSqlHelper productsSqlHelper, IEventLogSqlHelper eventLogSqlHelper)
        {
            // Stores the dependencies only; the picker dictionaries are filled by the
            // parameterless constructor.
            Config = config;
            ProductsSqlHelper = productsSqlHelper;
            eventHelper = eventLogSqlHelper;
        }

        #endregion Constructors

        #region Commands actions

        /// <summary>
        /// Resetowanie ustawień
        /// </summary>
        /// <returns></returns>
        public async Task HelpSettingsResetProc()
        {
            // The method is public, so the gate is checked again for calls that do not come
            // through the command.
            if (!CanExecute()) return;

            try
            {
                IsBusy = true;

                // Deletes the help-display records stored for the current panel and user one at a
                // time. The finally block clears IsBusy even when a delete throws, and the
                // exception still propagates.
                var helpSettings = new SqlHelper<HelpSettings>();
                var user = Config.User;
                var panelName = Config.PanelName;
                var list = await helpSettings.GetItemsAsync(x => x.PanelName == panelName && x.User == user);
                foreach (var x in list)
                {
                    await helpSettings.DeleteItemAsync(x);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Synchronizacja
        /// </summary>
        /// <returns></returns>
        private async Task SynchronizationProc()
        {
            // IsBusy stays set when this method returns; it is cleared later by
            // OnSynchronizationCompleted on the cancel, finish, abort or error path.
            if (!CanExecute()) return;

            IsBusy = true;

            LabelInProgress = string.Empty;

            // A zero tick count means the date was never set, so "no data" is shown instead of a
            // timestamp; otherwise the short date and long time are joined with a space.
            var time = Config.LastProductSynchronization;
            var lastSync = LabelNoData;
            if (time.Ticks != 0)
            {
                lastSync = time.ToShortDateString() + " " + time.ToLongTimeString();
            }

            var message = LabelLastProductSynchronization(lastSync) +
                          Environment.NewLine + Environment.NewLine +
                          LabelSynchronizationInfo +
                          Environment.NewLine + Environment.NewLine +
                          LabelWantSynchronization;

            // The user's answer is delivered to SynchronizationCallBack, which starts or cancels
            // the download.
            await MessageBox.Show(LabelProductSynchronization, message, MessageBoxTypes.Question, SynchronizationCallBack);
        }

        public async Task SynchronizationCallBack(CallBackTypes type)
        {
            // Only Ok starts the download. Any other answer goes straight to
            // OnSynchronizationCompleted, which releases the busy flag set in SynchronizationProc.
            if (type == CallBackTypes.Ok)
            {
                try
                {
                    IsSynchronizationRunning = true;
                    await ProductsSqlHelper.GetAllProductsFromPanel(GetProductCallback);
                }
                catch (Exception e)
                {
                    // Logs and shows the inner exception's message when there is one, otherwise
                    // the outer one. OnSynchronizationCompleted is passed as the error dialog's
                    // callback.
                    await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException != null ? e.InnerException.Message : e.Message);
                    await MessageBox.Show(LabelConnectionError, e.InnerException != null ? e.InnerException.Message : e.Message, MessageBoxTypes.Error, OnSynchronizationCompleted);
                }
            }
            else
            {
                await OnSynchronizationCompleted(CallBackTypes.Cancel);
            }
        }

        /// <summary>
        /// Abort is offered only during a download, when IsBusy and IsSynchronizationRunning are
        /// both true.
        /// </summary>
        public bool AbortSynchronizationCanExecute()
        {
            return IsBusy && IsSynchronizationRunning;
        }

        public async Task AbortSynchronizationProc()
        {
            // Only sets the helper's abort flag, on a thread-pool thread, and returns without
            // waiting for the download to stop.
            await Task.Run(() => ProductsSqlHelper.AbortDownloadProductsFromPanel = true);
        }

        /// <summary>
        /// Dispatches on the progress report. Finish and Abort complete the run and clear the
        /// progress text. Next updates the text, for example page 3 of 10 gives "3 z 10"; it is
        /// skipped while the total is still 0. Error shows a dialog whose callback completes the
        /// run.
        /// </summary>
        public async Task GetProductCallback(ProductCallBackTypes type)
        {
            if (type == ProductCallBackTypes.Finish)
            {
                await OnSynchronizationCompleted(CallBackTypes.Ok);
                LabelInProgress = string.Empty;
            }
            else if (type == ProductCallBackTypes.Abort)
            {
                await OnSynchronizationCompleted(CallBackTypes.Cancel);
                LabelInProgress = string.Empty;
            }
            else if (type == ProductCallBackTypes.Next)
            {
                if (ProductsSqlHelper.ProductsPageAll > 0)
                {
                    LabelInProgress = string.Format("{0} {1} {2}", ProductsSqlHelper.ProductsPage, LabelIn, ProductsSqlHelper.ProductsPageAll);
                }
            }
            else if (type == ProductCallBackTypes.Error)
            {
                // When a non-zero fault code is present, its fault string is shown. Otherwise a
                // missing result or product list shows the empty-data message. In any other case
                // the run completes as cancelled without a dialog.
                if (ProductsSqlHelper.ProductsResponse.errors != null && ProductsSqlHelper.ProductsResponse.errors.faultCode != 0)
                {
                    await MessageBox.Show(LabelError, ProductsSqlHelper.ProductsResponse.errors?.faultString, MessageBoxTypes.Error, OnSynchronizationCompleted);
                }
                else if (ProductsSqlHelper.ProductsResponse.result == null || ProductsSqlHelper.ProductsResponse.result.products == null)
                {
                    await MessageBox.Show(LabelError, LabelEmpty, MessageBoxTypes.Error, OnSynchronizationCompleted);
                }
                else
                {
                    await OnSynchronizationCompleted(CallBackTypes.Cancel);
                }

                LabelInProgress = string.Empty;
            }
        }

        /// <summary>
        /// Ignores the type and always clears both flags. Each setter raises IsBusyIndicator, so
        /// the spinner and the abort command's state refresh.
        /// </summary>
        private async Task OnSynchronizationCompleted(CallBackTypes type)
        {
            IsBusy = false;
            IsSynchronizationRunning = false;
        }

        #endregion Commands actions

    }
}
