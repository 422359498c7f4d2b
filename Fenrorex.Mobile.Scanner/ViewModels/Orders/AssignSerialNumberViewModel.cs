/*
 * Drives the scanner screen that attaches serial numbers to the products of an order. The user
 * enters or scans an order code, then a product code, then a serial number, and each serial number
 * goes to the backend as soon as the local check accepts it. OpenOrderProc loads the order's
 * products through ScannerApi, rejects orders that fail the stock and serial-number checks, and
 * builds an OrdersHelper that tracks progress on the device. ChangeProductProc and
 * ChangeSerialNumberProc pass input to that helper, and Verify turns its OrderOperations result
 * into the next entry step or an error dialog. IsAssignSerialNumberOpen and IsSerialNumberOpen
 * mark the active step and gate the commands, while message-box callbacks move the flow on after
 * each dialog.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views;
using Fenrorex.Mobile.Scanner.Views.Orders;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    public class AssignSerialNumberViewModel : BaseScannerViewModel
    {
        #region Private fields

        /// <summary>
        /// Writes warning and error events, with the order, product and serial number involved,
        /// whenever a backend call fails or throws.
        /// </summary>
        private readonly IEventLogSqlHelper eventHelper;

        /// <summary>
        /// Created once per view model and used only after a whole order's serial numbers are
        /// saved, to print the order's documents.
        /// </summary>
        private readonly PrinterManager printerManager;

        private Services.Models.Scanner.SetOrderStatuses orderStatus;

        /// <summary>
        /// Shown after an order has been fully saved; typing a new non-empty order code hides it
        /// again through the OrderId setter.
        /// </summary>
        private bool isIsAssignSerialNumberInfoVisible;

        /// <summary>
        /// True while an order is open and the product or serial steps are active; false means the
        /// screen is back at the order-code step. SendAssignSerialNumberProc reads it to tell
        /// whether the serial just sent finished the order.
        /// </summary>
        private bool isAssignSerialNumberOpen;
        
        /// <summary>
        /// True only during the serial-number step; NextProductCanExecute requires it, so skipping
        /// a product is possible only after a product code has been accepted.
        /// </summary>
        private bool isSerialNumberOpen;

        /// <summary>
        /// Holds the loaded order's products and the progress saved on the device; it stays null
        /// until an order passes every check in OpenOrderProc.
        /// </summary>
        private OrdersHelper helper;
        
        /// <summary>
        /// Each command field is filled on first access by its property getter and reused
        /// afterwards.
        /// </summary>
        private CommandAsync<ContentPage> appearingCommand;

        private CommandAsync openOrderCommand;

        private CommandAsync stopOrderCommand;

        private CommandAsync productListCommand;

        private CommandAsync nextProductCommand;

        private CommandAsync changeProductCommand;

        private CommandAsync changeSerialNumberCommand;

        private CommandAsync scanningOrderCommand;

        private CommandAsync scanningProductCommand;

        private CommandAsync scanningSerialNumberCommand;

        private string orderId = string.Empty;

        /// <summary>
        /// Snapshot of the order code taken when OpenOrderProc starts, used in messages and event
        /// logs even after OrderId is edited or cleared.
        /// </summary>
        private string orderIdSend = string.Empty;

        private string productId = string.Empty;

        /// <summary>
        /// productIdSend and serialNumberSend hold the pair that SendAssignSerialNumberProc sends;
        /// ChangeSerialNumberProc fills them.
        /// </summary>
        private string productIdSend = string.Empty;

        private string serialNumberSend = string.Empty;

        private string serialNumber = string.Empty;

        #endregion

        #region Public properties Labels

        /// <summary>
        /// Every label reads a localization key through ByKeyDefault, with fallback text when the
        /// key is missing; this one joins two such phrases with a space.
        /// </summary>
        public string LabelOrderId =>
            $"{ @"KodZamowienia".ByKeyDefault(@"Kod zamówienia") } { @"lubNrNadaniaPaczki".ByKeyDefault(@"lub nr nadania paczki") }";

        public string LabelProductId => @"KodTowaru".ByKeyDefault(@"Kod towaru");

        public string LabelSerialNumber => @"NumerSeryjny".ByKeyDefault(@"Numer seryjny");

        public string LabelAllProductCount => @"LacznaLiczbaTowarow".ByKeyDefault(@"Łączna liczba towarów");

        public string LabelAllProductQuantity => @"LacznaLiczbaSztuk".ByKeyDefault(@"Łączna liczba sztuk");

        public string LabelProductSerialNumberCount => @"LacznaLiczbaNumerowSeryjnych".ByKeyDefault(@"Łączna liczba numerów seryjnych");

        /// <summary>
        /// Button captions append the text from FunctionKey for the same Keys value that OnKeyPress
        /// maps to that action.
        /// </summary>
        public string LabelNextProduct => $"{@"PominKodTowaru".ByKeyDefault(@"Pomiń kod towaru")}{this.FunctionKey(Keys.NextProduct)}";

        public string LabelProductList => $"{@"ListaTowarow".ByKeyDefault(@"Lista towarów")}{this.FunctionKey(Keys.ProductList)}";

        public string LabelStopOrder => $"{@"PrzerwijPrzypisywanie".ByKeyDefault(@"Przerwij przypisywanie")}{this.FunctionKey(Keys.StopOrder)}";

        public string LabelEmptySerialNumber =>  $"{@"WszystkieTowaryWZamowieniuMajaJuzPrzypisaneNumerySeryjne".ByKeyDefault(@"Wszystkie towary w zamówieniu mają już przypisane numery seryjne")}.";

        /// <summary>
        /// Parameterized labels pass the order or product code to ByKey, which formats it into the
        /// localized text.
        /// </summary>
        public string LabelOtherStock(string orderId) => $"{@"NieMozeszWykonacTejOperacji2".ByKeyDefault(@"Nie możesz wykonać tej operacji")}. {@"ZamowieniaNrXPochodziZInnegoMagazynuNizTenNaKtorymPracujesz".ByKey(orderId)}.";

        public string LabelOtherStockProducts(string orderId) => $"{@"NieMozeszWykonacTejOperacji2".ByKeyDefault(@"Nie możesz wykonać tej operacji")}. {@"NiektoreTowaryWZamowieniuNrXNieZostalyPrzesunieteNaMagazynZKtoregoJestOnoRealizowane".ByKey(orderId)}.";

        public string LabelProductsError => $"{@"NastepujacePozycjeZZamowieniaPowodujaBledy".ByKeyDefault(@"Następujące pozycje z zamówienia powodują błędy")}: ";

        public string LabelProductsEmpty(string orderId) => $"{@"NieMozeszWykonacTejOperacji2".ByKeyDefault(@"Nie możesz wykonać tej operacji")}. {@"ZamowienieNrXNieZawieraZadnychTowarow".ByKey(orderId)}.";

        public string LabelVerifyOrderIsSave => $@"{@"ZwrocUwageZePoprzedniePrzypisywanieNumerowSeryjnychNieZostaloJeszczeUkonczone".ByKeyDefault(@"Zwróć uwagę, że poprzednie przypisywanie numerów seryjnych nie zostało jeszcze ukończone")}.";

        /// <summary>
        /// Starts with two line breaks so it can be appended straight after another message, as
        /// AssignSerialNumberCallBack does with LabelVerifyOrderIsSave.
        /// </summary>
        public string LabelAskContinue => $@"{Environment.NewLine}{Environment.NewLine}{@"Kontynuowac".ByKeyDefault(@"Kontynuować")}?";

        public string LabelProductNotFound(string productId, string orderId) => $"{@"TowarOKodzieXNieZostalOdnalezionyWZamowieniuNrX".ByKey(productId, orderId)}.";

        public string LabelQuantityToLess(string productId) => $"{@"ZostalaZwroconaZbytMalaLiczbaSztukDlaTowaruOKodzieX".ByKey(productId)}.";

        public string LabelQuantityUnitFraction(string productId) => $"{@"TowarOKodzieXMaPrzypisanaNiepodzielnaJednostkeMiaryKtoraNieDopuszczaLiczbDziesietnychWPoluLiczba".ByKey(productId)}.";

        /// <summary>
        /// The A, B and C parts are joined into one dialog text in SerialNumberTooMuch.
        /// </summary>
        public string LabelSerialNumberTooLargeA => $"{ @"WystapilBladPrzypisaniaNumeruSeryjnego".ByKeyDefault(@"Wystąpił błąd przypisania numeru seryjnego") }.";

        public string LabelSerialNumberTooLargeB(string productId) => $"{ @"TowarXNiePozwalaNaPrzypisywanieNumerowSeryjnych".ByKey(productId) }.";

        public string LabelSerialNumberTooLargeC => $"{ @"KonfiguracjeTegoUstawieniaMozeszZmienicNaKarcieTowaruWPaneluGarveRelShop".ByKeyDefault(@"Konfigurację tego ustawienia możesz zmienić na karcie towaru w panelu GarveRel Shop") }.";

        public string LabelSerialNumberDifference(string serialNumber, string orderId) => $@"{@"PodanyNumerSeryjnyXNieMozeBycZapisanyGdyzJestJuzPrzypisanyDoInnegoTowaruWZamowieniuNrX".ByKey(serialNumber, orderId)}.";

        public string LabelChanged => $@"{@"WprowadzoneNumerySeryjneTowarowZostalyPoprawnieZapisaneWZamowieniuNr".ByKeyDefault(@"Wprowadzone numery seryjne towarów zostały poprawnie zapisane w zamówieniu nr")} ";

        public string LabelStopQuestion => $"{@"Przerwac".ByKeyDefault(@"Przerwać")}?";

        #endregion

        #region Public properties

        public Services.Models.Scanner.SetOrderStatuses OrderStatus
        {
            get => this.orderStatus;
            set => SetProperty(ref this.orderStatus, value);
        }

        public string OrderId
        {
            get => this.orderId;
            // A non-empty code hides the completed-order info; clearing the code does not show it
            // again, which only happens after a successful final send.
            set
            {
                SetProperty(ref this.orderId, value);
                if (!string.IsNullOrEmpty(value))
                {
                    this.IsIsAssignSerialNumberInfoVisible = false;
                }
            }
        }

        public string OrderIdSend
        {
            get => this.orderIdSend;
            set => SetProperty(ref this.orderIdSend, value);
        }

        public string ProductId
        {
            get => this.productId;
            set => SetProperty(ref this.productId, value);
        }

        public string SerialNumber
        {
            get => this.serialNumber;
            set => SetProperty(ref this.serialNumber, value);
        }

        public bool IsIsAssignSerialNumberInfoVisible
        {
            get => this.isIsAssignSerialNumberInfoVisible;
            set => SetProperty(ref this.isIsAssignSerialNumberInfoVisible, value);
        }

        public bool IsAssignSerialNumberOpen
        {
            get => this.isAssignSerialNumberOpen;
            set => SetProperty(ref this.isAssignSerialNumberOpen, value);
        }

        public bool IsSerialNumberOpen
        {
            get => this.isSerialNumberOpen;
            set => SetProperty(ref this.isSerialNumberOpen, value);
        }

        public OrdersHelper Helper
        {
            get => this.helper;
            set => SetProperty(ref this.helper, value);
        }
        #endregion

        /// <summary>
        /// Parameterless constructor for use without injection; it resolves both dependencies
        /// through DependencyService and hands them to the other constructor.
        /// </summary>
        public AssignSerialNumberViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {            
        }

        public AssignSerialNumberViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper) : base()
        {
            // Config is stored on the base class because the API sessions, the stock check and the
            // function-key switch all read it.
            this.Config = config;
            this.eventHelper = eventLogSqlHelper;
            this.OrderStatus = Services.Models.Scanner.SetOrderStatuses.@new;
            this.printerManager = new PrinterManager();
        }

        #region ICommand properties

        /// <summary>
        /// Each command delegates its enabled state to a CanExecute method, and every Proc checks
        /// that same method again, so key presses and scanner callbacks that call the Proc directly
        /// are filtered too.
        /// </summary>
        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand =
                                                new CommandAsync<ContentPage>(AppearingProc, base.CanExecute<ContentPage>));

        public ICommand OpenOrderCommand => openOrderCommand ?? (openOrderCommand =
                                                                     new CommandAsync(OpenOrderProc,
                                                                         OpenOrderCanExecute));

        public ICommand StopOrderCommand => stopOrderCommand ?? (stopOrderCommand =
                                                                     new CommandAsync(StopOrderProc,
                                                                         StopOrderCanExecute));

        public ICommand ProductListCommand => productListCommand ?? (productListCommand =
                                                               new CommandAsync(ProductListProc, this.CanExecute));

        public ICommand NextProductCommand => nextProductCommand ?? (nextProductCommand =
                                                                        new CommandAsync(NextProductProc,
                                                                            NextProductCanExecute));

        public ICommand ChangeProductCommand => changeProductCommand ?? (changeProductCommand =
                                                                       new CommandAsync(ChangeProductProc,
                                                                           this.CanExecute));

        public ICommand ChangeSerialNumberCommand => changeSerialNumberCommand ?? (changeSerialNumberCommand =
                                                                         new CommandAsync(ChangeSerialNumberProc,
                                                                             this.CanExecute));

        public ICommand ScanningOrderCommand => scanningOrderCommand ?? (scanningOrderCommand =
                                                                             new CommandAsync(ScanningOrderProc,
                                                                                 ScanningCanExecute));

        public ICommand ScanningProductCommand => scanningProductCommand ?? (scanningProductCommand =
                                                                         new CommandAsync(ScanningProductProc,
                                                                             ScanningCanExecute));

        public ICommand ScanningSerialNumberCommand => scanningSerialNumberCommand ?? (scanningSerialNumberCommand =
                                                                                   new CommandAsync(ScanningSerialNumberProc,
                                                                                       ScanningCanExecute));

        #endregion

        #region Methods

        #region OpenOrder

        /// <summary>
        /// Opening is allowed only with a non-empty code, while not busy, and while no order is
        /// already open.
        /// </summary>
        public bool OpenOrderCanExecute()
        {
            return this.IsNotBusy && !string.IsNullOrEmpty(this.OrderId) && !this.IsAssignSerialNumberOpen;
        }

        /// <summary>
        /// Loads the order and validates it in a fixed order: backend fault, unknown order, wrong
        /// stock, no product requiring serial numbers, products held on other stocks, and nothing
        /// left to assign. The first failed check shows a dialog and stops.
        /// </summary>
        private async Task OpenOrderProc()
        {
            if (!OpenOrderCanExecute())
            {
                return;
            }

            // Taken before the API call so the request, the messages and the later sends all use
            // the code as it was at this moment.
            this.OrderIdSend = this.OrderId;
            // Cleared so that AssignSerialNumberCallBack, reached from any dialog below, can look
            // for saved progress only on a helper built for this order.
            this.Helper = null;            
            
            try
            {               
                // Not cleared in this method. Every dialog here passes AssignSerialNumberCallBack,
                // and the success path calls it directly; that callback sets IsBusy back to false.
                IsBusy = true;                
                
                var api = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));
                
                var request = new GetOrderProductsRequest() { @params = new GetOrderProductsParams() { order_code = this.OrderIdSend } };
                var response = await api.GetOrderProducts(request);     
                
                // A fault code of zero means the call worked; any other value goes to the else
                // branch, which logs faultString with the order code.
                if (response.errors.faultCode == 0)
                {
                    // An empty or missing order_sn means the backend found no matching order; the
                    // null-conditional also covers a null result.
                    if(string.IsNullOrEmpty(response.result?.order_sn)) 
                    {
                        await MessageBox.Show(LabelError, LabelEmpty ?? "", MessageBoxTypes.Error, AssignSerialNumberCallBack);
                        return;                        
                    }

                    // The backend sends stock_id as text, so the configured numeric stock id is
                    // converted to a string for the comparison.
                    if (response.result.stock_id != Config.StockId.ToString())
                    {
                        await MessageBox.Show(LabelError, LabelOtherStock(this.OrderIdSend), MessageBoxTypes.Error, AssignSerialNumberCallBack);
                        return;                        
                    }
                   
                    // The order must contain at least one product whose serial_number_config is
                    // required; a null product list gets the same message.
                    if (response.result.products == null || !response.result.products.Where(x => x.serial_number_config == Services.Models.Scanner.Common.SerialNumberStatuses.required).Any())
                    {
                        await MessageBox.Show(LabelError, LabelProductsEmpty(this.OrderIdSend), MessageBoxTypes.Error, AssignSerialNumberCallBack);
                        return;                        
                    }

                    // CheckProductsStocks returns descriptions of products not held on the
                    // configured stock; when any are returned, each is listed on its own line
                    // under LabelProductsError.
                    var checkProductsStocks = OrdersHelper.CheckProductsStocks(response.result.products, Config.StockId);
                    if (checkProductsStocks.Count > 0)
                    {
                        await MessageBox.Show(LabelError, $"{LabelOtherStockProducts(this.OrderIdSend)}{Environment.NewLine}{Environment.NewLine}{LabelProductsError}{Environment.NewLine}{string.Join(Environment.NewLine, checkProductsStocks)}", MessageBoxTypes.Error, AssignSerialNumberCallBack);
                        return;                        
                    }

                    // When IsEmptySerialNumber returns false, no product still needs a serial
                    // number, so this is reported as a warning, not an error.
                    if (!OrdersHelper.IsEmptySerialNumber(response.result.products))
                    {
                        await MessageBox.Show(LabelWarning, LabelEmptySerialNumber, MessageBoxTypes.Warning, AssignSerialNumberCallBack);
                        return;
                    }

                    // The helper is keyed by the backend's order_sn and HelpId and uses
                    // SaveStateTypes.SerialNumber. Init is awaited before use, and the change
                    // notification is raised because bindings read values inside the helper.
                    this.Helper = new OrdersHelper(response.result.order_sn, response.result.products, HelpId, SaveStateTypes.SerialNumber);    
                    await Helper.Init();
                    this.OnPropertyChanged(nameof(Helper));

                    // Calling the callback with Ok continues exactly as if a dialog had been
                    // confirmed: it offers to restore saved progress or goes straight to the
                    // product step.
                    await AssignSerialNumberCallBack(CallBackTypes.Ok);                    
                } 
                else
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + @" - " + this.OrderIdSend, true);
                    await MessageBox.Show(LabelError, response.errors.faultString ?? "", MessageBoxTypes.Error, AssignSerialNumberCallBack);
                }
            }
            catch (Exception e)
            {
                // The inner exception's message is preferred because it usually holds the
                // underlying connection or parsing error.
                await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error, AssignSerialNumberCallBack);
            }
        }
        #endregion

        #region SendAssignSerialNumbe
                 
        /// <summary>
        /// Sends one product/serial pair to the backend. It is called only from
        /// ChangeSerialNumberProc, after Verify has accepted the pair locally.
        /// </summary>
        private async Task SendAssignSerialNumberProc()
        {
            // Nothing is sent unless both parts of the pair are present.
            if (string.IsNullOrEmpty(productIdSend) || string.IsNullOrEmpty(serialNumberSend))
            {
                return;
            }

            try
            {
                IsBusy = true;

                var session = new Session(Config.User, Config.Password, Config.PanelName, 60);
                var api = new ScannerApi(session);                
                // The helper maps the typed product code to the product's id and size_id, which
                // the request needs.
                var product = await Helper.GetProdukt(this.productIdSend);
                // The request carries one order with one product and one serial number; int.Parse
                // throws on a non-numeric DocumentNr, which lands in the catch below.
                var request = new SetSerialNumbersRequest()
                {
                    @params = new SetSerialNumbersParams()
                    {
                        orders = new System.Collections.Generic.List<SetSerialNumbersOrder>()
                        {
                            new SetSerialNumbersOrder()
                            {
                                // The order number sent here is the order_sn returned by the
                                // backend, held by the helper, since the text the user typed or
                                // scanned may be a parcel number.
                                order_number = int.Parse(Helper.DocumentNr),
                                products = new System.Collections.Generic.List<SetSerialNumbersProduct>()
                                {
                                    new SetSerialNumbersProduct()
                                    {
                                        product_id = product.id,
                                        size_id = product.size_id,
                                        serial_numbers = new System.Collections.Generic.List<string>() { this.serialNumberSend }
                                    }
                                }
                            }
                        }
                    }
                };

                var response = await api.SetSerialNumbers(request);                

                // Failure is reported at two levels: a top-level fault in errors, or a fault in
                // the first per-order entry of results. Both log, show the backend text, and undo
                // the local assignment.
                if (response.errors.fault_code != 0)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.fault_string + Environment.NewLine + this.OrderIdSend + " - " + this.productIdSend + " - " + this.serialNumberSend, true);
                    await MessageBox.Show(LabelError, response.errors.fault_string + Environment.NewLine + this.OrderIdSend, MessageBoxTypes.Error);
                    // Asks the helper to roll back the pair it recorded during Verify, so local
                    // progress does not count a serial number the backend refused.
                    this.helper.RollbackSerialNumber(this.productIdSend, this.serialNumberSend);
                    this.OnPropertyChanged(nameof(Helper));

                    // If that serial had completed the order, Verify already returned to the order
                    // step, so the stale order code is cleared as well; otherwise the user stays
                    // on the open order.
                    if (!IsAssignSerialNumberOpen)
                    {
                        this.OrderId = string.Empty;
                    }
                }
                else if (response.results != null 
                         && response.results.Count() > 0
                         && response.results[0].fault_code != 0)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, $"{response.results[0].fault_code}{Environment.NewLine}{this.OrderIdSend} - {this.productIdSend} - {this.serialNumberSend}", true);
                    await MessageBox.Show(LabelError, response.results[0].fault_string + Environment.NewLine + this.OrderIdSend, MessageBoxTypes.Error);
                    this.helper.RollbackSerialNumber(this.productIdSend, this.serialNumberSend);
                    this.OnPropertyChanged(nameof(Helper));

                    if (!IsAssignSerialNumberOpen)
                    {
                        this.OrderId = string.Empty;
                    }
                }
                else
                {

                    // After a successful send, this only acts when the order is already closed.
                    // Example: the last serial gets NextOrder from the helper, so Verify runs
                    // OpenNextOrder, which sets IsAssignSerialNumberOpen to false before this
                    // send; success then prints, deletes saved progress, clears the code, shows
                    // the info and plays a sound. A success in the middle of an order does nothing
                    // further.
                    if (!IsAssignSerialNumberOpen)
                    {                        
                        // A printing failure shows its own dialog but does not stop the cleanup
                        // that follows.
                        try
                        {
                            await printerManager.PrintDocumentsFromPanel(Helper.DocumentNr, PrinterScenario.set_all_serial_number, "order");
                        }
                        catch (Exception e)
                        {
                            await MessageBox.Show(LabelErrorPrinting, e.Message, MessageBoxTypes.Error);
                        }

                        // Saved progress is deleted so reopening the same order does not offer to
                        // restore a finished session.
                        await Helper.DeleteVerifySave();
                        this.OrderId = string.Empty;
                        this.IsIsAssignSerialNumberInfoVisible = true;


                        SoundHelper.Play(SoundType.Success);
                    }
                }
            }
            catch (Exception e)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error);
            }
            finally
            {
                // The busy flag is cleared on every path, including failures and exceptions.
                IsBusy = false;
            }
        }
        #endregion

        #region StopOrder

        /// <summary>
        /// Stopping is possible only while an order is open and nothing is running.
        /// </summary>
        public bool StopOrderCanExecute()
        {
            return this.IsNotBusy && this.IsAssignSerialNumberOpen;
        }

        private async Task StopOrderProc()
        {
            if (!StopOrderCanExecute())
            {
                return;
            }

            // Asks for confirmation; StopOrderCallBack acts only when the answer is Ok.
            await MessageBox.Show(LabelQuestion, LabelStopQuestion, MessageBoxTypes.Question, StopOrderCallBack);
        }

        private async Task StopOrderCallBack(CallBackTypes callBack)
        {
            if(callBack != CallBackTypes.Ok)
            {
                return;
            }

            // Clears the code and returns to the order step; DeleteVerifySave is not called here.
            this.OrderId = string.Empty;
            await OpenNextOrder();
        }
        #endregion

        #region ProductList
        /// <summary>
        /// Pushes the product list page with the helper itself as its binding context, holding
        /// IsBusy during navigation.
        /// </summary>
        private async Task ProductListProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await base.detailPage.Navigation.PushAsync(new OrderProductsPage { BindingContext = Helper }, Settings.WithAnimatePage);
            IsBusy = false;
        }
        #endregion

        #region NextProduct
        /// <summary>
        /// Skipping is allowed only during the serial step of an open order.
        /// </summary>
        public bool NextProductCanExecute()
        {
            return this.IsNotBusy && this.IsAssignSerialNumberOpen && this.IsSerialNumberOpen;
        }

        private async Task NextProductProc()
        {
            if (!NextProductCanExecute())
            {
                return;
            }

            // Leaves the current product without a serial number and returns to product entry; the
            // change notification refreshes bindings that read the helper.
            await NextProduct();
            this.OnPropertyChanged(nameof(Helper));
        }
        #endregion

        #region ChangeProduct

        /// <summary>
        /// Passes the product code with a null serial number, so the helper checks only the
        /// product. Verify then opens the serial step or shows an error.
        /// </summary>
        private async Task ChangeProductProc()
        {
            if (!CanExecute())
            {
                return;
            }

            var result = await Helper.AssignSerialNumber(this.ProductId, null);
            await Verify(result);
        }

        /// <summary>
        /// Turns a helper result into screen state. Only NextOrder, NextProduct and
        /// NextSerialNumber return true, which ChangeSerialNumberProc takes as permission to send.
        /// Each error result shows a dialog and returns false. Any other value throws
        /// ArgumentOutOfRangeException before the change notification.
        /// </summary>
        private async Task<bool> Verify(OrderOperations verifyError)
        {   
            var ret = false;
            switch (verifyError)
            {                
                case OrderOperations.NextOrder:
                    ret = true;
                    await NextOrder();
                    break;
                case OrderOperations.NextProduct:
                    ret = true;
                    await NextProduct();
                    break;
                case OrderOperations.NextSerialNumber:
                    ret = true;
                    await NextSerialNumber();
                    break;
                case OrderOperations.QuantityToLess:
                    await QuantityToLess();
                    break;
                case OrderOperations.QuantityUnitFraction:
                    await QuantityUnitFraction();
                    break;
                case OrderOperations.SerialNumberTooMuch:
                    await SerialNumberTooMuch();
                    break;
                case OrderOperations.SerialNumberDifference:
                    await SerialNumberDifference();
                    break;
                case OrderOperations.ProductNotFound:
                    await ProductNotFound();
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(verifyError));
            }

            // Raised after every handled case so counters bound to the helper refresh whether the
            // input was accepted or rejected.
            this.OnPropertyChanged(nameof(Helper));
            return ret;
        }

        /// <summary>
        /// Most error dialogs continue in BackToProductCallBack, which drops the entered product
        /// and serial and returns to product entry.
        /// </summary>
        private async Task QuantityUnitFraction()
        {            
            await MessageBox.Show(LabelError, LabelQuantityUnitFraction(this.ProductId), MessageBoxTypes.Error, BackToProductCallBack);
            return;
        }

        private async Task QuantityToLess()
        {
            await MessageBox.Show(LabelError, LabelQuantityToLess(this.ProductId), MessageBoxTypes.Error, BackToProductCallBack);
        }

        private async Task SerialNumberTooMuch()
        {
            // Combines the three TooLarge labels, with a blank line after the first, into one
            // message.
            await MessageBox.Show(LabelError, LabelSerialNumberTooLargeA + "." + Environment.NewLine + Environment.NewLine + LabelSerialNumberTooLargeB(this.ProductId) + ". " + LabelSerialNumberTooLargeC + ".", MessageBoxTypes.Error, BackToProductCallBack);
        }

        private async Task SerialNumberDifference()
        {
            // Reads SerialNumber and OrderId while they still hold the rejected input. Its
            // callback keeps the product and reopens only the serial step.
            await MessageBox.Show(LabelError, LabelSerialNumberDifference(this.SerialNumber, this.OrderId), MessageBoxTypes.Error, SerialNumberCallBack);
        }

        private async Task ProductNotFound()
        {
            await MessageBox.Show(LabelError, LabelProductNotFound(this.ProductId, this.OrderId), MessageBoxTypes.Error, BackToProductCallBack);
        }
        #endregion

        #region Common

        /// <summary>
        /// Returns every step flag to the order-code step and focuses that entry. It does not clear
        /// OrderId; callers that need an empty code clear it themselves.
        /// </summary>
        private async Task OpenNextOrder()
        {
            this.ProductId = string.Empty;
            this.SerialNumber = string.Empty;
            this.IsAssignSerialNumberOpen = false;
            this.IsSerialNumberOpen = false;
            await EntryFocus(@"OrderId");
        }

        /// <summary>
        /// Reached from Verify when the helper reports the order complete. OrderId is left in place
        /// so SendAssignSerialNumberProc can still decide what to clear after the final send.
        /// </summary>
        private async Task NextOrder()
        {
            await OpenNextOrder();
        }
        
        /// <summary>
        /// Clears product and serial and returns to product entry inside the open order.
        /// </summary>
        private async Task NextProduct()
        {
            this.ProductId = string.Empty;
            this.SerialNumber = string.Empty;
            this.IsAssignSerialNumberOpen = true;
            this.IsSerialNumberOpen = false;
            await EntryFocus(@"ProductId");
        }

        /// <summary>
        /// Keeps ProductId and clears only the serial, so several serials can be entered one after
        /// another for the same product.
        /// </summary>
        private async Task NextSerialNumber()
        {
            this.SerialNumber = string.Empty;
            this.IsSerialNumberOpen = true;
            await EntryFocus(@"SerialNumber");
        }
        
        /// <summary>
        /// Runs the local check for a product/serial pair and, when it is accepted, sends it at
        /// once.
        /// </summary>
        private async Task ChangeSerialNumberProc()
        {
            if (!CanExecute())
            {
                return;
            }

            // Copied before the helper call because Verify's next-step methods clear ProductId and
            // SerialNumber before the send runs.
            this.productIdSend = this.ProductId;
            this.serialNumberSend = this.SerialNumber;

            var result = await Helper.AssignSerialNumber(this.ProductId, this.SerialNumber); 
            // Sends only when Verify returned one of its navigation results; rejected pairs only
            // produce the error dialog.
            if (await Verify(result))
            {                    
                await SendAssignSerialNumberProc();
            }
        }

        /// <summary>
        /// Continuation of every OpenOrderProc outcome. Ok proceeds into the order; any other
        /// answer clears the code and returns to order entry.
        /// </summary>
        private async Task AssignSerialNumberCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
            {
                // Helper is still null when validation failed, so confirming an error dialog skips
                // the saved-progress question.
                if (this.Helper != null && await Helper.CheckVerifySave())
                {
                    await MessageBox.Show($"{this.LabelOrderId}: {this.OrderId}", this.LabelVerifyOrderIsSave + LabelAskContinue, MessageBoxTypes.Question, VerifySaveCallBack);
                }
                else
                {
                    await NextProduct();
                }
            }
            else
            {
                this.OrderId = string.Empty;
                await OpenNextOrder();
            }

            // Ends the busy period that OpenOrderProc started.
            IsBusy = false;
        }

        /// <summary>
        /// Ok restores the saved progress into the helper; any other answer deletes it. Either way
        /// the flow continues at product entry.
        /// </summary>
        private async Task VerifySaveCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
            {
                this.Helper.RestoreVerifyOrder();
            }
            else
            {
                await this.Helper.DeleteVerifySave();
            }

            await NextProduct();
            this.OnPropertyChanged(nameof(Helper));
        }

        /// <summary>
        /// Ignores which button closed the dialog; it always resets to product entry with the order
        /// still open.
        /// </summary>
        private async Task BackToProductCallBack(CallBackTypes callBack)
        {
            this.ProductId = string.Empty;
            this.SerialNumber = string.Empty;
            this.IsAssignSerialNumberOpen = true;
            this.IsSerialNumberOpen = false;
            await EntryFocus(@"ProductId");
        }

        /// <summary>
        /// Ignores the button and reopens the serial step, keeping the current product.
        /// </summary>
        private async Task SerialNumberCallBack(CallBackTypes callBack)
        {
            await NextSerialNumber();            
        }
        #endregion

        #region Scanning

        /// <summary>
        /// Opens the camera scanner as a modal page; the result arrives in ScanningOrderFinish.
        /// </summary>
        private async Task ScanningOrderProc()
        {
            if (!ScanningCanExecute())
            {
                return;
            }

            var view = new ScannerViewModel() { ScanningFinish = this.ScanningOrderFinish };
            var page = new ScannerPage { BindingContext = view };
            await base.detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);
        }

        /// <summary>
        /// Events for scanner result
        /// </summary>
        /// <returns>The scanner event.</returns>
        private async Task ScanningOrderFinish(string result)
        {
            // The modal page is closed first; an empty result means the scan was cancelled, and
            // nothing changes.
            await RunOnUIThread(() => { base.detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage); });
            if (string.IsNullOrEmpty(result))
            {
                return;
            }

            // The scanned code is handled on the UI thread exactly like a typed one. OpenOrderProc
            // still checks OpenOrderCanExecute, so a scan while an order is open only replaces the
            // code.
            await RunOnUIThread(async () => {
                this.OrderId = result;
                await OpenOrderProc();
            });
        }

        private async Task ScanningProductProc()
        {
            if (!ScanningCanExecute())
            {
                return;
            }

            var view = new ScannerViewModel() { ScanningFinish = this.ScanningProductFinish };
            var page = new ScannerPage { BindingContext = view };
            await base.detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);
        }

        private async Task ScanningProductFinish(string result)
        {
            await RunOnUIThread(() => { base.detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage); });
            if (string.IsNullOrEmpty(result))
            {
                return;
            }

            // A scanned product code goes through the same ChangeProductProc path as manual entry.
            await RunOnUIThread(async () => {
                this.ProductId = result;
                await ChangeProductProc();
            });
        }

        private async Task ScanningSerialNumberProc()
        {
            if (!ScanningCanExecute())
            {
                return;
            }

            var view = new ScannerViewModel() { ScanningFinish = this.ScanningSerialNumberFinish };
            var page = new ScannerPage { BindingContext = view };
            await base.detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);
        }

        private async Task ScanningSerialNumberFinish(string result)
        {
            await RunOnUIThread(() => { base.detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage); });
            if (string.IsNullOrEmpty(result))
            {
                return;
            }

            // A scanned serial number goes through ChangeSerialNumberProc and is sent immediately
            // if the helper accepts it.
            await RunOnUIThread(async () => {
                this.SerialNumber = result;
                await ChangeSerialNumberProc();
            });
        }
        #endregion
        
        #region Overrides

        /// <summary>
        /// After page Appearing
        /// </summary>
        /// <returns>The page appearing.</returns>
        private async Task AppearingProc(ContentPage page)
        {
            // The page is stored before the null check; a null page returns without moving focus.
            this.Page = page;
            if(this.Page == null)
            {
                return;
            }

            await EntryFocus(@"OrderId");
        }

        /// <summary>
        /// Function keys act only when Config.DisabledFunctionKeys is false, and each Proc applies
        /// its own CanExecute. The base handler always runs afterwards, whether or not a key
        /// matched.
        /// </summary>
        protected async override Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            if (Config.DisabledFunctionKeys == false)
            {
                if (Keys.StopOrder == e.Key)
                {                    
                    await StopOrderProc();
                }
                else if (Keys.ProductList == e.Key)
                {
                    await ProductListProc();
                }
                else if (Keys.NextProduct == e.Key)
                {
                    await NextProductProc();
                }                
            }

            await base.OnKeyPress(e);           
        }
        #endregion

        #endregion
    }
}
