/*
 * The constructor loads all stored rows once into an in-memory dictionary, and every persisted
 * property reads that copy under its own member name. Setters write to the copy and the database
 * and raise PropertyChanged; only changes of user settings are also written to the event log.
 * ShopData, UsersData and Printers are kept in memory only. The stock, user and printer lookups
 * are rebuilt from them on each call, so they are empty until that data is set. The assembly
 * Dependency attribute registers this class with DependencyService, where the controls and
 * converters fetch it as IConfig.
 */
using Fenrorex.Mobile.Common.Dictionary;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models.Fiskalizator;
using Fenrorex.Mobile.Common.Services.Models.Users;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using CallerMemberName = System.Runtime.CompilerServices.CallerMemberNameAttribute;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppConfig))]
namespace Fenrorex.Mobile.Scanner.Common
{
    /// <summary>
    /// App settings and login data kept as ApplicationInfo rows, so they survive a restart; the data
    /// loaded from the panel and the progress flags live only in memory.
    /// </summary>
    public class AppConfig : Observable, IConfig
    {
        /// <summary>
        /// Every write goes through this helper; getters never read the database, only values.
        /// </summary>
        private readonly IDbHelper dbHelper;
        /// <summary>
        /// Stored values keyed by property name. Getters read only this, so SetValue and Set must
        /// update it together with the database.
        /// </summary>
        private readonly Dictionary<string, string> values;

        /// <summary>
        /// Used by DependencyService. It needs an IDbHelper registered first, because the other
        /// constructor calls GetConfigValues on it at once.
        /// </summary>
        public AppConfig() : this(DependencyService.Get<IDbHelper>())
        {
        }

        public AppConfig(IDbHelper dbHelper)
        {
            this.dbHelper = dbHelper;
            // A copy is taken, so later writes to values leave the dictionary returned by the
            // helper untouched.
            values = new Dictionary<string, string>(dbHelper.GetConfigValues());
            // The static Settings.WithAnimatePage starts as false, and only the setter below
            // updates it, so the stored value (true when missing) is pushed there at startup for
            // Settings.CloseAllPage.
            Fenrorex.Mobile.Common.Settings.WithAnimatePage = WithAnimatePage;
        }

        /// <summary>
        /// The statuses PackedStatus accepts; a stored status not listed here reads back as packed.
        /// </summary>
        public List<SetOrderStatuses> PossiblePackedStatusList { get; } = new List<SetOrderStatuses> { SetOrderStatuses.packed, SetOrderStatuses.ready, SetOrderStatuses.finished };

        public List<LocationSetOption> PossibleLocationSetOptionList { get; } = new List<LocationSetOption> { LocationSetOption.SetByCode, LocationSetOption.SetByName, LocationSetOption.SetFromList };

        #region App

        /// <summary>
        /// Animations are on unless a stored "False" says otherwise.
        /// </summary>
        public bool WithAnimatePage
        {
            get => GetBool(true);
            set
            {
                SetValue(value, true);
                Fenrorex.Mobile.Common.Settings.WithAnimatePage = value;
            }
        }

        public string Version => AppInfo.Version?.ToString();

        #endregion

        #region Logowanie

        /// <summary>
        /// The login properties call SetValue without isSetting, so their changes, the passwords
        /// included, never reach the event log.
        /// </summary>
        public string PanelName { get => GetString(); set => SetValue(value); }

        public string PanelUser { get => GetString(); set => SetValue(value); }

        public string PanelPassword { get => GetString(); set => SetValue(value); }

        /// <summary>
        /// Also overwritten, and stored, whenever ShopData arrives with panel settings.
        /// </summary>
        public int PanelClientId { get => GetInt(0); set => SetValue(value); }

        /// <summary>
        /// UserName and UserShortName are derived from User, so bindings to them are refreshed
        /// here.
        /// </summary>
        public string User
        {
            get => GetString();
            set
            {
                SetValue(value);
                OnPropertyChanged(nameof(UserName));
                OnPropertyChanged(nameof(UserShortName));
            }
        }

        /// <summary>
        /// Gives the shop-data name for the login, the login itself when the shop data does not
        /// know it, and null when no user is stored.
        /// </summary>
        public string UserName
        {
            get
            {
                var users = GetUsers();
                return User != null && users.ContainsKey(User) ? users[User] : User;
            }
        }

        public string UserShortName => User;

        public string Password { get => GetString(); set => SetValue(value); }

        #endregion

        #region Ustawienia

        /// <summary>
        /// Bools are stored as "True"/"False" by Convert.ToString. bool.TryParse reads them back
        /// ignoring case, and a missing row or unreadable text gives false.
        /// </summary>
        public bool IsScanner { get => GetBool(false); set => SetValue(value, true); }

