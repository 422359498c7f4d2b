/*
 * Edits the settings of a stock document through a view model bound to a settings page. Selection
 * properties map label/value pairs onto fields of the DocumentModel passed to the constructor.
 * Visibility flags depend only on the document type fixed at construction. When the page appears,
 * currencies and then suppliers are loaded from the API, with suppliers fetched page by page.
 * These lists feed two autocomplete popups whose OK callbacks write the chosen id, and for
 * suppliers the name, back into the document. API failures log an event and show a message box
 * whose callback clears the busy state and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models.Currencies;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Common.Services.Models.Suppliers;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Sql;
using Xamarin.Forms;
using Fenrorex.Mobile.Common.Services.Models;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public class StockDocumentSettingsViewModel : BaseScannerViewModel
    {
        #region Texts

        /// <summary>
        /// Every label is expression-bodied, so its localized text is looked up again on each read
        /// rather than cached.
        /// </summary>
        public string LabelTitle => Loc.ByKeyDefault("UstawieniaDokumentu", "Ustawienia dokumentu");

        public string LabelLocationTitle => Loc.ByKeyDefault("LokalizacjaTowarowWMagazynie", "Lokalizacja towarów w magazynie");

        public string LabelLocationNotSet => Loc.ByKeyDefault("NieUstawiaj", "Nie ustawiaj");

        public string LabelLocationSetEmpty => Loc.ByKeyDefault("NaPusta", "Na pustą");

        public string LabelLocationSetFromList => Loc.ByKeyDefault("NaWybranaZListy", "Na wybraną z listy");

        public string LabelLocationSet => Loc.ByKeyDefault("NaOkreslona", "Na określoną");

        public string LabelDeliverer => Loc.ByKeyDefault("Dostawca", "Dostawca");

        /// <summary>
        /// Both placeholder texts get the literal "* " prefix in front of the localized text.
        /// </summary>
        public string LabelPlaceholderSupplier => @"* " + Loc.ByKeyDefault("DostawcaNiezdefiniowany", "dostawca niezdefiniowany");

        public string LabelPlaceholderSelect => @"* " + Loc.ByKeyDefault("wybierz", "wybierz");

        public string LabelDocumentNumber => Loc.ByKeyDefault("NumerDokumentuZakupu", "Numer dokumentu zakupu");

        public string LabelDocumentType => Loc.ByKeyDefault("TypDokumentuZakupu", "Typ dokumentu zakupu");

        public string LabelNationalVatInvoice => Loc.ByKeyDefault("KrajowaFakturaVAT", "Krajowa faktura VAT");

        public string LabelOtherPurchaseDocument => Loc.ByKeyDefault("InnyDokumentZakupu", "Inny dokument zakupu");

        public string LabelInvoiceWithoutVat => Loc.ByKeyDefault("WNTFakturaBezVATUE", "WNT (Faktura bez VAT (UE))");

        public string LabelImportsFromOutsideEu => Loc.ByKeyDefault("ImportSpozaUE", "Import spoza UE");

        public string LabelPriceType => Loc.ByKeyDefault("RozliczaniePoCenach", "Rozliczanie po cenach");

        public string LabelBrutto => Loc.ByKeyDefault("Brutto", "Brutto");

        public string LabelNetto => Loc.ByKeyDefault("Netto", "Netto");

        public string LabelSaleDocumentCreationDate => Loc.ByKeyDefault("DataWystawieniaDokumentuZakupu", "Data wystawienia dokumentu zakupu");

        public string LabelPreorder => Loc.ByKeyDefault("ProduktyDostepneWPrzedsprzedazy", "Towary dostępne w przedsprzedaży");

        public string LabelNo => Loc.ByKeyDefault("Nie", "Nie");

        public string LabelYes => Loc.ByKeyDefault("Tak", "Tak");

        public string LabelDeliveryDate => Loc.ByKeyDefault("PlanowanyTerminPrzyjeciaDostawy", "Planowany termin przyjęcia dostawy");

        public string LabelCurrencyForPurchasePrice => Loc.ByKeyDefault("CenyZakupuPodawaneSaW", "Ceny zakupu podawane są w");

        public string LabelCurrency => Loc.ByKeyDefault("Waluta", "Waluta");

        public string LabelQueueType => Loc.ByKeyDefault("MetodyKorygowaniaStanowMagazynowych", "Metody korygowania stanów magazynowych");

        public string LabelQueueFifo => Loc.ByKeyDefault("FIFO", "FIFO");

        public string LabelQueueLifo => Loc.ByKeyDefault("LIFO", "LIFO");

        /// <summary>
        /// The OK caption appends the text FunctionKey builds for F1, matching the F1 handling in
        /// OnKeyPress.
        /// </summary>
        public string LabelOk => Loc.ByKeyDefault("Ok", "OK") + FunctionKey(Keys.F1);

        #endregion

        #region Variables

        /// <summary>
        /// Resolved in the constructor and used only to log warnings and errors from the currency
        /// and supplier loads.
        /// </summary>
        private readonly IEventLogSqlHelper eventHelper;

        /// <summary>
        /// Fixed at construction; every Is…Visible flag and IsLocationAssignEnable is computed from
        /// it.
        /// </summary>
        private readonly StockDocumentTypes documentType;

        /// <summary>
        /// The document being edited. The selection setters and popup callbacks write directly into
        /// this object.
        /// </summary>
        private DocumentModel stockDocument;

        private bool isLocationEntryEnabled;

        private bool isLocationEntryVisible;

        private ObservableCollection<GetCurrencies> currencyList;

        private ObservableCollection<GetSuppliers> delivererList;

        #endregion

        #region KeyValuePairs

        /// <summary>
        /// The getter searches a freshly built option list for the pair whose value equals the
        /// document's price type. If nothing matches, FirstOrDefault yields a default pair with a
        /// null key. The setter stores only the Value and ignores the Key.
        /// </summary>
        public KeyValuePair<string, StockDocumentPriceType> PriceType {
            get => PriceTypeOptions.FirstOrDefault(priceType => priceType.Value == StockDocument.priceType);
            set {
                StockDocument.priceType = value.Value;
                OnPropertyChanged(nameof(PriceType));
            }
        }

        public KeyValuePair<string, StockDocumentPurchaseDocumentTypes> PurchaseDocumentType {
            // When purchaseDocument is null, the lifted comparison is false for every option, so
            // the getter returns the default pair.
            get => DocumentTypeOptions.FirstOrDefault(DocumentType => DocumentType.Value == StockDocument.purchaseDocument?.type);
            set {
                // With no purchaseDocument, the selection is dropped and no change notification is
                // raised.
                if (StockDocument.purchaseDocument == null) return;

                StockDocument.purchaseDocument.type = value.Value;
                OnPropertyChanged(nameof(PurchaseDocumentType));
            }
        }

        /// <summary>
        /// Same mapping as PriceType, but for the document's queue type.
        /// </summary>
        public KeyValuePair<string, StockDocumentQueueType> QueueType {
            get => QueueTypeOptions.FirstOrDefault(queueType => queueType.Value == StockDocument.queueType);
            set {
                StockDocument.queueType = value.Value;
                OnPropertyChanged(nameof(QueueType));
            }
        }

        /// <summary>
        /// Same mapping for the preorder flag. The option list puts Yes first and No second.
        /// </summary>
        public KeyValuePair<string, StockDocumentProductsInPreorder> ProductsInPreorder {
            get => ProductsInPreorderOptions.FirstOrDefault(productInPreorder => productInPreorder.Value == StockDocument.productsInPreorder);
            set {
                StockDocument.productsInPreorder = value.Value;
                OnPropertyChanged(nameof(ProductsInPreorder));
            }
        }

        #endregion

        #region Lists

        /// <summary>
        /// Builds a new list on each read with four labels in a fixed order, so the position of a
        /// label is stable.
        /// </summary>
        public List<string> LocationSetOptions {
            get => new List<string> { LabelLocationNotSet, LabelLocationSetEmpty, LabelLocationSetFromList, LabelLocationSet };
        }

        /// <summary>
        /// Each option getter builds a new list on every read. The selected-pair getters search
        /// these lists, so KeyValuePair value equality, not reference identity, decides which
        /// option is selected.
        /// </summary>
        public List<KeyValuePair<string, StockDocumentPriceType>> PriceTypeOptions {
            get => new List<KeyValuePair<string, StockDocumentPriceType>> {
                new KeyValuePair<string, StockDocumentPriceType>(LabelBrutto, StockDocumentPriceType.brutto),
                new KeyValuePair<string, StockDocumentPriceType>(LabelNetto, StockDocumentPriceType.netto)
            };
        }

        public List<KeyValuePair<string, StockDocumentPurchaseDocumentTypes>> DocumentTypeOptions {
            get => new List<KeyValuePair<string, StockDocumentPurchaseDocumentTypes>> {
                new KeyValuePair<string, StockDocumentPurchaseDocumentTypes>(LabelNationalVatInvoice, StockDocumentPurchaseDocumentTypes.national_VAT_invoice),
                new KeyValuePair<string, StockDocumentPurchaseDocumentTypes>(LabelOtherPurchaseDocument, StockDocumentPurchaseDocumentTypes.other_purchase_document),
                new KeyValuePair<string, StockDocumentPurchaseDocumentTypes>(LabelInvoiceWithoutVat, StockDocumentPurchaseDocumentTypes.invoice_without_VAT),
                new KeyValuePair<string, StockDocumentPurchaseDocumentTypes>(LabelImportsFromOutsideEu, StockDocumentPurchaseDocumentTypes.imports_from_outside_the_EU)
            };
        }

        public List<KeyValuePair<string, StockDocumentQueueType>> QueueTypeOptions {
            get => new List<KeyValuePair<string, StockDocumentQueueType>> {
                new KeyValuePair<string, StockDocumentQueueType>(LabelQueueFifo, StockDocumentQueueType.fifo),
                new KeyValuePair<string, StockDocumentQueueType>(LabelQueueLifo, StockDocumentQueueType.lifo)
            };
        }

        public List<KeyValuePair<string, StockDocumentProductsInPreorder>> ProductsInPreorderOptions {
            get => new List<KeyValuePair<string, StockDocumentProductsInPreorder>> {
                new KeyValuePair<string, StockDocumentProductsInPreorder>(LabelYes, StockDocumentProductsInPreorder.y),
                new KeyValuePair<string, StockDocumentProductsInPreorder>(LabelNo, StockDocumentProductsInPreorder.n)
            };
        }

        #endregion

        #region Properties

        public DocumentModel StockDocument {
            get => stockDocument;
            set => SetProperty(ref stockDocument, value);
        }

        public bool IsLocationEntryEnabled {
            get => isLocationEntryEnabled;
            set => SetProperty(ref isLocationEntryEnabled, value);
        }

        public bool IsLocationEntryVisible {
            get => isLocationEntryVisible;
            set => SetProperty(ref isLocationEntryVisible, value);
        }

        /// <summary>
        /// Price type is shown only for PW and PZ documents, and only when the shop's panel
        /// settings enable it. When the shop data or panel settings are missing, it stays hidden.
        /// </summary>
        public bool IsPriceTypeVisible {
            get {
                if (documentType != StockDocumentTypes.pw && documentType != StockDocumentTypes.pz) return false;

                // Reads the flag only when both result and panelSettings are present.
                if (Config.ShopData.result != null && Config.ShopData.result.panelSettings != null)
                    return Config.ShopData.result.panelSettings.isKWSPEnabled;

                return false;
            }
        }

        /// <summary>
        /// Location can be assigned only on PW, PX, PZ and MM documents.
        /// </summary>
        public bool IsLocationAssignEnable => documentType == StockDocumentTypes.pw || documentType == StockDocumentTypes.px || documentType == StockDocumentTypes.pz || documentType == StockDocumentTypes.mm;

        /// <summary>
        /// This flag, the next four and IsDelivererVisible are true only for pz. For example, an rw
        /// document hides the number, dates, document type, preorder and deliverer, shows only the
        /// queue type and cannot assign a location.
        /// </summary>
        public bool IsNumberVisible => documentType == StockDocumentTypes.pz;

        public bool IsSaleDocumentCreationDateVisible => documentType == StockDocumentTypes.pz;

        public bool IsDocumentTypeVisible => documentType == StockDocumentTypes.pz;

        public bool IsDeliveryDateVisible => documentType == StockDocumentTypes.pz;

        public bool IsPreorderVisible => documentType == StockDocumentTypes.pz;

        /// <summary>
        /// The queue method, FIFO or LIFO, applies only to RW documents.
        /// </summary>
        public bool IsQueueTypeVisible => documentType == StockDocumentTypes.rw;

        public bool IsDelivererVisible => documentType == StockDocumentTypes.pz;

        /// <summary>
        /// Replaced with a new collection on every load, which raises a change notification, and
        /// then filled item by item.
        /// </summary>
        public ObservableCollection<GetCurrencies> CurrencyList {
            get => currencyList;
            set => SetProperty(ref currencyList, value);
        }

        /// <summary>
        /// Rebuilt the same way, accumulating every page of suppliers returned by the API.
        /// </summary>
        public ObservableCollection<GetSuppliers> DelivererList {
            get => delivererList;
            set => SetProperty(ref delivererList, value);
        }

        #endregion

        #region Commands

        private ICommand currencyTapCommand;
        /// <summary>
        /// Each command is created on first read and cached in its backing field. CanExecute comes
        /// from the base view model.
        /// </summary>
        public ICommand CurrencyTapCommand => currencyTapCommand ?? (currencyTapCommand = new CommandAsync(
                    execute: CurrencyAutoCompleteSearchProc,
                    canExecute: CanExecute));

        private ICommand delivererTapCommand;
        public ICommand DelivererTapCommand => delivererTapCommand ?? (delivererTapCommand = new CommandAsync(
                    execute: DelivererAutoCompleteSearchProc,
                    canExecute: CanExecute));

        private ICommand appearingCommand;
        /// <summary>
        /// Bound to the page's appearing event, this command passes the page to AppearingProc,
        /// which triggers the data loads.
        /// </summary>
        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync<ContentPage>(
            execute: AppearingProc,
            canExecute: CanExecute));

        #endregion

        #region KeyFunctions

        /// <summary>
        /// Resolves Config and the event helper from the DependencyService. It loads nothing; data
        /// arrives only when AppearingCommand runs.
        /// </summary>
        public StockDocumentSettingsViewModel(DocumentModel stockDocument, StockDocumentTypes stockDocumentType)
        {
            Config = DependencyService.Get<Common.IConfig>();
            eventHelper = DependencyService.Get<IEventLogSqlHelper>();

            // Assigned through the property, so SetProperty raises a change notification for
            // StockDocument.
            StockDocument = stockDocument;

            documentType = stockDocumentType;
        }

        #endregion

        #region AutoCompleteSearchPopup

        public async Task CurrencyAutoCompleteSearchProc()
        {
            // Opens the popup over the current CurrencyList, passing the property name "id".
            // Before the load finishes, the list may be empty or partial.
            await AutoCompleteSearchPopup.Show(LabelCurrency, CurrencyList, "id", CurrencyAutoCompleteSearchCallBack);
        }

        public async Task CurrencyAutoCompleteSearchCallBack(CallBackTypes type, object item)
        {
            // Only an OK result changes the document. Any other callback type leaves it untouched,
            // and only the currency id is stored.
            if (type == CallBackTypes.Ok)
            {
                GetCurrencies currency = item as GetCurrencies;
                StockDocument.currencyForPurchasePrice = currency.id;
            }
        }

        public async Task DelivererAutoCompleteSearchProc()
        {
            // Uses the supplier list and passes "name" instead of "id".
            await AutoCompleteSearchPopup.Show(LabelDeliverer, DelivererList, "name", DelivererAutoCompleteSearchCallBack);
        }

        public async Task DelivererAutoCompleteSearchCallBack(CallBackTypes type, object item)
        {
            // On OK, both the id and the name are copied, so the document keeps the supplier's
            // name next to its id.
            if (type == CallBackTypes.Ok)
            {
                GetSuppliers selectedDeliverer = item as GetSuppliers;
                StockDocument.delivererId = selectedDeliverer.id;
                StockDocument.delivererName = selectedDeliverer.name;
            }
        }

        #endregion

        #region KeyFunctions

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // F1 navigates back only when function keys are enabled. The base handler still runs
            // for every key afterwards, including F1.
            if (!Config.DisabledFunctionKeys && e.Key == Keys.F1) await BackProc();
            await base.OnKeyPress(e);
        }

        #endregion

        #region AppearingProc

        /// <summary>
        /// Zdarzenie uruchamiane gdy strona zacznie się głownie
        /// </summary>
        private async Task AppearingProc(ContentPage page)
        {
            // The page is stored before the null check, so a null page also clears Page and skips
            // both loads.
            Page = page;

            if (Page == null) return;

            // The loads run one after another. The supplier load starts even if the currency load
            // showed an error, because that method returns normally after its message box.
            await GetCurrencyListProc();
            await GetSupplierListProc();
        }

        #endregion

        #region GetCurrencyListProc

        private async Task GetCurrencyListProc()
        {
            try
            {
                // IsBusy is reset below only on success. On error paths, ApiErrorCallback resets
                // it when the message box completes.
                IsBusy = true;

                // The list is replaced before the request, so entries from an earlier load are
                // dropped even if this request fails.
                CurrencyList = new ObservableCollection<GetCurrencies>();
                // A new session is built from the stored user, password and panel name for each
                // load.
                var api = new CurrenciesApi(new Session(Config.User, Config.Password, Config.PanelName));
                var request = new Fenrorex.Mobile.Common.Services.Models.Currencies.GetRequest()
                {
                    @params = new Fenrorex.Mobile.Common.Services.Models.Currencies.GetParams()
                };
                var response = await api.Get(request);

                // A fault counts only when errors is present and faultCode is positive. A
                // faultCode of 0 is treated as success, and the currencies are added.
                if (response.errors != null && response.errors.faultCode > 0)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString);
                    await MessageBox.Show(LabelError, response.errors.faultString, MessageBoxTypes.Error, ApiErrorCallback);
                    return;
                }

                // A null currency array leaves the list empty without raising an error.
                if (response.currencies != null)
                {
                    foreach (var item in response.currencies)
                        CurrencyList.Add(item);
                }

                IsBusy = false;
            }
            catch (Exception e)
            {
                // Logs and shows the inner exception's message when there is one, otherwise the
                // outer message. The message box callback then ends the busy state and leaves the
                // page.
                await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message);
                await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error, ApiErrorCallback);
            }
        }

        #endregion

        #region GetSupplierListProc

        private async Task GetSupplierListProc()
        {
            try
            {
                IsBusy = true;

                // Pages are zero-based and requested 100 suppliers at a time.
                var PageIndex = 0;
                var PageSize = 100;
                DelivererList = new ObservableCollection<GetSuppliers>();
                // One session and API instance are reused for every page request.
                var session = new Session(Config.User, Config.Password, Config.PanelName);
                var api = new SuppliersApi(session);
                while (true)
                {
                    var request = new Fenrorex.Mobile.Common.Services.Models.Suppliers.GetRequest()
                    {
                        @params = new Fenrorex.Mobile.Common.Services.Models.Suppliers.GetParams()
                        {
                            resultsLimit = PageSize,
                            resultsPage = PageIndex
                        }
                    };
                    // Each response reports its own page index and the total page count, which
                    // drive the loop exit.
                    var response = await api.Get(request);

                    // A fault on any page stops paging. Suppliers already added from earlier pages
                    // stay in the list.
                    if (response.errors != null && response.errors.faultCode > 0)
                    {
                        await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString);
                        await MessageBox.Show(LabelError, response.errors.faultString, MessageBoxTypes.Error, ApiErrorCallback);
                        return;
                    }

                    // A page with a null supplier array adds nothing, but paging still continues
                    // based on the page counters.
                    if (response.suppliers != null)
                        foreach (var item in response.suppliers)
                            DelivererList.Add(item);

                    // Requests continue while the returned page is not the last. With
                    // resultsNumberPage = 3, pages 0, 1 and 2 are fetched, and after page 2 the
                    // check 3 < 3 fails. A total of 0 or 1 stops after the first request.
                    if (!(response.resultsPage + 1 < response.resultsNumberPage)) break;
                    // The next request uses this local counter, not the page number the server
                    // returned.
                    PageIndex++;
                }

                IsBusy = false;
            }
            catch (Exception e)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message);
                await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error, ApiErrorCallback);
            }
        }

        #endregion

        #region ApiErrorCallback

        /// <summary>
        /// The callback ignores which button closed the message box. Any result clears the busy
        /// state and navigates back.
        /// </summary>
        private async Task ApiErrorCallback(CallBackTypes type)
        {
            IsBusy = false;
            await BackProc();
        }

        #endregion
    }
}
