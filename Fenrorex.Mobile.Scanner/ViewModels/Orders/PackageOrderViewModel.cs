/*
 * An order is opened by typing or scanning its code, or by choosing it from OrdersPacked.
 * OpenOrderProc checks it against the panel and builds an OrdersHelper, which holds the order's
 * lines and counts what has been packed. Each product scan goes through ChangeProductProc to
 * Helper.Packed, and the result picks the next product, the end of the order, or an error that
 * returns focus to the field at fault. The helper can also call NextOrder, NextProduct and
 * SetIsBusy through delegates wired when the order opens. Every finished, stopped or failed order
 * ends in ChangeCallBack, which clears the order code and returns to the order field and the list.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views;
using Fenrorex.Mobile.Scanner.Views.Orders;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    /// <summary>
    /// View model for packing orders: the staff member scans an order or picks it from the list of
    /// orders to pack, then scans the products being packed. The packed amounts go to the panel
    /// at any time on request, and when everything is packed the order gets the status chosen in
    /// the settings and its documents are printed.
    /// </summary>
    public class PackageOrderViewModel : BaseOrderViewModel
    {
        /// <summary>
        /// Copy of OrderId taken when an order is opened; all requests and messages for the open
        /// order use this value.
        /// </summary>
        string orderIdSend = string.Empty;
        /// <summary>
        /// Quantity field as text, reset to 1 for each new product and parsed in ChangeProductProc.
        /// </summary>
        string productCount = "1";
        string productId = string.Empty;
        bool isPackingOpen;
        /// <summary>
        /// Set once the staff member confirms giving an order a status it already has. NextOrder
        /// resets it, so each order starts with an unforced request.
        /// </summary>
        bool statusForced;
        SetOrderStatuses status;
        /// <summary>
        /// Null until an order has passed every check in OpenOrderProc; ChangeOrderIdCallBack uses
        /// that null to tell a failed opening from a successful one.
        /// </summary>
        OrdersHelper helper;
        /// <summary>
        /// Filled by LoadOrdersPackedProc; left as it was when loading fails or is skipped.
        /// </summary>
        List<GetOrdersPackedResult> ordersPacked;
        GetOrdersPackedResult selectedOrder;

        #region Labels

        public string LabelOrderId => Loc.ByKeyDefault("KodZamowienia", "Kod zamówienia") + " " + Loc.ByKeyDefault("lubNumerPaczki", "lub numer paczki");
        public string LabelProductId => Loc.ByKeyDefault("KodTowaru", "Kod towaru");
        public string LabelProductCount => Loc.ByKeyDefault("Liczba", "Liczba");
        public string LabelAllProductCount => Loc.ByKeyDefault("WTymUnikalnychSKU", "W tym unikalnych SKU");
        public string LabelAllProductQuantity => Loc.ByKeyDefault("SumaSKU", "Suma SKU");
        public string LabelStatsTitle => Loc.ByKeyDefault("Statystyki", "Statystyki") + " (" + Loc.ByKeyDefault("spakowanych", "spakowanych") + " / " + Loc.ByKeyDefault("wszystkich", "wszystkich") + "):";
        public string LabelNextProductToPack => Loc.ByKeyDefault("TowarDoSpakowania", "Towar do spakowania");
        /// <summary>
        /// The four packing actions show the key that OnKeyPress maps to them: F1 stop, F2 product
        /// list, F3 options, F4 send.
        /// </summary>
        public string LabelStopOrder => Loc.ByKeyDefault("PrzerwijPakowanie", "Przerwij pakowanie") + FunctionKey(Keys.F1);
        public string LabelProductList => Loc.ByKeyDefault("ListaTowarow", "Lista towarow") + FunctionKey(Keys.F2);
        public string LabelOptions => Loc.ByKeyDefault("OpcjeDodatkowe", "Opcje dodatkowe") + FunctionKey(Keys.F3);
        public string LabelSendResult => Loc.ByKeyDefault("PrzeslijWynikiPakowania", "Prześlij wyniki pakowania") + FunctionKey(Keys.F4);
        public string LabelOrderList => Loc.ByKeyDefault("ZamowieniaDoSpakowania", "Zamówienia do spakowania");
        public string LabelOrderNumber => Loc.ByKeyDefault("NrZamowienia", "Nr zamówienia");
        public string LabelPersonPacking => Loc.ByKeyDefault("Pakujacy", "Pakujący");
        /// <summary>
        /// LabelChanged1 and LabelChanged2 carry a trailing and a leading space, so they read as
        /// one sentence when joined around an order number.
        /// </summary>
        public string LabelChanged1 => Loc.ByKeyDefault("ZamowienieNr", "Zamówienie nr") + " ";
        public string LabelChanged2 => " " + Loc.ByKeyDefault("zostaloSpakowane", "zostało spakowane");
        public string LabelMoreOptionsQuestion => Loc.ByKeyDefault("CoChceszZrobic", "Co chcesz zrobić");
        public string LabelStopQuestion => Loc.ByKeyDefault("CzyNaPewnoChceszPrzerwacPakowanie", "Czy na pewno chcesz przerwać pakowanie") + "?";
        public string LabelSendQuestion => Loc.ByKeyDefault("CzyNaPewnoChceszPrzeslacDotychczasoweWynikiPakowania", "Czy na pewno chcesz przesłać dotychczasowe wyniki pakowania") + "?";
        public string LabelPhotoFileName => Loc.ByKeyDefault("ZdjecieDokumentujaceSpakowaneTowaryDlaZamowienia", "Zdjęcie dokumentujące spakowane towary dla zamówienia");
        /// <summary>
        /// Begins with two line breaks, so it stands as a separate paragraph when appended to a
        /// question.
        /// </summary>
        public string LabelAskContinue => Environment.NewLine + Environment.NewLine + Loc.ByKeyDefault("Kontynuowac", "Kontynuować") + "?";

        /// <summary>
        /// Resource key, formatted later with Loc.ByKey and the status name.
        /// </summary>
        public string LabelOrderQuestion => "ZwrocUwageZeZamowienieMaJuzStatusXPrzedWeryfikacja";

        public string LabelProductsEmpty => Loc.ByKeyDefault("NieMozeszSpakowacZamowieniaKtoreNieZawieraZadnychTowarow", "Nie możesz spakować zamówienia, które nie zawiera żadnych towarów") + ".";
        public string LabelProductsError => Loc.ByKeyDefault("NastepujacePozycjeZZamowieniaPowodujaBledy", "Następujące pozycje z zamówienia powodują błędy") + ": ";
        /// <summary>
        /// These labels use Loc.ByKey with arguments and have no default text, unlike the labels
        /// above.
        /// </summary>
        public string LabelOtherStock(string orderId) => Loc.ByKey("NieMozeszSpakowacZamowieniaNrXPoniewazPochodziOnoZInnegoMagazynuNizTenNaKtorymPracujesz", orderId) + ".";
        public string LabelOtherStockProducts(string orderId) => Loc.ByKey("NieMozeszSpakowacZamowieniaNrXPoniewazNiektoreTowaryNieZostalyPrzesunieteNaMagazynZKtoregoJestRealizowaneZamowienie", orderId) + ".";
        public string LabelProductNotFound(string productId, string orderId) => Loc.ByKey("TowarOKodzieXNieZostalOdnalezionyWZamowieniuNrX", productId, orderId) + ".";
        public string LabelQuantityToLess(string productId) => Loc.ByKey("ZostalaPodanaZbytMalaLiczbaSztukDlaTowaruOKodzieX", productId) + ".";
        public string LabelQuantityTooLarge(string productId) => Loc.ByKey("PodanaLiczbaPrzekraczaLiczbeTowaruOKodzieXWZamowieniu", productId) + ".";
        public string LabelQuantityUnitFraction(string productId) => Loc.ByKey("TowarOKodzieXMaPrzypisanaNiepodzielnaJednostkeMiaryKtoraNieDopuszczaLiczbDziesietnychWPoluLiczba", productId) + ".";

        #endregion

        #region Properties

        /// <summary>
        /// Status given to an order once all of its products are packed.
        /// </summary>
        public SetOrderStatuses Status
        {
            get => status;
            set => SetProperty(ref status, value);
        }

        public string OrderIdSend
        {
            get => orderIdSend;
            set => SetProperty(ref orderIdSend, value);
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

        public bool IsPackingOpen
        {
            get => isPackingOpen;
            set
            {
                // The order list's visibility depends on this flag, so its change is raised here
                // as well.
                SetProperty(ref isPackingOpen, value);
                OnPropertyChanged(nameof(IsOrderListVisible));
            }
        }

        public OrdersHelper Helper
        {
            get => helper;
            set => SetProperty(ref helper, value);
        }

        public List<GetOrdersPackedResult> OrdersPacked
        {
            get => ordersPacked;
            set => SetProperty(ref ordersPacked, value);
        }

        public GetOrdersPackedResult SelectedOrder
        {
            get => selectedOrder;
            set => SetProperty(ref selectedOrder, value);
        }

        /// <summary>
        /// The list is hidden whenever an order is being packed, and at all times when the settings
        /// hide the package list.
        /// </summary>
        public bool IsOrderListVisible => !Config.HidePackageList && !IsPackingOpen;

        #endregion

        #region Commands

        CommandAsync<ContentPage> appearingCommand;
        CommandAsync openOrderCommand;
        CommandAsync orderSelectedCommand;
        CommandAsync changeProductCommand;
        CommandAsync stopOrderCommand;
        CommandAsync productListCommand;
        CommandAsync moreOptionsCommand;
        CommandAsync sendResultCommand;
        CommandAsync scanningOrderCommand;
        CommandAsync scanningProductCommand;

        /// <summary>
        /// Each command is built the first time it is read. The guard depends on the stage:
        /// OpenOrderCanExecute before packing, PackingCanExecute during packing, and
        /// ScanningCanExecute for the camera scanner.
        /// </summary>
        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync<ContentPage>(AppearingProc, CanExecute));

        public ICommand OpenOrderCommand => openOrderCommand ?? (openOrderCommand = new CommandAsync(OpenOrderProc, OpenOrderCanExecute));

        public ICommand OrderSelectedCommand => orderSelectedCommand ?? (orderSelectedCommand = new CommandAsync(OrderSelectedProc, CanExecute));

        public ICommand ChangeProductCommand => changeProductCommand ?? (changeProductCommand = new CommandAsync(ChangeProductProc, CanExecute));

        public ICommand StopOrderCommand => stopOrderCommand ?? (stopOrderCommand = new CommandAsync(StopOrderProc, PackingCanExecute));

        public ICommand ProductListCommand => productListCommand ?? (productListCommand = new CommandAsync(ProductListProc, PackingCanExecute));

        public ICommand MoreOptionsCommand => moreOptionsCommand ?? (moreOptionsCommand = new CommandAsync(MoreOptionsProc, PackingCanExecute));

        public ICommand SendResultCommand => sendResultCommand ?? (sendResultCommand = new CommandAsync(SendResultProc, PackingCanExecute));

        public ICommand ScanningOrderCommand => scanningOrderCommand ?? (scanningOrderCommand = new CommandAsync(ScanningOrderProc, ScanningCanExecute));

        public ICommand ScanningProductCommand => scanningProductCommand ?? (scanningProductCommand = new CommandAsync(ScanningProductProc, ScanningCanExecute));

        #endregion

        public bool OpenOrderCanExecute()
        {
            // Opening requires a typed code and no order in progress, so a second order cannot be
            // opened over the current one.
            return IsNotBusy && !string.IsNullOrEmpty(OrderId) && !IsPackingOpen;
        }

        public bool PackingCanExecute()
        {
            return IsNotBusy && IsPackingOpen;
        }

        protected override bool CanExecuteGetPhoto()
        {
            // Photos can be fetched only while packing and while an order code is present.
            return PackingCanExecute() && !string.IsNullOrEmpty(OrderId);
        }

        ScannerApi CreateScannerApi()
        {
            // A new ScannerApi is built from the current Config for every request, so changed
            // credentials apply from the next call on.
            return new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));
        }

        /// <summary>
        /// Fetches the order's lines, checks that they belong to this warehouse and marks the
        /// current user as the person packing the order.
        /// </summary>
        async Task OpenOrderProc()
        {
            if (!OpenOrderCanExecute())
                return;

            // The code is copied before the first await, so every request below uses the code as
            // it was when opening began.
            OrderIdSend = OrderId;
            // Cleared first, so any failure before the helper is built sends ChangeOrderIdCallBack
            // down its reset branch.
            Helper = null;
            try
            {
                // Every message-box path ends in ChangeOrderIdCallBack, which clears IsBusy.
                IsBusy = true;

                var service = CreateScannerApi();
                var response = await service.GetOrderProducts(new GetOrderProductsRequest
                {
                    @params = new GetOrderProductsParams { order_code = OrderIdSend }
                });

                // A faultCode above zero marks an error reported by the server. When errors is
                // null, the lifted comparison is false.
                if (response.errors?.faultCode > 0)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + OrderIdSend, true);
                    await MessageBox.Show(LabelError, response.errors.faultString ?? "", MessageBoxTypes.Error, ChangeOrderIdCallBack);
                    return;
                }

                // A missing result or an empty order_sn is reported with LabelEmpty.
                if (string.IsNullOrEmpty(response.result?.order_sn))
                {
                    await MessageBox.Show(LabelError, LabelEmpty ?? "", MessageBoxTypes.Error, ChangeOrderIdCallBack);
                    return;
                }

                // The comparison is made as strings: Config.StockId is converted with ToString, so
                // a stock id of 3 matches only the text "3".
                if (response.result.stock_id != Config.StockId.ToString())
                {
                    await MessageBox.Show(LabelError, LabelOtherStock(OrderIdSend), MessageBoxTypes.Error, ChangeOrderIdCallBack);
                    return;
                }

                if (response.result.products == null || !response.result.products.Any())
                {
                    // An order with no lines cannot be packed and is refused before anything is
                    // written to the panel.
                    await MessageBox.Show(LabelError, LabelProductsEmpty, MessageBoxTypes.Error, ChangeOrderIdCallBack);
                    return;
                }

                // CheckProductsStocks returns the offending lines, and they are listed one per
                // line under the error text.
                var otherStockProducts = OrdersHelper.CheckProductsStocks(response.result.products, Config.StockId);
                if (otherStockProducts.Count > 0)
                {
                    await MessageBox.Show(LabelError, LabelOtherStockProducts(OrderIdSend) + Environment.NewLine + Environment.NewLine + LabelProductsError + Environment.NewLine + string.Join(Environment.NewLine, otherStockProducts), MessageBoxTypes.Error, ChangeOrderIdCallBack);
                    return;
                }

                // The current user is recorded as the person packing only after all checks above
                // have passed.
                var personResponse = await service.SetPersonPacking(new SetPersonPackingRequest
                {
                    @params = new SetPersonPackingParams { person_packing = Config.User, order_sn = response.result.order_sn }
                });

                if (personResponse.errors?.faultCode > 0)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, personResponse.errors.faultString + " - " + OrderIdSend, true);
                    await MessageBox.Show(LabelError, personResponse.errors.faultString ?? "", MessageBoxTypes.Error, ChangeOrderIdCallBack);
                    return;
                }

                // The helper is keyed by order_sn from the server, since the code scanned may be a
                // parcel number.
                Helper = new OrdersHelper(response.result.order_sn, response.result.products, HelpId, SaveStateTypes.Package);
                await Helper.Init();

                Helper.OrderHelperChanged += Helper_OrderHelperChanged;
                // With these delegates the helper can drive the same flow as ChangeProductProc:
                // finishing the order, moving to the next product, or setting IsBusy on this view
                // model.
                Helper.AllProductsProcessingDelegate = NextOrder;
                Helper.NextProductProcessingDelegate = NextProduct;
                Helper.IsBusyParentDelegate = SetIsBusy;

                // Raised explicitly because the setter's notification came before Init and before
                // the handlers were attached.
                OnPropertyChanged(nameof(Helper));

                // If the order already has the target status, the staff member must confirm. Ok
                // continues packing, and any other answer returns to the order field through
                // ChangeOrderIdCallBack.
                if (Status == response.result.status)
                {
                    await MessageBox.Show(LabelOrderId + ": " + OrderIdSend, Loc.ByKey(LabelOrderQuestion, Config.MapStatusName(Status)) + "." + LabelAskContinue, MessageBoxTypes.Question, ChangeOrderIdCallBack);
                }
                else
                {
                    await ChangeOrderIdCallBack(CallBackTypes.Ok);
                }
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error, ChangeOrderIdCallBack);
            }
        }

        protected override async Task ChangeOrderIdCallBack(CallBackTypes callBack)
        {
            // Only Ok with a built helper continues. Error messages end here too, because before
            // the helper is built Helper is null.
            if (callBack == CallBackTypes.Ok && Helper != null)
            {
                IsBusy = false;
                // Products may all have been set aside already, in which case the order is done.
                if (Helper.AllProductsPacked)
                    await NextOrder();
                else
                    await NextProduct();
            }
            else
            {
                IsBusy = false;
                OrderId = string.Empty;
                await OpenNextOrder();
            }
        }

        async Task OrderSelectedProc()
        {
            if (SelectedOrder == null || !CanExecute())
                return;

            // order_number is converted with ToString, so a chosen row goes through exactly the
            // same checks as a typed code.
            OrderId = SelectedOrder.order_number.ToString();
            // The selection is cleared before opening, so the list shows no chosen row while
            // packing.
            SelectedOrder = null;
            await OpenOrderProc();
        }

        async Task ChangeProductProc()
        {
            if (!CanExecute())
                return;

            // Text that is not a number counts as zero, which the helper rejects as too few.
            if (!decimal.TryParse(ProductCount, out decimal count))
                count = decimal.Zero;

            // Packed checks the amount, records it and returns the next step.
            switch (await Helper.Packed(ProductId, count))
            {
                case OrderOperations.NextOrder:
                    await NextOrder();
                    break;
                case OrderOperations.NextProduct:
                    await NextProduct();
                    break;
                // Quantity errors keep the product code and send focus back to the count field. A
                // product not found clears the code instead.
                case OrderOperations.QuantityToLess:
                    await MessageBox.Show(LabelError, LabelQuantityToLess(ProductId), MessageBoxTypes.Error, BackToQuantityCallBack);
                    break;
                case OrderOperations.QuantityTooLarge:
                    await MessageBox.Show(LabelError, LabelQuantityTooLarge(ProductId), MessageBoxTypes.Error, BackToQuantityCallBack);
                    break;
                case OrderOperations.QuantityUnitFraction:
                    await MessageBox.Show(LabelError, LabelQuantityUnitFraction(ProductId), MessageBoxTypes.Error, BackToQuantityCallBack);
                    break;
                // Any result not listed above is reported as a product not found in this order.
                default:
                    await MessageBox.Show(LabelError, LabelProductNotFound(ProductId, OrderIdSend), MessageBoxTypes.Error, BackToProductCallBack);
                    break;
            }

            // Raised after every outcome, so values bound to the helper refresh.
            OnPropertyChanged(nameof(Helper));
        }

        /// <summary>
        /// Sends the amounts packed so far to the panel: everything that is left when
        /// packedAllProducts is set, or a reset of the packed amounts when resetProducts is set.
        /// </summary>
        async Task<bool> SendPackedProc(bool packedAllProducts, bool resetProducts = false)
        {
            try
            {
                IsBusy = true;

                // The helper builds the lines to send from DocumentNr and the two flags. Beyond
                // the error, the response is not read.
                var response = await CreateScannerApi().IncrementAside(new IncrementAsideRequest
                {
                    products = Helper.GetIncrementalAsideProducts(Helper.DocumentNr, packedAllProducts, resetProducts)
                });

                if (response.errors?.faultCode > 0)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + OrderIdSend, true);
                    await MessageBox.Show(LabelError, response.errors.faultString ?? "", MessageBoxTypes.Error);
                    // On a fault the message box has no callback, so the caller simply stops and
                    // the order stays open.
                    return false;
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
                // Clears IsBusy on every path, including the early returns after an error or an
                // exception.
                IsBusy = false;
            }

            return true;
        }

        /// <summary>
        /// All products are packed: the packed amounts are sent, then the order status is changed.
        /// </summary>
        async Task NextOrder()
        {
            // If the send fails, the order is left open for packing and its status is not touched.
            if (await SendPackedProc(true))
            {
                statusForced = false;
                await ChangeStatusOrderProc();
            }
        }

        async Task ChangeStatusOrderProc()
        {
            try
            {
                IsBusy = true;

                // One order is sent per request, addressed by the code typed or scanned.
                var response = await CreateScannerApi().SetOrderStatus(new SetOrderStatusRequest
                {
                    @params = new SetOrderStatusParams
                    {
                        orders = new List<SetOrderStatusOrder>
                        {
                            new SetOrderStatusOrder { order_code = OrderIdSend, order_status = Status, order_status_forced = statusForced }
                        }
                    }
                });

                if (response.errors?.faultCode > 0)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + OrderIdSend, true);
                    // Errors from the status change end the order on the screen through
                    // ChangeCallBack, even though its amounts have already been sent.
                    await MessageBox.Show(LabelError, response.errors.faultString ?? "", MessageBoxTypes.Error, ChangeCallBack);
                    return;
                }

                if (response.result?.orders == null || !response.result.orders.Any())
                {
                    await MessageBox.Show(LabelError, LabelEmpty ?? "", MessageBoxTypes.Error, ChangeCallBack);
                    return;
                }

                // Only the value of the first entry is read, since the request carries a single
                // order.
                var order = response.result.orders.First().Value;
                // This per-order fault is separate from the request-level errors checked above.
                if (order.faultCode != 0)
                {
                    await MessageBox.Show(LabelError, order.faultString ?? "", MessageBoxTypes.Error, ChangeCallBack);
                    return;
                }

                // The first unforced attempt reports an order that already has the status; the
                // staff member confirms, and the request is sent again forced.
                if (!statusForced && order.order_status == Status)
                {
                    // Set before asking, so that after confirmation the retry sends
                    // order_status_forced as true and skips this question.
                    statusForced = true;
                    await MessageBox.Show(LabelOrderId + ": " + OrderIdSend, Loc.ByKey(LabelOrderQuestion, Config.MapStatusName(Status)) + "." + LabelAskContinue, MessageBoxTypes.Question, ChangeStatusOrderProcCallBack);
                    return;
                }

                // Printing has its own catch, so that after the status has been changed a printer
                // failure is reported as a printing error, not a connection error.
                IsVerificationInfoVisible = true;
                try
                {
                    // Documents are printed by the order_sn from the response, not by the code
                    // that was typed.
                    await printerManager.PrintDocumentsFromPanel(order.order_sn, PrinterScenario.packing, "order");
                    SoundHelper.Play(SoundType.Success);
                    await ChangeCallBack(CallBackTypes.Ok);
                }
                catch (Exception ex)
                {
                    await MessageBox.Show(LabelErrorPrinting, ex.Message, MessageBoxTypes.Error, ChangeCallBack);
                }
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error, ChangeCallBack);
            }
        }

        async Task ChangeStatusOrderProcCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
                await ChangeStatusOrderProc();
            else
                await ChangeCallBack(callBack);
        }

        /// <summary>
        /// Ends the order on the screen, whether it was finished or not.
        /// </summary>
        async Task ChangeCallBack(CallBackTypes callBack)
        {
            // The argument is not read. Only the screen's state is reset; nothing already sent to
            // the panel is undone.
            IsBusy = false;
            OrderId = string.Empty;
            await OpenNextOrder();
        }

        async Task SendResultProc()
        {
            if (!PackingCanExecute())
                return;

            await MessageBox.Show(LabelQuestion, LabelSendQuestion, MessageBoxTypes.Question, SendResultCallBack);
        }

        async Task SendResultCallBack(CallBackTypes callBack)
        {
            if (callBack != CallBackTypes.Ok)
                return;

            // When everything is already packed, sending is the same as finishing, so the status
            // change and printing follow.
            if (Helper.AllProductsPacked)
            {
                await NextOrder();
            }
            else if (await SendPackedProc(false))
            {
                SoundHelper.Play(SoundType.Success);
                await ChangeCallBack(CallBackTypes.Ok);
            }
        }

        async Task StopOrderProc()
        {
            if (!PackingCanExecute())
                return;

            await MessageBox.Show(LabelQuestion, LabelStopQuestion, MessageBoxTypes.Question, StopOrderCallBack);
        }

        async Task StopOrderCallBack(CallBackTypes callBack)
        {
            // Stopping sends nothing to the panel from here; it only resets the screen.
            if (callBack == CallBackTypes.Ok)
                await ChangeCallBack(callBack);
        }

        async Task ProductListProc()
        {
            if (!PackingCanExecute())
                return;

            IsBusy = true;
            // Packing the last product from the list closes the list page again.
            Helper.IsMainPage = false;
            await detailPage.Navigation.PushAsync(new OrderProductsPage { BindingContext = Helper }, Settings.WithAnimatePage);
            // Cleared once the push has completed, not when the list page closes.
            IsBusy = false;
        }

        async Task MoreOptionsProc()
        {
            if (!PackingCanExecute())
                return;

            // Cleared in MoreOptionsProcCallBack once the popup is closed.
            IsBusy = true;

            // The popup's view model reports the choice through MoreOptionsProcCallBack.
            await PopupNavigation.Instance.PushAsync(new PackageOrderOptions
            {
                BindingContext = new PackageOrderOptionsViewModel
                {
                    Title = LabelMoreOptionsQuestion,
                    CallBack = MoreOptionsProcCallBack
                }
            }, Settings.WithAnimatePage);
        }

        async Task MoreOptionsProcCallBack(PackageOrderOptionsCallBackTypes callBackType)
        {
            IsBusy = false;

            switch (callBackType)
            {
                case PackageOrderOptionsCallBackTypes.TakePhoto:
                    await TakePhotoProc();
                    break;
                case PackageOrderOptionsCallBackTypes.GetPhoto:
                    await GetPhotoProc(Helper.DocumentNr);
                    break;
                // The order is finished whatever has been scanned: all remaining amounts are sent
                // as packed, then the status is changed.
                case PackageOrderOptionsCallBackTypes.MarkAsPacked:
                    await NextOrder();
                    break;
                case PackageOrderOptionsCallBackTypes.MarkAsUnpacked:
                    // The panel forgets what was set aside, so the order is read again from it.
                    if (await SendPackedProc(false, true))
                    {
                        // Clearing the flag lets OpenOrderCanExecute pass, so the same OrderId is
                        // reopened from the panel's data.
                        IsPackingOpen = false;
                        await OpenOrderProc();
                    }
                    break;
            }
        }

        bool CanExecuteTakePhoto()
        {
            // The media plugin must also report a camera.
            return PackingCanExecute() && !string.IsNullOrEmpty(OrderId) && CrossMedia.Current.IsCameraAvailable;
        }

        async Task TakePhotoProc()
        {
            if (!CanExecuteTakePhoto())
                return;

            try
            {
                // OnCameraFinished receives the image bytes once a picture has been taken.
                await cameraHelper.TakePictureWithRearCamera(OnCameraFinished);
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error);
            }
        }

        async Task OnCameraFinished(byte[] imgSource)
        {
            IsBusy = true;
            // The picture is sent under the order's DocumentNr, and its name is the label, the
            // order code and a trailing space.
            await Helper.SendProductsPackagePictureToOrdersImagesApi(Helper.DocumentNr, imgSource, LabelPhotoFileName + " " + OrderId + " ");
            IsBusy = false;
        }

        async Task OpenNextOrder()
        {
            // Product fields go back to their defaults and packing is closed, which shows the
            // order list again unless it is hidden.
            ProductId = string.Empty;
            ProductCount = "1";
            IsPackingOpen = false;

            await EntryFocus(nameof(OrderId));
            // The list is refreshed after focus moves, so a slow or failed load does not hold up
            // scanning the next code.
            await LoadOrdersPackedProc();
        }

        async Task NextProduct()
        {
            ProductId = string.Empty;
            ProductCount = "1";
            // Packing stays open with the default quantity of 1, ready for the next product scan.
            IsPackingOpen = true;

            await EntryFocus(nameof(ProductId));
        }

        async Task BackToProductCallBack(CallBackTypes callBack)
        {
            // After a product is not found, the code is cleared but the count is kept.
            ProductId = string.Empty;
            await EntryFocus(nameof(ProductId));
        }

        async Task BackToQuantityCallBack(CallBackTypes callBack)
        {
            // The product code is kept, so only the count needs to be typed again.
            await EntryFocus(nameof(ProductCount));
        }

        /// <summary>
        /// Reads the orders waiting to be packed in this warehouse, with the person packing each,
        /// unless the list is hidden in the settings. A failure only leaves the list empty.
        /// </summary>
        async Task LoadOrdersPackedProc()
        {
            if (Config.HidePackageList)
                return;

            try
            {
                // Only orders for the current StockId are requested.
                var response = await CreateScannerApi().GetOrdersPacked(new GetOrdersPackedRequest { stock_id = Config.StockId });
                if (response.errors?.faultCode > 0)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString, true);
                    return;
                }

                OrdersPacked = response.result;
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
            }
        }

        async Task ScanningOrderProc()
        {
            if (!ScanningCanExecute())
                return;

            // The scanner opens as a modal page and reports its result to ScanningOrderFinish.
            await detailPage.Navigation.PushModalAsync(new ScannerPage
            {
                BindingContext = new ScannerViewModel { ScanningFinish = ScanningOrderFinish }
            }, Settings.WithAnimatePage);
        }

        async Task ScanningOrderFinish(string result)
        {
            // The scanner page is closed before the result is checked, so a cancelled scan also
            // returns to this page.
            await RunOnUIThread(() =>
            {
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });

            // An empty result leaves OrderId unchanged and opens nothing.
            if (string.IsNullOrEmpty(result))
                return;

            // OrderId is set and the order opened on the UI thread, because opening changes bound
            // properties and shows message boxes.
            await RunOnUIThread(async () =>
            {
                OrderId = result;
                await OpenOrderProc();
            });
        }

        async Task ScanningProductProc()
        {
            if (!ScanningCanExecute())
                return;

            await detailPage.Navigation.PushModalAsync(new ScannerPage
            {
                BindingContext = new ScannerViewModel { ScanningFinish = ScanningProductFinish }
            }, Settings.WithAnimatePage);
        }

        async Task ScanningProductFinish(string result)
        {
            await RunOnUIThread(() =>
            {
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });

            if (string.IsNullOrEmpty(result))
                return;

            // The scanned code is packed at once with the current ProductCount, as if typed and
            // confirmed.
            await RunOnUIThread(async () =>
            {
                ProductId = result;
                await ChangeProductProc();
            });
        }

        void Helper_OrderHelperChanged(object sender, EventArgs e)
        {
            // Any change in the helper is forwarded as a change of Helper, so bindings to its
            // members refresh.
            OnPropertyChanged(nameof(Helper));
        }

        async Task AppearingProc(ContentPage page)
        {
            Page = page;
            if (Page == null)
                return;

            // On coming back from the product list page, the helper is told that the main page is
            // active again.
            if (Helper != null)
                Helper.IsMainPage = true;

            // Focus follows the stage: the product field while packing, otherwise the order field
            // and a refreshed list.
            if (IsPackingOpen)
            {
                await EntryFocus(nameof(ProductId));
            }
            else
            {
                await EntryFocus(nameof(OrderId));
                await LoadOrdersPackedProc();
            }
        }

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // F1 to F4 call the same procedures as the buttons, and each procedure checks
            // PackingCanExecute itself, so a key does nothing when no order is open.
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                    await StopOrderProc();
                else if (e.Key == Keys.F2)
                    await ProductListProc();
                else if (e.Key == Keys.F3)
                    await MoreOptionsProc();
                else if (e.Key == Keys.F4)
                    await SendResultProc();
            }

            await base.OnKeyPress(e);
        }
    }
}
