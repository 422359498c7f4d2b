/*
 * Runs the verification of an order on the scanner. An order code is loaded from the scanner API
 * and checked for stock and contents. It is then handed to an OrdersHelper, which judges each
 * product code, quantity and serial number the user enters. OpenOrderProc builds the helper and
 * wires NextOrder, NextProduct and SetIsBusy into it. ChangeProductProc and ChangeSerialNumberProc
 * pass the entries to Helper.Verify, and Verify sends the returned OrderOperations value to a
 * handler that either moves focus on or shows an error whose callback resets the right entry. When
 * the helper finishes, NextOrder reports the verification through SendOrderVerifyProc and, if that
 * returns true, ChangeStatusOrderProc sets OrderStatus, prints and returns to the order entry
 * through OpenNextOrder. IsVerificationOpen, IsSerialNumberOpen and IsBusy gate most commands,
 * including the F1–F4 keys.
 */
using Newtonsoft.Json;
using Plugin.Media;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Scanner.Services;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using Fenrorex.Mobile.Scanner.Views;
using Loc = Fenrorex.Mobile.Common.Localize.Loc;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Scanner.Views.Orders;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    public class VerifyOrderViewModel : BaseOrderViewModel
    {
        /// <summary>
        /// Code of the order actually loaded and sent to the API. It is kept apart from the OrderId
        /// entry, which is cleared once verification ends, so the status request can still name the
        /// order.
        /// </summary>
        string orderIdSend = string.Empty;
        /// <summary>
        /// Quantity entry as text. It is parsed only when a product is verified, and it is reset to
        /// "1" whenever a new product or order starts.
        /// </summary>
        string productCount = "1";
        string productId = string.Empty;
        string serialNumber = string.Empty;
        SetOrderStatuses orderStatus;
        /// <summary>
        /// True while products of a loaded order are being entered. It decides which entry gets
        /// focus and whether the stop, photo and options commands run.
        /// </summary>
        bool isVerificationOpen;
        /// <summary>
        /// True while the helper expects a serial number for the current product. Only then can the
        /// skip-product command (F4) run.
        /// </summary>
        bool isSerialNumberOpen;

        /// <summary>
        /// Per-order verification state. It is rebuilt by OpenOrderProc and is null until an order
        /// passes every check there.
        /// </summary>
        OrdersHelper helper;

        /// <summary>
        /// Each label getter pairs a localization key with default text through Loc.ByKeyDefault.
        /// This one joins two such texts with a space.
        /// </summary>
        public string LabelOrderId
        {
            get
            {
                return Loc.ByKeyDefault("KodZamowienia", "Kod zamówienia") + " " + Loc.ByKeyDefault("lubNumerPaczki", "lub numer paczki");
            }
        }

        public string LabelProductId
        {
            get
            {
                return Loc.ByKeyDefault("KodTowaru", "Kod towaru");
            }
        }

        public string LabelProductCount
        {
            get
            {
                return Loc.ByKeyDefault("Liczba", "Liczba");
            }
        }

        public string LabelSerialNumber
        {
            get
            {
                return Loc.ByKeyDefault("NumerSeryjny", "Numer seryjny");
            }
        }

        public string LabelAllProductCount
        {
            get
            {
                return Loc.ByKeyDefault("WTymUnikalnychSKU", "W tym unikalnych SKU");
            }
        }

        public string LabelAllProductQuantity
        {
            get
            {
                return Loc.ByKeyDefault("SumaSKU", "Suma SKU");
            }
        }

        public string LabelProductSerialNumberCount
        {
            get
            {
                return Loc.ByKeyDefault("LacznaLiczbaNumerowSeryjnych", "Łączna liczba numerów seryjnych");
            }
        }

        public string LabelNextProduct
        {
            get
            {
                // FunctionKey appends the hint for the key that OnKeyPress maps to this action;
                // here, F4 skips the product.
                return Loc.ByKeyDefault("PominKodTowaru", "Pomiń kod towaru") + FunctionKey(Keys.F4);
            }
        }

        public string LabelOptions
        {
            get
            {
                return Loc.ByKeyDefault("OpcjeDodatkowe", "Opcje dodatkowe") + FunctionKey(Keys.F3);
            }
        }

        public string LabelProductList
        {
            get
            {
                return Loc.ByKeyDefault("ListaTowarow", "Lista towarow") + FunctionKey(Keys.F2);
            }
        }

        public string LabelStopOrder
        {
            get
            {
                return Loc.ByKeyDefault("PrzerwijWeryfikacje", "Przerwij weryfikacje") + FunctionKey(Keys.F1);
            }
        }

        public string LabelSerialNumberDifference
        {
            get
            {
                return Loc.ByKeyDefault("PodanoBlednyNumerSeryjny", "Podano błędny numer seryjny") + ".";
            }
        }

        /// <summary>
        /// Loc.ByKey fills the order code into the keyed text. A full stop is appended, as in the
        /// other message labels.
        /// </summary>
        public string LabelOtherStock(string OrderId)
        {
            return Loc.ByKey("NieMozeszZweryfikowacZamowieniaNrXPoniewazPochodziOnoZInnegoMagazynuNizTenNaKtorymPracujesz", OrderId) + ".";
        }

        public string LabelOtherStockProducts(string OrderId)
        {
            return Loc.ByKey("NieMozeszZweryfikowacZamowieniaNrXPoniewazNiektoreTowaryNieZostalyPrzesunieteNaMagazynZKtoregoJestRealizowaneZamowienie", OrderId) + ".";
        }

        public string LabelProductsError
        {
            get
            {
                return Loc.ByKeyDefault("NastepujacePozycjeZZamowieniaPowodujaBledy", "Następujące pozycje z zamówienia powodują błędy") + ": ";
            }
        }

        public string LabelProductsEmpty
        {
            get
            {
                return Loc.ByKeyDefault("NieMozeszZweryfikowacZamowieniaKtoreNieZawieraZadnychTowarow", "Nie możesz zweryfikować zamówienia, które nie zawiera żadnych towarów") + ".";
            }
        }

        /// <summary>
        /// Returns a bare key, not text. Callers pass it to Loc.ByKey together with the mapped
        /// status name, so the placeholder is filled at display time.
        /// </summary>
        public string LabelOrderQuestion
        {
            get
            {
                return "ZwrocUwageZeZamowienieMaJuzStatusXPrzedWeryfikacja";
            }
        }

        public string LabelVerifyOrderIsSave
        {
            get
            {
                return Loc.ByKeyDefault("ZwrocUwageZePoprzedniaWeryfikacjaZamowieniaNieZostalaJeszczeUkonczona", "Zwróć uwagę, że poprzednia weryfikacja zamówienia nie została jeszcze ukończona") + ".";
            }
        }

        public string LabelAskContinue
        {
            get
            {
                // The two leading new lines set the question apart from the message it is appended
                // to, as in the order-status and saved-verification prompts.
                return Environment.NewLine + Environment.NewLine + Loc.ByKeyDefault("Kontynuowac", "Kontynuować") + "?";
            }
        }

        public string LabelProductNotFound(string productId, string orderId)
        {
            return Loc.ByKey("TowarOKodzieXNieZostalOdnalezionyWZamowieniuNrX", productId, orderId) + ".";
        }

        public string LabelQuantityToLess(string productId)
        {
            return Loc.ByKey("ZostalaPodanaZbytMalaLiczbaSztukDlaTowaruOKodzieX", productId) + ".";
        }

        public string LabelQuantityTooLarge(string productId)
        {
            return Loc.ByKey("PodanaLiczbaPrzekraczaLiczbeTowaruOKodzieXWZamowieniu", productId) + ".";
        }

        public string LabelQuantityUnitFraction(string productId)
        {
            return Loc.ByKey("TowarOKodzieXMaPrzypisanaNiepodzielnaJednostkeMiaryKtoraNieDopuszczaLiczbDziesietnychWPoluLiczba", productId) + ".";
        }

        public string LabelSerialNumberToLess(string productId, string serialNumberMissing, string serialNumberAll)
        {
            // Builds two lines: the product message, then missing/required. For example, a product
            // with quantity 5 and 3 serial numbers gives the missing count text for 2, followed by
            // "/5.".
            return Loc.ByKey("TowarOKodzieXNiePosiadaWszystkichWymaganychNumerowSeryjnych", productId) + ". " + Environment.NewLine + Loc.ByKey("BrakujacaLiczbaNumerowSeryjnychX", serialNumberMissing) + "/" + serialNumberAll + ".";
        }

        public string LabelSerialNumberTooLarge(string productId)
        {
            return Loc.ByKey("ZwroconaLiczbaNumerowSeryjnychJestNiezgodnaZLiczbaTowaruOKodzieXWZamowieniu", productId) + ".";
        }

        /// <summary>
        /// LabelChanged1 and LabelChanged2 carry their own surrounding spaces so that an order
        /// number can sit directly between them.
        /// </summary>
        public string LabelChanged1
        {
            get
            {
                return Loc.ByKeyDefault("ZamowienieNr", "Zamówienie nr") + " ";
            }
        }

        public string LabelChanged2
        {
            get
            {
                return " " + Loc.ByKeyDefault("zostaloPoprawnieZweryfikowane", "zostało poprawnie zweryfikowane");
            }
        }

        public string LabelStopQuestion
        {
            get
            {
                return Loc.ByKeyDefault("CzyNaPewnoChceszPrzerwacTeWeryfikacje", "Czy na pewno chcesz przerwać tę weryfikację") + "?";
            }
        }

        public string LabelPhotoFileName
        {
            get
            {
                return Loc.ByKeyDefault("ZdjecieDokumentujaceZweryfikowaneTowaryDlaZamowienia", "Zdjęcie dokumentujące zweryfikowane towary dla zamówienia");
            }
        }

        public string LabelNextProductForVerification
        {
            get
            {
                return Loc.ByKeyDefault("TowarDoZweryfikowania", "Towar do zweryfikowania");
            }
        }

        public string LabelMoreOptionsQuestion
        {
            get
            {
                return Loc.ByKeyDefault("CoChceszZrobic", "Co chcesz zrobić");
            }
        }

        public string LabelStatsTitle
        {
            get
            {
                return Loc.ByKeyDefault("Statystyki", "Statystyki") + " (" + Loc.ByKeyDefault("zweryfikowanych", "zweryfikowanych") + " / " + Loc.ByKeyDefault("wszystkich", "wszystkich") + "):";
            }
        }

        public string LabelProductsToSend
        {
            get
            {
                return Loc.ByKeyDefault("LiczbaZweryfikowanychTowarow", "Liczba zweryfikowanych towarów");
            }
        }

        public string LabelProductsAll
        {
            get
            {
                return Loc.ByKeyDefault("LiczbaTowarowWZamowieniu", "Liczba towarów w zamówieniu");
            }
        }

        public string LabelProductQuantityToSend
        {
            get
            {
                return Loc.ByKeyDefault("LiczbaZweryfikowanychSztuk", "Liczba zweryfikowanych sztuk");
            }
        }

        public string LabelProductQuantityAll
        {
            get
            {
                return Loc.ByKeyDefault("LiczbaSztukWZamowieniu", "Liczba sztuk w zamówieniu");
            }
        }

        public string LabelProductSerialNumbersToSend
        {
            get
            {
                return Loc.ByKeyDefault("LiczbaZweryfikowanychNrSeryjnych", "Liczba zweryfikowanych nr seryjnych");
            }
        }

        public string LabelProductSerialNumbersAll
        {
            get
            {
                return Loc.ByKeyDefault("LiczbaNrSeryjnychDlaTowaru", "Liczba nr seryjnych dla towaru");
            }
        }

        public string LabelTitle
        {
            get
            {
                // The order code is appended only when an order has been sent, verification is
                // open and the verification info is hidden. For "A1" this gives the title text
                // followed by " : A1"; otherwise it gives the bare title.
                return Loc.ByKeyDefault("WeryfikacjaZamowienia", "Weryfikacja zamówienia") + (!string.IsNullOrEmpty(this.orderIdSend) && !this.IsVerificationInfoVisible && this.IsVerificationOpen ? " : " + this.orderIdSend : string.Empty);
            }
        }

        public SetOrderStatuses OrderStatus
        {
            get { return orderStatus; }
            set
            {
                SetProperty(ref orderStatus, value);
            }
        }

        public string OrderIdSend
        {
            get { return orderIdSend; }
            set
            {
                // LabelTitle is computed from this value, so its change has to be raised by hand
                // or the title would not refresh.
                SetProperty(ref orderIdSend, value);
                OnPropertyChanged("LabelTitle");
            }
        }

        public string ProductCount
        {
            get { return productCount; }
            set
            {
                SetProperty(ref productCount, value);
            }
        }

        public string ProductId
        {
            get { return productId; }
            set
            {
                SetProperty(ref productId, value);
            }
        }

        public string SerialNumber
        {
            get { return serialNumber; }
            set
            {
                SetProperty(ref serialNumber, value);
            }
        }

        public bool IsVerificationOpen
        {
            get { return isVerificationOpen; }
            set
            {
                SetProperty(ref isVerificationOpen, value);
                // Also raises LabelTitle, because the title shows the order code only while
                // verification is open.
                OnPropertyChanged("LabelTitle");
            }
        }

        public bool IsSerialNumberOpen
        {
            get { return isSerialNumberOpen; }
            set
            {
                SetProperty(ref isSerialNumberOpen, value);
            }
        }

        /// <summary>
        /// Settable and bindable, because the product list page binds to this same object.
        /// </summary>
        public OrdersHelper Helper
        {
            get { return helper; }
            set
            {
                SetProperty(ref helper, value);
            }
        }

        /// <summary>
        /// Set to true once the user has confirmed setting a status the order already has. The
        /// second SetOrderStatus request then carries it as order_status_forced.
        /// </summary>
        bool statusForced = false;

        /// <summary>
        /// Each command is created lazily on first access and pairs a handler with its guard. Every
        /// handler checks its guard again itself, because key presses call the handlers directly.
        /// </summary>
        CommandAsync moreOptionsCommand;
        CommandAsync<ContentPage> appearingCommand;
        CommandAsync openOrderCommand;
        CommandAsync stopOrderCommand;
        CommandAsync productListCommand;
        CommandAsync nextProductCommand;
        CommandAsync changeProductCommand;
        CommandAsync changeSerialNumberCommand;
        CommandAsync scanningOrderCommand;
        CommandAsync scanningProductCommand;
        CommandAsync scanningSerialNumberCommand;
        CommandAsync takePhotoCommand;
        CommandAsync verifyAllOneProductCommand;

        public ICommand MoreOptionsCommand
        {
            get { return moreOptionsCommand ?? (moreOptionsCommand = new CommandAsync(MoreOptionsProc, CanExecuteMoreOptions)); }
        }

        public ICommand AppearingCommand
        {
            get { return appearingCommand ?? (appearingCommand = new CommandAsync<ContentPage>(AppearingProc, CanExecute)); }
        }

        public ICommand OpenOrderCommand
        {
            get { return openOrderCommand ?? (openOrderCommand = new CommandAsync(OpenOrderProc, OpenOrderCanExecute)); }
        }

        public ICommand StopOrderCommand
        {
            get { return stopOrderCommand ?? (stopOrderCommand = new CommandAsync(StopOrderProc, StopOrderCanExecute)); }
        }

        public ICommand ProductListCommand
        {
            get { return productListCommand ?? (productListCommand = new CommandAsync(ProductListProc, CanExecute)); }
        }

        public ICommand NextProductCommand
        {
            get { return nextProductCommand ?? (nextProductCommand = new CommandAsync(NextProductProc, NextProductCanExecute)); }
        }

        public ICommand ChangeProductCommand
        {
            get { return changeProductCommand ?? (changeProductCommand = new CommandAsync(ChangeProductProc, CanExecute)); }
        }

        public ICommand ChangeSerialNumberCommand
        {
            get { return changeSerialNumberCommand ?? (changeSerialNumberCommand = new CommandAsync(ChangeSerialNumberProc, CanExecute)); }
        }

        public ICommand ScanningOrderCommand
        {
            get { return scanningOrderCommand ?? (scanningOrderCommand = new CommandAsync(ScanningOrderProc, ScanningCanExecute)); }
        }

        public ICommand ScanningProductCommand
        {
            get { return scanningProductCommand ?? (scanningProductCommand = new CommandAsync(ScanningProductProc, ScanningCanExecute)); }
        }

        public ICommand ScanningSerialNumberCommand
        {
            get { return scanningSerialNumberCommand ?? (scanningSerialNumberCommand = new CommandAsync(ScanningSerialNumberProc, ScanningCanExecute)); }
        }

        public ICommand TakePhotoCommand
        {
            get { return takePhotoCommand ?? (takePhotoCommand = new CommandAsync(TakePhotoProc, CanExecuteTakePhoto)); }
        }

        public ICommand VerifyAllOneProductCommand
        {
            get { return verifyAllOneProductCommand ?? (verifyAllOneProductCommand = new CommandAsync(VerifyAllOneProductProc, CanExecute)); }
        }

        /// <summary>
        /// An order can be opened only when one has been entered and no verification is running.
        /// For that reason AppearingProc does not reload an order that is already open.
        /// </summary>
        public bool OpenOrderCanExecute()
        {
            return IsNotBusy && !string.IsNullOrEmpty(this.OrderId) && !this.IsVerificationOpen;
        }

        /// <summary>
        /// Loads the order from OrderIdSend and rejects it when it has no number, belongs to
        /// another stock, has no products, or has products held in another stock. IsBusy is not
        /// cleared here. Every branch hands off to ChangeOrderIdCallBack, which clears it: as the
        /// callback of the message box, or by a direct call when no question is needed.
        /// </summary>
        async Task OpenOrderProc()
        {
            if (!this.OpenOrderCanExecute())
            {
                return;
            }

            this.OrderIdSend = OrderId;
            // Drops the previous order's helper, so a failed load leaves no stale product state
            // behind.
            Helper = null;
            try
            {
                IsBusy = true;

                var service = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));

                var request = new GetOrderProductsRequest
                {
                    @params = new GetOrderProductsParams
                    {
                        order_code = this.OrderIdSend
                    }
                };
                var response = await service.GetOrderProducts(request);
                // A faultCode of 0 is treated as success; any other value is logged and shown with
                // its faultString.
                if (response.errors.faultCode == 0)
                {
                    // An empty order_sn, or a missing result, is treated as "order not found" and
                    // shown with LabelEmpty.
                    if (string.IsNullOrEmpty(response.result?.order_sn))
                    {
                        await MessageBox.Show(LabelError, LabelEmpty ?? "", MessageBoxTypes.Error, ChangeOrderIdCallBack);
                    }
                    else if (response.result.stock_id != Config.StockId.ToString())
                    {
                        await MessageBox.Show(LabelError, this.LabelOtherStock(this.OrderIdSend), MessageBoxTypes.Error, ChangeOrderIdCallBack);
                    }
                    else if (response.result.products == null || !response.result.products.Any())
                    {
                        await MessageBox.Show(LabelError, this.LabelProductsEmpty, MessageBoxTypes.Error, ChangeOrderIdCallBack);
                    }
                    else
                    {
                        // The returned entries are listed one per line under LabelProductsError,
                        // and verification is refused if there is even one.
                        var OtherStockProducts = OrdersHelper.CheckProductsStocks(response.result.products, Config.StockId);

                        if (OtherStockProducts.Count > 0)
                        {
                            await MessageBox.Show(LabelError, this.LabelOtherStockProducts(this.OrderIdSend) + Environment.NewLine + Environment.NewLine + this.LabelProductsError + Environment.NewLine + String.Join(Environment.NewLine, OtherStockProducts), MessageBoxTypes.Error, ChangeOrderIdCallBack);
                        }
                        else
                        {
                            Helper = new OrdersHelper(response.result.order_sn, response.result.products, HelpId, SaveStateTypes.Verify);
                            // Init has to finish before the delegates are wired and before
                            // ChangeOrderIdCallBack asks the helper about saved progress.
                            await Helper.Init(); // Inicjalizacja obiektu Helper

                            Helper.OrderHelperChanged += Helper_OrderHelperChanged;
                            // Lets the helper finish the order (NextOrder), advance to the next
                            // product and toggle IsBusy on this view model, without a reference
                            // back to it.
                            Helper.AllProductsProcessingDelegate = NextOrder;
                            Helper.NextProductProcessingDelegate = NextProduct;
                            Helper.IsBusyParentDelegate = SetIsBusy;

                            OnPropertyChanged("Helper");

                            // If the order already has the status that verification would set, the
                            // user is asked first; the answer goes to ChangeOrderIdCallBack. The
                            // @false status never triggers this, since it changes nothing.
                            if (OrderStatus == response.result.status && OrderStatus != SetOrderStatuses.@false)
                            {
                                await MessageBox.Show(this.LabelOrderId + ": " + this.OrderIdSend, Loc.ByKey(this.LabelOrderQuestion, Config.MapStatusName(OrderStatus)) + "." + this.LabelAskContinue, MessageBoxTypes.Question, ChangeOrderIdCallBack);
                            }
                            else
                            {
                                await ChangeOrderIdCallBack(CallBackTypes.Ok);
                            }
                        }
                    }
                }
                else
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + this.OrderIdSend, true);
                    await MessageBox.Show(LabelError, response.errors.faultString ?? "", MessageBoxTypes.Error, ChangeOrderIdCallBack);
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, which is where an API or connection
                // wrapper usually puts the real cause.
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error, ChangeOrderIdCallBack);
            }
        }

        /// <summary>
        /// Reports the finished verification and returns true when the API accepted it. It returns
        /// false on an empty order code, on an API fault or on an exception. A printing failure
        /// still returns true, because the verification itself was accepted. IsBusy is always
        /// cleared in finally.
        /// </summary>
        async Task<bool> SendOrderVerifyProc()
        {
            if (string.IsNullOrEmpty(this.OrderIdSend))
            {
                return false;
            }

            try
            {
                IsBusy = true;

                var service = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));

                var request = new SetOrderVerificationRequest
                {
                    @params = new SetOrderVerificationParams
                    {
                        eventCode = this.OrderIdSend,
                        verifyType = Helper.GetOrderVerificationType()
                    }
                };

                var response = await service.SetOrderVerification(request);
                if (response.errors.faultCode != 0)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + this.OrderIdSend, true);
                    await MessageBox.Show(LabelError, response.errors.faultString ?? "", MessageBoxTypes.Error);
                    return false;
                }
                else
                {
                    // Jeżeli przeszła weryfikacja w WMS
                    this.IsVerificationInfoVisible = true;

                    // Closing verification before the status step keeps the stop, photo and
                    // options commands from acting on a finished order.
                    this.IsVerificationOpen = false;

                    // The saved progress is removed only after the API accepted the verification,
                    // so an order interrupted earlier can still be resumed.
                    await Helper.DeleteVerifySave();

                    // Jeżeli status zamówienia nie będzie zmieniany, to po weryfikacji wysyłamy to zamówienie na drukarkę
                    if (OrderStatus == SetOrderStatuses.@false)
                    {
                        try
                        {
                            await printerManager.PrintDocumentsFromPanel(Helper.DocumentNr, PrinterScenario.verify_order, "order");
                            SoundHelper.Play(SoundType.Success);
                            await this.ChangeCallBack(CallBackTypes.Ok);
                        }
                        catch (Exception ex)
                        {
                            await MessageBox.Show(LabelErrorPrinting, ex.Message, MessageBoxTypes.Error, ChangeCallBack);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error);
                return false;
            }
            finally
            {
                IsBusy = false;
            }

            return true;
        }

        /// <summary>
        /// Entry point for the status step after verification. It resets statusForced so that the
        /// first request is never forced, then runs the request under IsBusy. IsBusy is cleared
        /// later by ChangeCallBack through the message boxes or the print path.
        /// </summary>
        public async Task ChangeStatusOrderProc()
        {
            // Wyzerowanie bieżącego zamówienia
            this.OrderId = string.Empty;

            // When the base guard refuses, the screen still returns to the order entry through
            // ChangeCallBack.
            if (!this.CanExecute())
            {
                await ChangeCallBack(CallBackTypes.Cancel);
                return;
            }

            // Jeżeli status jest NIC, to nie zmieniaj zamówienia
            if (OrderStatus == SetOrderStatuses.@false)
            {
                await ChangeCallBack(CallBackTypes.Cancel);
                return;
            }

            statusForced = false;

            try
            {
                IsBusy = true;

                await ChangeStatusOrderProcPrivate();
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error, ChangeCallBack);
            }
        }

        async Task ChangeStatusOrderProcPrivate()
        {
            // Wyzerowanie bieżącego zamówienia
            this.OrderId = string.Empty;

            // Jeżeli status jest NIC, to nie zmieniaj zamówienia
            if (OrderStatus == SetOrderStatuses.@false)
            {
                await ChangeCallBack(CallBackTypes.Cancel);
                return;
            }

            var service = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));

            var request = new SetOrderStatusRequest
            {
                @params = new SetOrderStatusParams
                {
                    orders = new List<SetOrderStatusOrder>
                    {
                        new SetOrderStatusOrder
                        {
                            order_code = this.OrderIdSend,
                            order_status = OrderStatus,
                            order_status_forced = statusForced
                        }
                    }
                }
            };

            var response = await service.SetOrderStatus(request);
                        
            if (response.errors.faultCode == 0)
            {
                // A success code with no order entries is still an error, because there is nothing
                // to read the result from.
                if (response.result?.orders == null || !response.result.orders.Any())
                {
                    await MessageBox.Show(LabelError, LabelEmpty ?? "", MessageBoxTypes.Error, ChangeCallBack);
                }
                else
                {
                    // Only the first entry is examined, since the request names a single order;
                    // its Value carries both the per-order fault and the resulting status.
                    var order = response.result.orders.First();

                    if (order.Value.faultCode != 0)
                    {
                        await MessageBox.Show(LabelError, order.Value.faultString ?? "", MessageBoxTypes.Error, ChangeCallBack);
                    }
                    else
                    {
                        // The question is asked only on the unforced pass. Setting statusForced
                        // before showing it makes the confirmed retry skip this branch.
                        if (this.statusForced == false && order.Value.order_status == OrderStatus)
                        {
                            this.statusForced = true;
                            await MessageBox.Show(this.LabelOrderId + ": " + this.OrderIdSend, Loc.ByKey(this.LabelOrderQuestion, Config.MapStatusName(OrderStatus)) + "." + this.LabelAskContinue, MessageBoxTypes.Question, ChangeStatusOrderProcCallBack);
                        }
                        else
                        {
                            this.IsVerificationInfoVisible = true;

                            try
                            {
                                // Prints for the order_sn returned by the API and the new status.
                                // A print error is shown but does not undo the status change.
                                await printerManager.PrintDocumentsFromPanel(order.Value.order_sn, OrderStatus, true);
                                SoundHelper.Play(SoundType.Success);

                                await this.ChangeCallBack(CallBackTypes.Ok);
                            }
                            catch (Exception ex)
                            {
                                await MessageBox.Show(LabelErrorPrinting, ex.Message, MessageBoxTypes.Error, ChangeCallBack);
                            }
                        }
                    }
                }
            }
            else
            {
                await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + this.OrderIdSend, true);
                await MessageBox.Show(LabelError, response.errors.faultString ?? "", MessageBoxTypes.Error, ChangeCallBack);
            }
        }

        /// <summary>
        /// Photos need a loaded order, open verification and a camera reported by CrossMedia.
        /// </summary>
        bool CanExecuteTakePhoto()
        {
            return IsNotBusy && !string.IsNullOrEmpty(OrderId) && isVerificationOpen && CrossMedia.Current.IsCameraAvailable;
        }

        async Task TakePhotoProc()
        {
            if (!this.CanExecuteTakePhoto())
            {
                return;
            }

            this.IsBusy = true;

            try
            {
                // The camera helper calls OnCameraFinished with the picture bytes. Exceptions from
                // starting the camera are logged and shown.
                await this.cameraHelper.TakePictureWithRearCamera(OnCameraFinished);
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Uploads the picture to the order's documents under a name built from LabelPhotoFileName
        /// and the current OrderId. It sets IsBusy itself, because TakePhotoProc's finally may
        /// already have cleared it.
        /// </summary>
        public async Task OnCameraFinished(byte[] imgSource)
        {
            this.IsBusy = true;

            // Wysłanie zdjęcia zweryfikowanych towarów do dokumentów zamówienia
            await helper.SendProductsPackagePictureToOrdersImagesApi(helper.DocumentNr, imgSource, LabelPhotoFileName + " " + this.OrderId + " ");

            this.IsBusy = false;
        }

        /// <summary>
        /// Common end of the verification and status steps: it clears IsBusy and returns to the
        /// order entry, whatever answer was given.
        /// </summary>
        async Task ChangeCallBack(CallBackTypes callBack)
        {
            this.IsBusy = false;
            await this.OpenNextOrder();
        }

        /// <summary>
        /// On Ok it retries the status request, with statusForced already set to true. Any other
        /// answer skips the status change and returns to the order entry.
        /// </summary>
        async Task ChangeStatusOrderProcCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
            {
                try
                {
                    await ChangeStatusOrderProcPrivate();
                }
                catch (Exception ex)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                    await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error, ChangeCallBack);
                }
            }
            else
            {
                await ChangeCallBack(callBack);
            }
        }

        /// <summary>
        /// Stopping applies only to an open verification, so F1 does nothing on the order entry
        /// screen.
        /// </summary>
        public bool StopOrderCanExecute()
        {
            return IsNotBusy && this.IsVerificationOpen;
        }

        async Task StopOrderProc()
        {
            if (!StopOrderCanExecute())
            {
                return;
            }

            await MessageBox.Show(LabelQuestion, this.LabelStopQuestion, MessageBoxTypes.Question, StopOrderCallBack);
        }

        /// <summary>
        /// Only Ok abandons the order. Cancel leaves the verification and all entries as they were.
        /// Saved progress is not deleted here, so ChangeOrderIdCallBack can offer it again next
        /// time.
        /// </summary>
        async Task StopOrderCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
            {
                this.OrderId = string.Empty;
                await OpenNextOrder();
            }
        }

        async Task ProductListProc()
        {
            if (!this.CanExecute())
            {
                return;
            }

            IsBusy = true;

            // The product page binds to the same helper instance, so it shows live verification
            // state rather than a copy.
            await detailPage.Navigation.PushAsync(new OrderProductsPage
            {
                BindingContext = Helper
            }, Settings.WithAnimatePage);

            IsBusy = false;
        }

        async Task VerifyAllOneProductProc()
        {
            if (!this.CanExecute())
            {
                return;
            }

            // Marks the whole quantity of the product the helper lists first as verified, using
            // its code.
            await this.Helper.VerifyAllOneProductProc(this.Helper.FirstProductOnListBefore.Code);
        }

        /// <summary>
        /// Skipping is offered only while a serial number is being asked for.
        /// </summary>
        public bool NextProductCanExecute()
        {
            return IsNotBusy && this.IsVerificationOpen && this.IsSerialNumberOpen;
        }

        async Task NextProductProc()
        {
            if (!NextProductCanExecute())
            {
                return;
            }

            // The helper stops asking for serial numbers of the current product before the entries
            // reset for the next product code.
            this.Helper.StopAskSerialNumber();

            await this.NextProduct();

            OnPropertyChanged("Helper");
        }

        async Task ChangeProductProc()
        {
            if (!this.CanExecute())
            {
                return;
            }

            // Text that does not parse in the current culture becomes zero, so Helper.Verify
            // decides how to treat it instead of the parse throwing. For example, "2" gives 2 and
            // "abc" gives 0.
            if (!decimal.TryParse(this.ProductCount, out decimal productCount))
            {
                productCount = decimal.Zero;
            }

            // A null serial number marks this as a product-code step rather than a serial-number
            // step.
            var result = await Helper.Verify(this.ProductId, productCount, null);

            await this.Verify(result);
        }

        /// <summary>
        /// Maps each result of Helper.Verify to its follow-up. The progress results move focus on,
        /// and the error results show a message whose callback picks the entry to return to. An
        /// unlisted value throws NotImplementedException. Helper is raised afterwards so that
        /// counts and lists refresh.
        /// </summary>
        async Task Verify(OrderOperations verifyError)
        {
            switch (verifyError)
            {
                case OrderOperations.NextOrder:
                    await NextOrder();
                    break;
                case OrderOperations.NextProduct:
                    await NextProduct();
                    break;
                case OrderOperations.NextSerialNumber:
                    await NextSerialNumber();
                    break;
                case OrderOperations.QuantityToLess:
                    await QuantityToLess();
                    break;
                case OrderOperations.QuantityTooLarge:
                    await QuantityTooLarge();
                    break;
                case OrderOperations.QuantityUnitFraction:
                    await QuantityUnitFraction();
                    break;
                case OrderOperations.SerialNumberToLess:
                    await SerialNumberToLess();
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
                    throw new NotImplementedException();
            }

            OnPropertyChanged("Helper");
        }

        /// <summary>
        /// Quantity errors keep the product code and send focus back to the count entry through
        /// BackToQuantityCallBack.
        /// </summary>
        async Task QuantityToLess()
        {
            await MessageBox.Show(LabelError, this.LabelQuantityToLess(this.ProductId), MessageBoxTypes.Error, BackToQuantityCallBack);
        }

        async Task QuantityTooLarge()
        {
            await MessageBox.Show(LabelError, this.LabelQuantityTooLarge(this.ProductId), MessageBoxTypes.Error, BackToQuantityCallBack);
        }

        async Task QuantityUnitFraction()
        {
            await MessageBox.Show(LabelError, this.LabelQuantityUnitFraction(this.ProductId), MessageBoxTypes.Error, BackToQuantityCallBack);
        }

        async Task SerialNumberToLess()
        {
            // The missing count is the required quantity minus the serial numbers already
            // collected. For example, quantity 5 with 3 serials gives 2, shown as 2/5.
            decimal quantity = Helper.Product.quantity;
            decimal serialNumberMissing = quantity - Helper.Product.serial_numbers.Count();

            await MessageBox.Show(LabelError, this.LabelSerialNumberToLess(this.ProductId, serialNumberMissing.ToString(), quantity.ToString()), MessageBoxTypes.Error, BackToProductCallBack);
        }

        async Task SerialNumberTooMuch()
        {
            await MessageBox.Show(LabelError, this.LabelSerialNumberTooLarge(this.ProductId), MessageBoxTypes.Error, BackToProductCallBack);
        }

        /// <summary>
        /// A wrong serial number keeps the product and asks for a serial again through
        /// SerialNumberCallBack.
        /// </summary>
        async Task SerialNumberDifference()
        {
            await MessageBox.Show(LabelError, this.LabelSerialNumberDifference, MessageBoxTypes.Error, SerialNumberCallBack);
        }

        async Task ProductNotFound()
        {
            await MessageBox.Show(LabelError, this.LabelProductNotFound(ProductId, OrderId), MessageBoxTypes.Error, BackToProductCallBack);
        }

        /// <summary>
        /// Clears the product entries and closes verification, so the order entry is focused and
        /// OpenOrderCanExecute can pass again. OrderId itself is cleared by the callers.
        /// </summary>
        async Task OpenNextOrder()
        {
            this.ProductId = string.Empty;
            this.ProductCount = "1";
            this.SerialNumber = string.Empty;
            this.IsVerificationOpen = false;
            this.IsSerialNumberOpen = false;

            await this.EntryFocus("OrderId");
        }

        /// <summary>
        /// The status step runs only when the verification was accepted; otherwise the order stays
        /// open for another attempt.
        /// </summary>
        async Task NextOrder()
        {
            if (await this.SendOrderVerifyProc())
            {
                await this.ChangeStatusOrderProc();
            }
        }

        /// <summary>
        /// Resets the product entries, with the count back to "1", keeps verification open and
        /// focuses the product code entry.
        /// </summary>
        async Task NextProduct()
        {
            this.ProductId = string.Empty;
            this.ProductCount = "1";
            this.SerialNumber = string.Empty;
            this.IsVerificationOpen = true;
            this.IsSerialNumberOpen = false;

            await this.EntryFocus("ProductId");
        }

        /// <summary>
        /// Keeps the product code and count, so the next serial number is checked against the same
        /// product.
        /// </summary>
        async Task NextSerialNumber()
        {
            this.SerialNumber = string.Empty;
            this.IsSerialNumberOpen = true;

            await this.EntryFocus("SerialNumber");
        }

        async Task ChangeSerialNumberProc()
        {
            if (!this.CanExecute())
            {
                return;
            }

            // Uses the same parsing as ChangeProductProc, so an unparsable count becomes zero here
            // too.
            if (!decimal.TryParse(this.ProductCount, out decimal productCount))
            {
                productCount = decimal.Zero;
            }

            var verifyError = await Helper.Verify(this.ProductId, productCount, this.SerialNumber);

            await this.Verify(verifyError);
        }

        /// <summary>
        /// Closes every path of OpenOrderProc and is the only place where IsBusy is cleared for it.
        /// On Ok it offers to resume saved progress when the helper reports some; otherwise it
        /// starts product entry. Any other answer clears the order and returns to the order entry.
        /// </summary>
        protected override async Task ChangeOrderIdCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
            {
                // Helper is null when the order failed to load, so the saved-progress check is
                // skipped in that case.
                if (Helper != null && await Helper.CheckVerifySave())
                {
                    await MessageBox.Show(LabelOrderId + ": " + OrderId, LabelVerifyOrderIsSave + LabelAskContinue, MessageBoxTypes.Question, VerifySaveCallBack);
                }
                else
                {
                    await this.NextProduct();
                }
            }
            else
            {
                this.OrderId = string.Empty;
                await OpenNextOrder();
            }
            IsBusy = false;
        }

        /// <summary>
        /// Ok restores the saved verification into the helper. Any other answer deletes it, so
        /// product entry starts fresh in either case.
        /// </summary>
        async Task VerifySaveCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
            {
                Helper.RestoreVerifyOrder();
            }
            else
            {
                await Helper.DeleteVerifySave();
            }

            await this.NextProduct();
            OnPropertyChanged("Helper");
        }

        /// <summary>
        /// Keeps the count but clears the product code and serial, so the user scans the product
        /// again with the same quantity.
        /// </summary>
        async Task BackToProductCallBack(CallBackTypes callBack)
        {
            this.ProductId = string.Empty;
            this.SerialNumber = string.Empty;
            this.IsVerificationOpen = true;
            this.IsSerialNumberOpen = false;

            await this.EntryFocus("ProductId");
        }

        /// <summary>
        /// Keeps the product code and clears only the serial, so the user corrects just the count.
        /// </summary>
        async Task BackToQuantityCallBack(CallBackTypes callBack)
        {
            this.SerialNumber = string.Empty;
            this.IsVerificationOpen = true;
            this.IsSerialNumberOpen = false;

            await this.EntryFocus("ProductCount");
        }

        async Task SerialNumberCallBack(CallBackTypes callBack)
        {
            await this.NextSerialNumber();
        }

        async Task ScanningOrderProc()
        {
            if (!this.ScanningCanExecute())
            {
                return;
            }

            // The scanner page reports its result through ScanningFinish, and that result goes
            // straight into opening the order.
            var viewModel = new ScannerViewModel
            {
                // Jeżeli zeskanujemy kod kreskowy wówczas automatycznie pobierane jest dalsze zamówienie w VerifyOrderViewModel
                ScanningFinish = this.ScanningOrderFinish
            };

            var page = new ScannerPage
            {
                BindingContext = viewModel
            };

            await detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);
        }

        /// <summary>
        /// Closes the scanner modal first. An empty result means nothing was scanned, so the screen
        /// stays as it was. Otherwise the code is entered and the order opened on the UI thread,
        /// because the result may arrive from another thread.
        /// </summary>
        async Task ScanningOrderFinish(string result)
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
                this.OrderId = result;
                await this.OpenOrderProc();
            });
        }


        async Task ScanningProductProc()
        {
            if (!this.ScanningCanExecute())
            {
                return;
            }

            var viewModel = new ScannerViewModel
            {
                ScanningFinish = ScanningProductFinish
            };

            var page = new ScannerPage
            {
                BindingContext = viewModel
            };

            await detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);
        }

        /// <summary>
        /// Like ScanningOrderFinish, but the scanned code is verified at once as a product code
        /// through ChangeProductProc.
        /// </summary>
        async Task ScanningProductFinish(string result)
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
                this.ProductId = result;
                await this.ChangeProductProc();
            });
        }

        async Task ScanningSerialNumberProc()
        {
            if (!this.ScanningCanExecute())
            {
                return;
            }

            var viewModel = new ScannerViewModel
            {
                ScanningFinish = this.ScanningSerialNumberFinish
            };

            var page = new ScannerPage
            {
                BindingContext = viewModel
            };

            await detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);

        }

        /// <summary>
        /// Like ScanningOrderFinish, but the scanned code is verified at once as a serial number
        /// through ChangeSerialNumberProc.
        /// </summary>
        async Task ScanningSerialNumberFinish(string result)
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
                this.SerialNumber = result;
                await this.ChangeSerialNumberProc();
            });
        }

        /// <summary>
        /// Forwards the helper's own change notice as a Helper property change, so bindings to it
        /// refresh.
        /// </summary>
        void Helper_OrderHelperChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("Helper");
        }

        /// <summary>
        /// Stores the page used for focusing entries and focuses the entry that matches the current
        /// state. If an order code is entered, it tries to reopen the order. OpenOrderProc returns
        /// at once while verification is open, so only an order that is not being verified is
        /// reloaded.
        /// </summary>
        async Task AppearingProc(ContentPage page)
        {
            Page = page;

            if (Page == null)
            {
                return;
            }

            if (IsVerificationOpen)
            {
                await EntryFocus("ProductId");
            }
            else
            {
                await EntryFocus("OrderId");
            }

            if (!string.IsNullOrEmpty(OrderId))
            {
                // W tym przypadku następuje ponowne pobranie zamówienia
                await OpenOrderProc();
            }
        }

        bool CanExecuteMoreOptions()
        {
            return IsNotBusy && !string.IsNullOrEmpty(this.OrderId) && this.isVerificationOpen;
        }

        /// <summary>
        /// Uses the same guard as the options menu, so the photo-picking action is available under
        /// the same conditions.
        /// </summary>
        protected override bool CanExecuteGetPhoto()
        {
            return IsNotBusy && !string.IsNullOrEmpty(this.OrderId) && this.isVerificationOpen;
        }

        async Task MoreOptionsProc()
        {
            if (!CanExecuteMoreOptions())
            {
                return;
            }

            // IsBusy stays raised while the popup is shown, so no other command runs until the
            // popup's callback answers.
            IsBusy = true;

            await PopupNavigation.Instance.PushAsync(new VerifyOrderOptions
            {
                BindingContext = new VerifyOrderOptionsViewModel
                {
                    Title = this.LabelMoreOptionsQuestion,
                    CallBack = MoreOptionsProcCallBack
                }
            }, Settings.WithAnimatePage);
        }

        /// <summary>
        /// IsBusy is cleared first, because the photo actions check IsNotBusy before doing
        /// anything.
        /// </summary>
        async Task MoreOptionsProcCallBack(VerifyOrderOptionsCallBackTypes callBackType)
        {
            IsBusy = false;

            if (callBackType == VerifyOrderOptionsCallBackTypes.TakePhoto)
            {
                await TakePhotoProc();
            }
            else if (callBackType == VerifyOrderOptionsCallBackTypes.GetPhoto)
            {
                // The picture is picked for the helper's DocumentNr of the loaded order.
                await GetPhotoProc(Helper.DocumentNr);
            }
            else
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Maps F1 to stop, F2 to the product list, F3 to the options and F4 to skip the product,
        /// unless Config.DisabledFunctionKeys is set. Each handler checks its own guard, and the
        /// base handler always runs afterwards.
        /// </summary>
        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                {
                    await StopOrderProc();
                }
                else if (e.Key == Keys.F2)
                {
                    await ProductListProc();
                }
                else if (e.Key == Keys.F3)
                {
                    await MoreOptionsProc();
                }
                else if (e.Key == Keys.F4)
                {
                    await NextProductProc();
                }
            }

            await base.OnKeyPress(e);
        }
    }
}
