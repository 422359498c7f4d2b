/*
 * Lets an operator send a status change for one order, whose code is typed or scanned, to the
 * panel through ScannerApi, and then print that order's documents. ChangeStatusOrderProc moves the
 * entered code into OrderIdSend, clears the entry and raises IsBusy, and then
 * ChangeStatusOrderProcPrivate sends the request and reads the reply. Every ending path either
 * calls ChangeCallBack or shows a message box with ChangeCallBack as its callback; ChangeCallBack
 * drops IsBusy and refocuses the entry. When the panel reports the order already has the target
 * status, the user is asked, and a Yes resends with statusForced set. Scanning opens a modal
 * scanner page whose result feeds the same flow.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    public class SearchOrderViewModel : BaseScannerViewModel
    {
        #region Private fields

        private readonly IEventLogSqlHelper eventHelper;
        private readonly PrinterManager printerManager;

        /// <summary>
        /// Sent as order_status_forced. It is false for each fresh request from
        /// ChangeStatusOrderProc and becomes true only after the panel reports the order already
        /// has the target status, so the confirmed resend cannot ask the same question again.
        /// </summary>
        private bool statusForced;

        /// <summary>
        /// The target status sent for the order; it is also compared with the status the panel
        /// returns and mapped to a name for the confirmation question.
        /// </summary>
        private SetOrderStatuses orderStatus;
        private bool isVerificationInfoVisible;
        private string orderId = string.Empty;
        /// <summary>
        /// Holds the code actually sent, because OrderId is cleared for the next entry as soon as a
        /// request starts; the question title, the resend and the warning log all read this copy.
        /// </summary>
        private string orderIdSend = string.Empty;

        private CommandAsync<ContentPage> appearingCommand;
        private CommandAsync changeStatusOrderCommand;
        private CommandAsync scanningOrderCommand;
        #endregion

        #region Labels

        public string LabelOrderId =>
            $"{Loc.ByKeyDefault("KodZamowienia", "Kod zamówienia")} {Loc.ByKeyDefault("lubNrNadaniaPaczki", "lub nr nadania paczki")}";

        /// <summary>
        /// A localization key rather than display text; it is resolved by Loc.ByKey together with
        /// the mapped status name when the confirmation question is built.
        /// </summary>
        public string LabelQuestion => "ZwrocUwageZeZamowienieMaJuzStatusXPrzedWeryfikacja";

        public string LabelAskContinue =>
            $"{Environment.NewLine}{Environment.NewLine}{Loc.ByKeyDefault("Kontynuowac", "Kontynuować")}?";

        public string LabelChanged => $"{Loc.ByKeyDefault("PoprawnieZmienionoStatusZamowieniaNr", "Poprawnie zmieniono status zamówienia nr")} ";

        #endregion

        #region Properties

        public SetOrderStatuses OrderStatus
        {
            get => orderStatus;
            set => SetProperty(ref orderStatus, value);
        }

        public string OrderId
        {
            get => orderId;
            set
            {
                SetProperty(ref orderId, value);
                // Any change of the entry hides the verification info left from the previous
                // order, including the clearing done when a request starts.
                IsVerificationInfoVisible = false;
            }
        }

        public string OrderIdSend
        {
            get => orderIdSend;
            set => SetProperty(ref orderIdSend, value);
        }

        public bool IsVerificationInfoVisible
        {
            get => isVerificationInfoVisible;
            set => SetProperty(ref isVerificationInfoVisible, value);
        }
        #endregion

        #region Commands

        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync<ContentPage>(AppearingProc, CanExecute));

        public ICommand ChangeStatusOrderCommand => changeStatusOrderCommand ?? (changeStatusOrderCommand = new CommandAsync(ChangeStatusOrderProc, CanExecute));

        public ICommand ScanningOrderCommand => scanningOrderCommand ?? (scanningOrderCommand = new CommandAsync(ScanningOrderProc, ScanningCanExecute));

        #endregion

        #region Constructors

        public SearchOrderViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        public SearchOrderViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            eventHelper = eventLogSqlHelper;

            printerManager = new PrinterManager();
        }

        #endregion

        private async Task ChangeStatusOrderProc()
        {
            // Checked again here because ScanningOrderFinish calls this method directly, without
            // going through the command's CanExecute.
            if (!CanExecute())
                return;
            statusForced = false;
            OrderIdSend = OrderId;
            OrderId = string.Empty;

            try
            {
                // IsBusy is not reset in this method; it stays raised until ChangeCallBack runs at
                // the end of the flow.
                IsBusy = true;
                await ChangeStatusOrderProcPrivate();
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one, both in the error
                // log and in the shown message.
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error, ChangeCallBack);
            }
        }

        private async Task ChangeStatusOrderProcPrivate()
        {
            // A new ScannerApi and Session are built from Config on every call, so the current
            // user, password and panel name are read for each request.
            var api = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));
            var request = new SetOrderStatusRequest()
            {
                @params = new SetOrderStatusParams()
            };
            // The request carries exactly one order, so only the first entry of the reply's orders
            // is examined below.
            request.@params.orders = new System.Collections.Generic.List<SetOrderStatusOrder>()
            {
                new SetOrderStatusOrder()
                {
                    order_code = OrderIdSend,
                    order_status = OrderStatus,
                    order_status_forced = statusForced
                }
            };
            var response = await api.SetOrderStatus(request);

            // A nonzero faultCode at this level fails the whole request and goes to the else
            // branch, which logs a warning with the order code; a fault for the single order is
            // checked separately below.
            if (response.errors.faultCode == 0)
            {
                if (response.result?.orders == null || !response.result.orders.Any())
                {
                    await MessageBox.Show(LabelError, LabelEmpty ?? "", MessageBoxTypes.Error, ChangeCallBack);
                    return;
                }

                if (response.result.orders.First().Value.faultCode != 0)
                {
                    await MessageBox.Show(LabelError, response.result.orders.First().Value.faultString ?? "", MessageBoxTypes.Error, ChangeCallBack);
                    return;
                }

                // Example: OrderStatus is X and a first attempt gets order_status X back;
                // statusForced becomes true and the user is asked, and a Yes resends with
                // order_status_forced true, which skips this branch and goes on to printing.
                if (!statusForced && response.result.orders.First().Value.order_status == OrderStatus)
                {
                    statusForced = true;
                    await MessageBox.Show(
                        LabelOrderId + ": " + OrderIdSend,
                        Loc.ByKey(LabelQuestion, Config.MapStatusName(OrderStatus)) + "." + LabelAskContinue,
                        MessageBoxTypes.Question, ChangeStatusOrderProcCallBack);
                    return;
                }

                IsVerificationInfoVisible = true;

                try
                {
                    // Printing uses the order_sn returned by the panel, not the entered code; a
                    // printing failure is shown as its own error, after the panel returned no
                    // fault for the order.
                    await printerManager.PrintDocumentsFromPanel(response.result.orders.First().Value.order_sn, OrderStatus, false);
                    SoundHelper.Play(SoundType.Success);

                    await ChangeCallBack(CallBackTypes.Ok);
                }
                catch (Exception e)
                {
                    await MessageBox.Show(LabelErrorPrinting, e.Message, MessageBoxTypes.Error, ChangeCallBack);
                }
            }
            else
            {
                await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + OrderIdSend, true);
                await MessageBox.Show(LabelError, response.errors.faultString ?? "", MessageBoxTypes.Error, ChangeCallBack);
            }
        }

        /// <summary>
        /// Shared end of the flow: it ends the busy state and puts focus back on the order entry
        /// for the next code, whatever callback type is passed.
        /// </summary>
        private async Task ChangeCallBack(CallBackTypes callBack)
        {
            IsBusy = false;
            await EntryFocus(nameof(OrderId));
        }

        /// <summary>
        /// Yes repeats the request with the force flag already set, and a failure of it is shown as
        /// in ChangeStatusOrderProc; any other answer just ends the flow.
        /// </summary>
        private async Task ChangeStatusOrderProcCallBack(CallBackTypes callBack)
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
                await ChangeCallBack(callBack);
        }

        private async Task ScanningOrderProc()
        {
            if (!ScanningCanExecute())
                return;

            // The scanner page reports its result through ScanningFinish, which leads to
            // ScanningOrderFinish.
            var scannerViewModel = new ScannerViewModel()
            {
                ScanningFinish = ScanningOrderFinish
            };

            var page = new ScannerPage()
            {
                BindingContext = scannerViewModel
            };

            await detailPage.Navigation.PushModalAsync(page, Fenrorex.Mobile.Common.Settings.WithAnimatePage);
        }

        private async Task ScanningOrderFinish(string result)
        {
            // The modal is closed on the UI thread before the result is checked, so an empty
            // result just returns to this page.
            await RunOnUIThread(() => detailPage.Navigation.PopModalAsync(Fenrorex.Mobile.Common.Settings.WithAnimatePage));

            if (string.IsNullOrEmpty(result))
                return;

            // Setting OrderId and starting the request run on the UI thread, since they update
            // bound properties and show message boxes.
            await RunOnUIThread(async () =>
            {
                OrderId = result;
                await ChangeStatusOrderProc();
            });
        }

        private async Task AppearingProc(ContentPage page)
        {
            // Keeps the page for later focusing; a null page skips the focus.
            Page = page;
            if (Page == null)
                return;

            await EntryFocus(nameof(OrderId));
        }
    }
}