        public bool IsHideKeyboard { get => GetBool(false); set => SetValue(value, true); }

        public bool RememberCredentials { get => GetBool(false); set => SetValue(value, true); }

        public bool DisabledFunctionKeys { get => GetBool(false); set => SetValue(value, true); }

        /// <summary>
        /// The value is stored first, and AutoLogoutProc.Value.SetSeetings() is called after that.
        /// </summary>
        public bool AutoLogout
        {
            get => GetBool(false);
            set
            {
                SetValue(value, true);
                AutoLogoutProc.Value.SetSeetings();
            }
        }

        public bool HidePackageList { get => GetBool(false); set => SetValue(value, true); }

        public bool IsAutoPrintingDisabled { get => GetBool(false); set => SetValue(value, true); }

        public bool HideActionButtons { get => GetBool(false); set => SetValue(value, true); }

        public bool ShowNextProduct { get => GetBool(false); set => SetValue(value, true); }

        /// <summary>
        /// 15 when nothing is stored or the text is not an integer; parsed with the invariant
        /// culture.
        /// </summary>
        public int AutoLogoutMinutes
        {
            get => GetInt(15);
            set
            {
                SetValue(value, true);
                AutoLogoutProc.Value.SetSeetings();
            }
        }

        /// <summary>
        /// 0 means no stock chosen: StockShortName is then null, and StockName is null unless the
        /// shop data lists a stock with id 0.
        /// </summary>
        public int StockId
        {
            get => GetInt(0);
            set
            {
                SetValue(value, true);
                OnPropertyChanged(nameof(StockName));
                OnPropertyChanged(nameof(StockShortName));
            }
        }

        public SetOrderStatuses PackedStatus
        {
            // Stored as the enum name. For example, "on_order" parses but is not in
            // PossiblePackedStatusList, so it reads back as packed.
            get => Enum.TryParse(GetString(), out SetOrderStatuses status) && PossiblePackedStatusList.Contains(status) ? status : SetOrderStatuses.packed;
            set => SetValue(value.ToString(), true);
        }

        public LocationSetOption LocationSetOption
        {
            // No list check here: any text that parses is returned, anything else gives SetByCode.
            get => Enum.TryParse(GetString(), out LocationSetOption option) ? option : LocationSetOption.SetByCode;
            set => SetValue(value.ToString(), true);
        }

