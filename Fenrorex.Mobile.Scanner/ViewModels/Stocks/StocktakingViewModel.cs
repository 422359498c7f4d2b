using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Extensions;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Controls;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views;
using Fenrorex.Mobile.Scanner.Views.Stocks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Settings = Fenrorex.Mobile.Common.Settings;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    /// <summary>
    /// Stocktake of the user's stock: products are scanned with their counts into the local save
    /// state and sent to the buffer of the stocktake open in the panel.
    /// </summary>
    public class StocktakingViewModel : BaseScannerViewModel
    {
        /// <summary>
        /// Largest number of product lines sent or read in one request.
        /// </summary>
        const int pageSize = 100;

        private readonly IEventLogSqlHelper eventHelper;
        private readonly IProductsSqlHelper productsHelper;
        private StockHelper helper;
        private string productCount = "1";
        private string productId = string.Empty;
        private CommandAsync<ContentPage> appearingCommand;
        private CommandAsync changeProductCommand;
        private CommandAsync changeProductQuantityCommand;
        private CommandAsync productListCommand;
        private CommandAsync scanningProductCommand;
        private CommandAsync sendResultsCommand;

        #region Labels

        public string LabelProductCount => Loc.ByKeyDefault("Liczba", "Liczba");
        public string LabelProductsLastScanned => Loc.ByKeyDefault("OstatnioZeskanowanyTowar", "Ostatnio zeskanowany towar");
        public string LabelStatsTitle => $"{Loc.ByKeyDefault("Statystyki", "Statystyki")} ({Loc.ByKeyDefault("doSynchronizacji", "do synchronizacji")} / {Loc.ByKeyDefault("wszystkich", "wszystkich")}):";
        public string LabelAllProductQuantity => Loc.ByKeyDefault("SumaSKU", "Suma SKU");
        public string LabelAllProductCount => Loc.ByKeyDefault("WTymUnikalnychSKU", "W tym unikalnych SKU");
        public string LabelSendResults => Loc.ByKeyDefault("PrzeslijWynikiIZakoncz", "Prześlij wyniki i zakończ") + FunctionKey(Keys.F1);
        public string LabelProductList => Loc.ByKeyDefault("ListaTowarow", "Lista towarów") + FunctionKey(Keys.F2);
        public string LabelChangeProductQuantity => Loc.ByKeyDefault("KorygujZeskanowanyTowar", "Koryguj zeskanowany towar") + FunctionKey(Keys.F3);
        public string LabelProductNotFoundTitle => Loc.ByKeyDefault("NieOdnalezionoProduktuOTakimKodzie", "Nie odnaleziono towaru o takim kodzie");
        public string LabelProductNotFound(string code) => Loc.ByKeyDefault("ZeskanowanyKodXNieZostalOdnalezionyWBazieTowarow", "Zeskanowany kod {0} nie został odnaleziony w bazie towarów", code) + ".";
        public string LabelResultsSent => Loc.ByKeyDefault("WynikiInwentaryzacjiZostalyPrzeslaneDoPanelu", "Wyniki inwentaryzacji zostały przesłane do panelu") + ".";

        #endregion

        #region Properties

        /// <summary>
        /// The stock's open stocktake as found in the panel; a null id means it is opened here.
        /// </summary>
        public GetStocktakingResult StocktakingResult { get; set; }

        public StockHelper Helper
        {
            get => helper;
            set => SetProperty(ref helper, value);
        }

        public string ProductCount
        {
            get => productCount;
            set => SetProperty(ref productCount, value);
        }

        public string ProductId
        {
            get => productId;
            set => SetProperty(ref productId, value);
        }

        #endregion

        #region Commands

        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync<ContentPage>(AppearingProc));

        public ICommand ChangeProductCommand => changeProductCommand ?? (changeProductCommand = new CommandAsync(ChangeProductProc, CanExecute));

        public ICommand ChangeProductQuantityCommand => changeProductQuantityCommand ?? (changeProductQuantityCommand = new CommandAsync(ChangeProductQuantityProc, HelperCanExecute));

        public ICommand ProductListCommand => productListCommand ?? (productListCommand = new CommandAsync(ProductListProc, HelperCanExecute));

        public ICommand ScanningProductCommand => scanningProductCommand ?? (scanningProductCommand = new CommandAsync(ScanningProductProc, ScanningCanExecute));

        public ICommand SendResultsCommand => sendResultsCommand ?? (sendResultsCommand = new CommandAsync(SendResultsProc, HelperCanExecute));

        #endregion

        #region Constructor

        public StocktakingViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IProductsSqlHelper>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        public StocktakingViewModel(IConfig config, IProductsSqlHelper productsSqlHelper, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            productsHelper = productsSqlHelper;
            eventHelper = eventLogSqlHelper;
        }

        #endregion

        #region Methods

        public bool HelperCanExecute() => !IsBusy && Helper != null;

        /// <summary>
        /// The stocktake is loaded on the first appearance only; returning from the correction or
        /// list page keeps the helper and its counts.
        /// </summary>
        private async Task AppearingProc(ContentPage page)
        {
            Page = page;
            if (Page == null)
                return;

            if (Helper == null)
                await LoadProc();
            else
                await EntryFocus(nameof(ProductId));
        }

        /// <summary>
        /// Opens the stocktake in the panel when the stock has none, then reads the counts this
        /// user has already sent to it and the counts saved on the device and not sent yet.
        /// </summary>
        private async Task LoadProc()
        {
            try
            {
                IsBusy = true;
                var api = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName));

                if (StocktakingResult?.id == null)
                {
                    var created = await api.CreateStocktaking(new CreateStocktakingRequest
                    {
                        @params = new CreateStocktakingParams { stock_id = Config.StockId.ToString(), creation_date = DateTime.Now }
                    });
                    if (await IsError(created.errors))
                        return;

                    StocktakingResult = StocktakingResult ?? new GetStocktakingResult();
                    StocktakingResult.id = created.result.id;
                }

                // Pages are numbered from 1; reading goes on while page is less than page_all.
                var products = new List<GetStocktakingProduct>();
                for (var page = 1; ; page++)
                {
                    var response = await api.GetStocktakingProducts(new GetStocktakingProductsRequest
                    {
                        @params = new GetStocktakingProductsParams { stocktaking_id = StocktakingResult.id.Value, user_login = Config.User, results_limit = pageSize, results_page = page }
                    });
                    if (await IsError(response.errors))
                        return;

                    if (response.result?.products != null)
                        products.AddRange(response.result.products);
                    if (!(response.result?.page < response.result?.page_all))
                        break;
                }

                Helper = new StockHelper(StocktakingResult.id.ToString(), SaveStateExtend.Convert(products), HelpId, SaveStateTypes.Stocktaking) { Type = DocumentProductOperationTypes.Stocktaking };
                Helper.StockHelperChanged += Helper_StockHelperChanged;
                await Helper.Init(true);
                await Helper.CheckStockSave();
            }
            catch (Exception e)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error, LeaveCallBack);
                return;
            }
            finally
            {
                IsBusy = false;
            }

            // Focused after the busy state ends for good: a scan begun once the page is enabled
            // must not have its busy state cleared by the end of the load.
            await EntryFocus(nameof(ProductId));
        }

        /// <summary>
        /// Adds the scanned product with the given count to the saved counts. A count that is not a
        /// number or is zero adds nothing.
        /// </summary>
        private async Task ChangeProductProc()
        {
            if (!HelperCanExecute() || string.IsNullOrWhiteSpace(ProductId))
                return;

            if (!decimal.TryParse(ProductCount, out var count) || count == 0)
                return;

            IsBusy = true;

            var product = await productsHelper.GetProductFirst(ProductId);
            if (product == null)
            {
                await MessageBox.Show(LabelProductNotFoundTitle, LabelProductNotFound(ProductId), MessageBoxTypes.ErrorProductNotFound, ChangeProductCallBack);
                return;
            }

            await Helper.StockProductAdd(ProductId, product, count);
            SoundHelper.Play(SoundType.SuccessIdentifyScannedProd);
            await ChangeProductCallBack(CallBackTypes.Ok);
        }

        private async Task ChangeProductCallBack(CallBackTypes type)
        {
            ProductId = string.Empty;
            ProductCount = "1";
            IsBusy = false;
            await EntryFocus(nameof(ProductId));
        }

        private async Task ChangeProductQuantityProc()
        {
            if (!HelperCanExecute())
                return;

            IsBusy = true;
            await detailPage.Navigation.PushAsync(new ChangeQuantityPage() { BindingContext = Helper }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        private async Task ProductListProc()
        {
            if (!HelperCanExecute())
                return;

            IsBusy = true;
            await detailPage.Navigation.PushAsync(new StockProductsPage() { BindingContext = Helper }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        private async Task ScanningProductProc()
        {
            if (!ScanningCanExecute())
                return;

            var page = new ScannerPage() { BindingContext = new ScannerViewModel() { ScanningFinish = ScanningProductFinish } };
            await detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);
        }

        /// <summary>
        /// The scanner page is closed first; an empty result means the scan was cancelled.
        /// </summary>
        private async Task ScanningProductFinish(string result)
        {
            await RunOnUIThread(() =>
            {
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });
            if (string.IsNullOrEmpty(result))
                return;

            await RunOnUIThread(async () =>
            {
                ProductId = result;
                await ChangeProductProc();
            });
        }

        /// <summary>
        /// Sends the unsent counts into the stocktake's buffer in the panel, in pages of pageSize
        /// lines, each page a package of its own (a page sent again replaces its package), and
        /// confirms the packages. A failed page clears the packages from the buffer again. Once
        /// confirmed, the counted rows are deleted from the device and the screen is left; coming
        /// back reads them from the panel.
        /// </summary>
        private async Task SendResultsProc()
        {
            if (!HelperCanExecute())
                return;

            try
            {
                IsBusy = true;
                var api = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName));
                var saved = await Helper.GetSave();

                // Scans and corrections of one product and size become one line with their sum;
                // a line that sums to zero has nothing to send.
                var products = saved.GroupBy(x => new { x.ProductExtensions.ProductId, x.ProductExtensions.SizeId })
                    .Select(g => new StocktakingProduct
                    {
                        id = g.Key.ProductId,
                        size_id = g.Key.SizeId,
                        quantity = g.Sum(x => x.Quantity),
                        code = g.First().Code,
                        creation_date = g.Max(x => x.CreationDate),
                    })
                    .Where(x => x.quantity != 0)
                    .ToList();

                var packageId = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                var packagesIds = new List<int>();
                foreach (var page in products.MakePage(pageSize))
                {
                    packagesIds.Add(packageId + packagesIds.Count);
                    var response = await api.SetStocktakingProducts(new SetStocktakingProductsRequest
                    {
                        @params = new SetStocktakingProductsParams
                        {
                            stocktaking_id = StocktakingResult.id.Value,
                            user_login = Config.User,
                            device_id = Fenrorex.Mobile.Common.Device.Id,
                            package_id = packagesIds.Last(),
                            products = page.ToList()
                        }
                    });
                    if (await IsError(response.errors))
                    {
                        await SetStocktakingBuffer(api, packagesIds, SetStocktakingBufferOperationType.clear);
                        IsBusy = false;
                        return;
                    }
                }

                if (products.Count > 0 && await IsError((await SetStocktakingBuffer(api, packagesIds, SetStocktakingBufferOperationType.confirm)).errors))
                {
                    IsBusy = false;
                    return;
                }

                await Helper.DeleteStocktakingSave();

                SoundHelper.Play(SoundType.Success);
                await MessageBox.Show(LabelInformation, LabelResultsSent, LeaveCallBack);
            }
            catch (Exception e)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error);
                IsBusy = false;
            }
        }

        private async Task<SetStocktakingBufferResponse> SetStocktakingBuffer(ScannerApi api, List<int> packagesIds, SetStocktakingBufferOperationType operation)
        {
            return await api.SetStocktakingBuffer(new SetStocktakingBufferRequest
            {
                @params = new SetStocktakingBufferParams
                {
                    stocktaking_id = StocktakingResult.id.Value,
                    user_login = Config.User,
                    device_id = Fenrorex.Mobile.Common.Device.Id,
                    operation = operation,
                    packages_ids = packagesIds
                }
            });
        }

        /// <summary>
        /// A nonzero faultCode is logged and shown, and true is returned.
        /// </summary>
        private async Task<bool> IsError(Error errors)
        {
            if (errors != null && errors.faultCode != 0)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_warning, errors.faultString ?? "", true);
                await MessageBox.Show(LabelError, errors.faultString ?? "", MessageBoxTypes.Error, Helper == null ? LeaveCallBack : (Func<CallBackTypes, Task>)null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Leaves the screen: after an error while loading, without which it cannot work, and after
        /// the results have been sent.
        /// </summary>
        private async Task LeaveCallBack(CallBackTypes type)
        {
            IsBusy = false;
            await BackProc();
        }

        private void Helper_StockHelperChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Helper));
        }

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                    await SendResultsProc();
                else if (e.Key == Keys.F2)
                    await ProductListProc();
                else if (e.Key == Keys.F3)
                    await ChangeProductQuantityProc();
            }
            await base.OnKeyPress(e);
        }

        #endregion
    }
}
