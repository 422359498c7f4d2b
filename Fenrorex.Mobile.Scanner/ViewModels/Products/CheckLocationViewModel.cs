/*
 * Looks up a typed or scanned product code in the local product store and shows its main and
 * additional locations for the current warehouse. CheckLocationProc starts CheckProductProc(true).
 * On a miss, the user is asked whether to fetch the code from the panel, and CheckProductCallBack
 * either downloads it and retries once with isFirst set to false, or clears the entry. IsBusy is
 * set when a check starts and cleared on a hit or when the callback gets a non-Ok result. The
 * shown code is kept in ProductIdSend after the entry is cleared. ChangeLocationProc passes
 * RefreshLocationProc to the assignment page so the location can be re-read.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views;
using Fenrorex.Mobile.Scanner.Views.Products;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Products
{
    /// <summary>
    /// Shows the main and additional locations of a scanned product in the current warehouse,
    /// from the local product catalogue, and leads on to assigning a new location.
    /// </summary>
    public class CheckLocationViewModel : BaseScannerViewModel
    {
        readonly IEventLogSqlHelper eventHelper;
        readonly IProductsSqlHelper productsHelper;

        /// <summary>
        /// productId is the entry field; productIdSend is the last code that was found and shown,
        /// and it outlives the entry being cleared.
        /// </summary>
        string productId = string.Empty;
        string productIdSend = string.Empty;
        string locationIdSend;
        string additionalLocationsNames;
        bool isAssignLocationInfoVisible;
        bool isAdditionalLocationsVisible;

        #region Labels

        public string LabelTitle => Loc.ByKeyDefault("SprawdzLokalizacjeTowaru", "Sprawdź lokalizację towaru");
        public string LabelProductId => Loc.ByKeyDefault("KodTowaru", "Kod towaru");
        public string LabelStock => Loc.ByKeyDefault("Magazyn", "Magazyn");
        public string LabelLocation => Loc.ByKeyDefault("LokalizacjaWMagazynie", "Lokalizacja w magazynie");
        public string LabelAdditionalLocations => Loc.ByKeyDefault("LokalizacjeDodatkowe", "Lokalizacje dodatkowe");
        public string LabelAssignLocation => Loc.ByKeyDefault("PrzypiszLokalizacje", "Przypisz lokalizację");
        /// <summary>
        /// Hides the base class's LabelEmpty with its own text.
        /// </summary>
        public new string LabelEmpty => Loc.ByKeyDefault("Brak", "Brak");
        public string LabelNoData => Loc.ByKeyDefault("BrakDanych", "Brak danych");
        public string LabelProductNotFoundTitle => Loc.ByKeyDefault("NieOdnalezionoProduktuOTakimKodzie", "Nie odnaleziono towaru o takim kodzie");
        public string LabelLastProductSynchronization(string czas) => Loc.ByKeyDefault("DataOstatniejSynchronizacjiKodowTowarowToX", "Data ostatniej synchronizacji kodów towarów to: {0}", czas);
        public string LabelWantSynchronization(string produckId) => $"{Loc.ByKeyDefault("CzyChceszTerazSprawdzicOnLineCzyTowarOKodzieXIstniejeWPaneluGarveRelShop", "Czy chcesz teraz sprawdzić on-line czy towar o kodzie {0} istnieje w panelu GarveRel Shop", produckId)}?";
        public string LabelProductNotFoundInShop(string produckId) => $"{Loc.ByKeyDefault("ZeskanowanyKodXNieZostalOdnalezionyWBaziePaneluGarveRelShop", "Zeskanowany kod {0} nie został odnaleziony w bazie panelu GarveRel Shop", produckId)}.";

        #endregion

        #region Properties

        public string ProductId
        {
            get => productId;
            set => SetProperty(ref productId, value);
        }

        public string ProductIdSend
        {
            get => productIdSend;
            set => SetProperty(ref productIdSend, value);
        }

        /// <summary>
        /// Main location with its code; null when the product has none in this warehouse.
        /// </summary>
        public string LocationIdSend
        {
            get => locationIdSend;
            set => SetProperty(ref locationIdSend, value);
        }

        public string AdditionalLocationsNames
        {
            get => additionalLocationsNames;
            set => SetProperty(ref additionalLocationsNames, value);
        }

        public bool IsAssignLocationInfoVisible
        {
            get => isAssignLocationInfoVisible;
            set => SetProperty(ref isAssignLocationInfoVisible, value);
        }

        public bool IsAdditionalLocationsVisible
        {
            get => isAdditionalLocationsVisible;
            set => SetProperty(ref isAdditionalLocationsVisible, value);
        }

        #endregion

        #region Commands

        CommandAsync<ContentPage> appearingCommand;
        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync<ContentPage>(AppearingProc, CanExecute));

        CommandAsync checkLocationCommand;
        public ICommand CheckLocationCommand => checkLocationCommand ?? (checkLocationCommand = new CommandAsync(CheckLocationProc, CanExecute));

        CommandAsync changeLocationCommand;
        /// <summary>
        /// Enabled only once a product has been shown, through ChangeLocationCanExecute.
        /// </summary>
        public ICommand ChangeLocationCommand => changeLocationCommand ?? (changeLocationCommand = new CommandAsync(ChangeLocationProc, ChangeLocationCanExecute));

        CommandAsync scanningProductCommand;
        public ICommand ScanningProductCommand => scanningProductCommand ?? (scanningProductCommand = new CommandAsync(ScanningProductProc, ScanningCanExecute));

        #endregion

        public CheckLocationViewModel()
            : this(DependencyService.Get<IConfig>(), DependencyService.Get<IProductsSqlHelper>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        public CheckLocationViewModel(IConfig config, IProductsSqlHelper productsSqlHelper, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            productsHelper = productsSqlHelper;
            eventHelper = eventLogSqlHelper;
        }

        public async Task CheckLocationProc()
        {
            // A blank entry is ignored; the busy check also stops a new check while a previous one
            // is still waiting on a dialog.
            if (!CanExecute() || string.IsNullOrWhiteSpace(ProductId))
                return;

            try
            {
                // true marks the first attempt, which allows exactly one download from the panel.
                await CheckProductProc(true);
            }
            catch (Exception ex)
            {
                // Errors from the lookup leave IsBusy set; the dialog below hands its result to
                // CheckProductCallBack, so an Ok there starts a panel download for the same code.
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error, CheckProductCallBack);
            }
        }

        /// <summary>
        /// A product missing from the local catalogue can be fetched from the panel once; a second
        /// miss is reported as unknown to the shop.
        /// </summary>
        async Task CheckProductProc(bool isFirst)
        {
            IsBusy = true;

            // This is a local lookup; the panel is only contacted later, from
            // CheckProductCallBack.
            var product = await productsHelper.GetProductFirst(ProductId, false);
            if (product == null && isFirst)
            {
                var dt = Config.LastProductSynchronization;
                // A default DateTime has 0 ticks and shows "Brak danych"; any other value shows
                // the short date and long time, for example "05.03.2024 14:20:11".
                var lastSynchronization = dt.Ticks > 0 ? dt.ToShortDateString() + " " + dt.ToLongTimeString() : LabelNoData;
                // The answer arrives in CheckProductCallBack, and IsBusy stays true until then.
                await MessageBox.Show(LabelProductNotFoundTitle, LabelLastProductSynchronization(lastSynchronization) + Environment.NewLine + Environment.NewLine + LabelWantSynchronization(ProductId), MessageBoxTypes.Question, CheckProductCallBack);
            }
            else if (product == null)
            {
                // A second miss happens after the panel download, so the code is logged as a
                // warning and reported as unknown to the shop.
                await eventHelper.AddEvent(EventCode.scanner_app_warning, LabelProductNotFoundInShop(ProductId), true);
                await MessageBox.Show(LabelError, LabelProductNotFoundInShop(ProductId), MessageBoxTypes.Error, CheckProductCallBack);
            }
            else
            {
                ShowLocation(product, ProductId);
                SoundHelper.Play(SoundType.Success);
                // The entry is cleared for the next scan; the shown code stays in ProductIdSend
                // for ChangeLocationProc.
                ProductId = string.Empty;
                IsBusy = false;
                await EntryFocus(nameof(ProductId));
            }
        }

        async Task CheckProductCallBack(CallBackTypes type)
        {
            if (type == CallBackTypes.Ok)
            {
                try
                {
                    // Downloads only this one code, then retries with isFirst set to false, so
                    // another miss is reported instead of asking again.
                    await productsHelper.UpdateProductByCodeFromPanel(new List<string>() { ProductId }, false);
                    await CheckProductProc(false);
                }
                catch (Exception ex)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                    await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error, CheckProductCallBack);
                }
            }
            else
            {
                // Any result other than Ok cancels: the entry is cleared, the view model becomes
                // idle, and focus returns to the entry.
                ProductId = string.Empty;
                IsBusy = false;
                await EntryFocus(nameof(ProductId));
            }
        }

        void ShowLocation(ProductFull product, string code)
        {
            ProductIdSend = code;
            // An empty location string is stored as null, so the view can tell "no main location"
            // apart from a real value.
            LocationIdSend = string.IsNullOrEmpty(product.LocationWithCodeOnStock) ? null : product.LocationWithCodeOnStock;
            // Additional locations come with the warehouse prefix, e.g. "M3\A-02"; it is dropped as
            // for the main location.
            AdditionalLocationsNames = string.Join(", ", product.AdditionalLocationsOnStock.Select(location => location.Replace($"M{Config.StockId}\\", "")));
            // When there are no additional locations, the joined names are an empty string and the
            // row is hidden.
            IsAdditionalLocationsVisible = product.AdditionalLocationsOnStock.Any();
            // Set on the first product shown and never reset in this class.
            IsAssignLocationInfoVisible = true;
        }

        public bool ChangeLocationCanExecute()
        {
            return IsNotBusy && !string.IsNullOrEmpty(ProductIdSend);
        }

        /// <summary>
        /// Opens location assignment for the checked product; after one assignment it returns here
        /// with the location read again.
        /// </summary>
        async Task ChangeLocationProc()
        {
            if (!ChangeLocationCanExecute())
                return;

            IsBusy = true;
            // The assignment page calls BackEndProc, which is RefreshLocationProc, so this page
            // shows the new location when it returns.
            await detailPage.Navigation.PushAsync(new AssignLocationPage()
            {
                BindingContext = new AssignLocationViewModel()
                {
                    HelpId = HelpMessageIdents.ProductAssignLocation,
                    ProductId = ProductIdSend,
                    BackEndProc = RefreshLocationProc,
                    IsLocationOpen = true
                }
            }, Settings.WithAnimatePage);
            // Busy is cleared as soon as the push completes, not when the assignment page is
            // closed.
            IsBusy = false;
        }

        async Task RefreshLocationProc()
        {
            // The location is read again by ProductIdSend because ProductId was already cleared;
            // if the product is gone, the old display stays.
            var product = await productsHelper.GetProductFirst(ProductIdSend, false);
            if (product != null)
                ShowLocation(product, ProductIdSend);
        }

        async Task ScanningProductProc()
        {
            if (!ScanningCanExecute())
                return;

            // The scanner reports its result through ScanningFinish rather than through a return
            // value.
            var page = new ScannerPage
            {
                BindingContext = new ScannerViewModel { ScanningFinish = ScanningProductFinish }
            };

            await detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);
        }

        async Task ScanningProductFinish(string result)
        {
            await RunOnUIThread(() =>
            {
                // The scanner page is closed first, even when the result is empty.
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });

            // An empty result leaves the entry and the display unchanged.
            if (string.IsNullOrEmpty(result))
                return;

            await RunOnUIThread(async () =>
            {
                // The bound property is set and the check runs on the UI thread, because the
                // scanner's callback may arrive on another thread.
                ProductId = result;
                await CheckLocationProc();
            });
        }

        async Task AppearingProc(ContentPage page)
        {
            // The page is stored before the null check, so a null argument also clears the stored
            // page.
            Page = page;
            if (Page == null)
                return;

            await EntryFocus(nameof(ProductId));
        }
    }
}