        public DateTime LastProductSynchronization
        {
            // DbHelper resets the value to "0", which reads as never synchronized.
            get => long.TryParse(GetString(), out var ticks) ? new DateTime(ticks) : default(DateTime);
            // Only the ticks are stored, so DateTimeKind is lost and the value reads back as
            // Unspecified.
            set => SetValue(value.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Looks StockId up in GetStocks, which is rebuilt from ShopData on each read.
        /// </summary>
        public string StockName
        {
            get
            {
                var stocks = GetStocks();
                return stocks.ContainsKey(StockId) ? stocks[StockId] : null;
            }
        }

        /// <summary>
        /// For example, StockId 3 gives "M3".
        /// </summary>
        public string StockShortName => StockId > 0 ? $"M{StockId}" : null;

        /// <summary>
        /// Null until ShopData with a result has been set.
        /// </summary>
        public string Language => ShopData?.result?.panel_language;

        private GetShopDataResponse shopData;
        /// <summary>
        /// Setting shop data also stores its panelClientId in the database. It then notifies
        /// UserName and StockName, which are read from this data, even when SetProperty found the
        /// same value.
        /// </summary>
        public GetShopDataResponse ShopData
        {
            get => shopData;
            set
            {
                SetProperty(ref shopData, value);
                if (value?.result?.panelSettings != null)
                {
                    PanelClientId = value.result.panelSettings.panelClientId;
                }
                OnPropertyChanged(nameof(UserName));
                OnPropertyChanged(nameof(StockName));
            }
        }

        /// <summary>
        /// Per-user stock rights for GetStocksAvailable; without them no stock is available to
        /// anyone.
        /// </summary>
        private GetResponse usersData;
        public GetResponse UsersData
        {
            get => usersData;
            set => SetProperty(ref usersData, value);
        }

        /// <summary>
        /// Source of the printer instances searched by GetUserPrinters and GetPrinterInstance.
        /// </summary>
        private GetPanelPrintersResponse printers;
        public GetPanelPrintersResponse Printers
        {
            get => printers;
            set => SetProperty(ref printers, value);
        }

        /// <summary>
        /// In-memory cache keyed by an int; never written to the database.
        /// </summary>
        public Dictionary<int, ObservableCollection<Fenrorex.Mobile.Common.Services.Models.Locations.GetLocations>> Locations { get; set; } = new Dictionary<int, ObservableCollection<Fenrorex.Mobile.Common.Services.Models.Locations.GetLocations>>();

        #endregion

        #region Pasek postępu

        public ProcesDataViewModel ProgressBar { get; set; }

        #endregion

        /// <summary>
        /// Reads the database directly, not the in-memory values.
        /// </summary>
        public SerializableDictionary<string, string> Get()
        {
            return dbHelper.GetConfigValues();
        }

        /// <summary>
        /// The whole batch is saved first, so a failing save leaves values untouched and gives
        /// false. Each key is then copied to values and announced as a property name, which matches
        /// the getters because they read by member name. These changes are not logged. An exception
        /// after the save still returns false, although the rows are already stored.
        /// </summary>
        public bool Set(IDictionary<string, string> newValues)
        {
            try
            {
                dbHelper.SaveConfigValues(newValues);
                foreach (var item in newValues)
                {
                    values[item.Key] = item.Value;
                    OnPropertyChanged(item.Key);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the current user and StockId when no arguments are given; false while UsersData is
        /// not loaded.
        /// </summary>
        public bool CheckStockPermissions(string userLogin = null, int? stockId = null)
        {
            return GetStocksAvailable(userLogin).ContainsKey(stockId ?? StockId);
        }

        /// <summary>
        /// Keeps the shop stocks for which the user's rights hold an entry with that stock_id and
        /// stock_rights true. For example, stocks {1:"A", 2:"B"} and rights [(1,true), (2,false)]
        /// give {1:"A"}. An unknown login gives an empty result.
        /// </summary>
        public Dictionary<int, string> GetStocksAvailable(string userLogin = null)
        {
            var login = userLogin ?? User;
            var rights = UsersData?.users?.FirstOrDefault(x => x.login == login)?.stocks;
            return GetStocks()
                .Where(stock => rights != null && rights.Any(x => x.stock_id == stock.Key && x.stock_rights))
                .ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Stocks without an id are skipped, and for a repeated id the first name is kept. Without
        /// shop data the result is empty.
        /// </summary>
        public Dictionary<int, string> GetStocks()
        {
            var result = new Dictionary<int, string>();
            foreach (var stock in ShopData?.result?.stocks ?? new List<GetShopDataStock>())
            {
                if (stock.stock_id.HasValue && !result.ContainsKey(stock.stock_id.Value))
                {
                    result.Add(stock.stock_id.Value, stock.stock_name);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps login to display name, using the login when the name is empty. Empty logins are
        /// skipped, and the first entry of a repeated login is kept.
        /// </summary>
        public Dictionary<string, string> GetUsers()
        {
            var result = new Dictionary<string, string>();
            foreach (var user in ShopData?.result?.users ?? new List<GetShopDataUser>())
            {
                if (!string.IsNullOrEmpty(user.login) && !result.ContainsKey(user.login))
                {
                    result.Add(user.login, string.IsNullOrEmpty(user.name) ? user.login : user.name);
                }
            }
            return result;
        }

        /// <summary>
        /// Matches the current user's default printer ids against the printers of all instances. A
        /// type with no match is left out, and a user missing from ShopData gives an empty result.
        /// </summary>
        public Dictionary<PrinterType, GetPanelPrintersDocumentPrinters> GetUserPrinters()
        {
            var result = new Dictionary<PrinterType, GetPanelPrintersDocumentPrinters>();
            var user = ShopData?.result?.users?.FirstOrDefault(x => x.login == User);
            if (user == null)
            {
                return result;
            }

            var instances = Printers?.results?.instancePrinters?.Values.ToList() ?? new List<GetPanelPrintersInstancePrinter>();
            var fiscalPrinters = instances.SelectMany(x => x.fiscalPrinters ?? new List<GetPanelPrintersFiscalPrinters>()).ToList();
            var documentPrinters = instances.SelectMany(x => x.documentPrinters ?? new List<GetPanelPrintersDocumentPrinters>()).ToList();

            // Receipt and invoice defaults are looked up among fiscal printers, the sales document
            // and label defaults among document printers. A printer with a null id never matches,
            // and one printer may serve two types.
            AddPrinter(result, PrinterType.FiscalReceipt, fiscalPrinters.FirstOrDefault(x => x.id != null && x.id == user.default_fiscal_printer));
            AddPrinter(result, PrinterType.FiscalInvoice, fiscalPrinters.FirstOrDefault(x => x.id != null && x.id == user.default_fiscal_invoice_printer));
            AddPrinter(result, PrinterType.SalesDocument, documentPrinters.FirstOrDefault(x => x.id != null && x.id == user.default_document_printer));
            AddPrinter(result, PrinterType.CourierLabel, documentPrinters.FirstOrDefault(x => x.id != null && x.id == user.default_labels_printer));
            return result;
        }

        /// <summary>
        /// Skips null, so the result holds only printers that were found.
        /// </summary>
        private static void AddPrinter(Dictionary<PrinterType, GetPanelPrintersDocumentPrinters> printers, PrinterType type, GetPanelPrintersDocumentPrinters printer)
        {
            if (printer != null)
            {
                printers.Add(type, printer);
            }
        }

        /// <summary>
        /// Returns the first instance whose fiscal or document list Contains this printer. It gives
        /// null for a null printer, when Printers is not loaded, or when no instance holds it.
        /// </summary>
        public GetPanelPrintersInstancePrinter GetPrinterInstance(GetPanelPrintersDocumentPrinters printer)
        {
            if (printer == null)
            {
                return null;
            }

            return Printers?.results?.instancePrinters?.Values.FirstOrDefault(instance =>
                (instance.fiscalPrinters?.Contains(printer) ?? false) || (instance.documentPrinters?.Contains(printer) ?? false));
        }

        /// <summary>
        /// Null instances are dropped and duplicates removed. For example, receipt and invoice
        /// printers on one instance give a single entry.
        /// </summary>
        public List<GetPanelPrintersInstancePrinter> GetPrinterInstancesByDefaultUserPrinters()
        {
            return GetUserPrinters().Values
                .Select(GetPrinterInstance)
                .Where(x => x != null)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Statuses without a case show their enum name.
        /// </summary>
        public string MapStatusName(SetOrderStatuses orderStatus)
        {
            switch (orderStatus)
            {
                case SetOrderStatuses.@new:
                    return Loc.ByKeyDefault("Nowe", "Nowe");
                case SetOrderStatuses.on_order:
                    return Loc.ByKeyDefault("WRealizacji", "W realizacji");
                case SetOrderStatuses.packed:
                    return Loc.ByKeyDefault("Spakowane", "Spakowane");
                case SetOrderStatuses.packed_ready:
                    return Loc.ByKeyDefault("SpakowaneGotowe", "Spakowane gotowe");
                case SetOrderStatuses.ready:
                    return Loc.ByKeyDefault("Gotowe", "Gotowe");
                case SetOrderStatuses.finished:
                    return Loc.ByKeyDefault("Wyslane", "Wysłane");
                default:
                    return orderStatus.ToString();
            }
        }

        /// <summary>
        /// The default branch covers SetByCode and any other value.
        /// </summary>
        public string MapLocationSetOptionName(LocationSetOption locationSetOption)
        {
            switch (locationSetOption)
            {
                case LocationSetOption.SetByName:
                    return Loc.ByKeyDefault("WpisanieNazwyLokalizacji", "Wpisanie nazwy lokalizacji");
                case LocationSetOption.SetFromList:
                    return Loc.ByKeyDefault("WyborZListyLokalizacji", "Wybór z listy lokalizacji");
                default:
                    return Loc.ByKeyDefault("ZeskanowanieKoduLokalizacji", "Zeskanowanie kodu lokalizacji");
            }
        }

        /// <summary>
        /// The key is the calling member's name, so a getter reads the row named like its property;
        /// renaming a property loses its stored value. A missing key gives null.
        /// </summary>
        private string GetString([CallerMemberName] string name = null)
        {
            return values.TryGetValue(name, out var value) ? value : null;
        }

        /// <summary>
        /// A missing or unreadable value gives defaultValue.
        /// </summary>
        private bool GetBool(bool defaultValue, [CallerMemberName] string name = null)
        {
            return bool.TryParse(GetString(name), out var value) ? value : defaultValue;
        }

        /// <summary>
        /// Parsed with the invariant culture, so the result does not depend on the device language.
        /// </summary>
        private int GetInt(int defaultValue, [CallerMemberName] string name = null)
        {
            return int.TryParse(GetString(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// Converts with the invariant culture, and null becomes "", so a string set to null reads
        /// back as "". An unchanged value returns early: no database write, no notification, no
        /// log. Otherwise the order is cache, database, notification, then log.
        /// </summary>
        private void SetValue(object value, bool isSetting = false, [CallerMemberName] string name = null)
        {
            var text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            if (GetString(name) == text)
            {
                return;
            }

            values[name] = text;
            dbHelper.SaveConfigValue(name, text);
            OnPropertyChanged(name);

            // Changes of the user's settings go to the event log, the login data does not.
            if (isSetting)
            {
                // The returned task is discarded, so the log write is not awaited. Nothing is
                // logged when no IEventLogSqlHelper is registered.
                _ = DependencyService.Get<IEventLogSqlHelper>()?.AddEvent(EventCode.scanner_app_config_change, $"{User} - {name}: {text}", false);
            }
        }
    }
}
