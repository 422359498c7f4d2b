/*
 * Declares the contract for the scanner's app-wide settings and session state: panel and app
 * credentials, device and workflow switches, the selected stock, cached shop, user, printer and
 * location data, and a shared progress-bar view model. Settings can also be read and written in
 * bulk as string key/value pairs through Get and Set. Helper methods turn the cached data into
 * stock, user and printer maps and into display strings for order statuses and location-setting
 * modes.
 */
using Fenrorex.Mobile.Common.Services.Models.Fiskalizator;
using Fenrorex.Mobile.Common.Services.Models.Users;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.ViewModels;
using System;
using System.Collections.Generic;

namespace Fenrorex.Mobile.Scanner.Common
{
    /// <summary>
    /// Ways a location can be set: by its code, by its name, or by picking it from a list;
    /// MapLocationSetOptionName turns a value into a string.
    /// </summary>
    public enum LocationSetOption
    {
        SetByCode,
        SetByName,
        SetFromList,
    }

    public interface IConfig
    {
        /// <summary>
        /// Has the same element type as PackedStatus; the property is get-only, so callers can't
        /// replace the list, though its contents can still change.
        /// </summary>
        List<SetOrderStatuses> PossiblePackedStatusList { get; }

        List<LocationSetOption> PossibleLocationSetOptionList { get; }

        #region App

        bool WithAnimatePage { get; set; }

        string Version { get; }

        #endregion

        #region Logowanie

        string PanelName { get; set; }

        string PanelUser { get; set; }

        string PanelPassword { get; set; }

        int PanelClientId { get; set; }

        string User { get; set; }

        string UserName { get; }

        string UserShortName { get; }

        string Password { get; set; }

        #endregion

        #region Ustawienia

        bool IsScanner { get; set; }
        
        bool IsHideKeyboard { get; set; }

        bool RememberCredentials { get; set; }

        bool DisabledFunctionKeys { get; set; }

        bool AutoLogout { get; set; }

        bool HidePackageList { get; set; }

        bool IsAutoPrintingDisabled { get; set; }

        bool HideActionButtons { get; set; }

        bool ShowNextProduct { get; set; }

        int AutoLogoutMinutes { get; set; }

        int StockId { get; set; }

        SetOrderStatuses PackedStatus { get; set; }

        LocationSetOption LocationSetOption { get; set; }

        DateTime LastProductSynchronization { get; set; }

        string StockName { get; }
        string StockShortName { get; }

        string Language { get; }

        GetShopDataResponse ShopData { get; set; }

        GetResponse UsersData { get; set; }

        GetPanelPrintersResponse Printers { get; set; }

        /// <summary>
        /// Cached locations grouped under an int key, each group an ObservableCollection so bound
        /// views are notified of additions and removals.
        /// </summary>
        Dictionary<int, System.Collections.ObjectModel.ObservableCollection<Fenrorex.Mobile.Common.Services.Models.Locations.GetLocations>> Locations { get; set; }

        #endregion

        #region Pasek postępu

        ProcesDataViewModel ProgressBar { get; set; }

        #endregion

        Fenrorex.Mobile.Common.Dictionary.SerializableDictionary<string, string> Get();

        /// <summary>
        /// Takes any IDictionary of string pairs and reports its outcome only as a bool.
        /// </summary>
        bool Set(IDictionary<string, string> values);

        /// <summary>
        /// Both parameters default to null, so the method can be called with no arguments.
        /// </summary>
        bool CheckStockPermissions(string userLogin = null, int? stockId = null);

        Dictionary<int, string> GetStocksAvailable(string userLogin = null);

        Dictionary<int, string> GetStocks();

        Dictionary<string, string> GetUsers();

        /// <summary>
        /// Keyed by PrinterType, so each document kind maps to at most one printer entry.
        /// </summary>
        Dictionary<PrinterType, GetPanelPrintersDocumentPrinters> GetUserPrinters();

        GetPanelPrintersInstancePrinter GetPrinterInstance(GetPanelPrintersDocumentPrinters printer);

        List<GetPanelPrintersInstancePrinter> GetPrinterInstancesByDefaultUserPrinters();

        string MapStatusName(SetOrderStatuses orderStatus);

        string MapLocationSetOptionName(LocationSetOption locationSetOption);
    }
}
