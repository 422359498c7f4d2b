/*
 * Lets the user pick one of five target statuses for orders, by button or by the F1–F5 keys. Each
 * choice stores the status and its two help ids in fields, marks the screen busy and opens a
 * ChangeStatusQuestion popup. The popup's answer arrives in ChangeStatusQuestionCallBack, which
 * shows the matching help message; the help message's callback then pushes SearchOrderPage or
 * VerifyOrderPage with the stored values. Because the popup and help message call back later, the
 * fields carry the choice between these steps, and the busy flag is cleared at the end of the
 * chain.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Views.Orders;
using Rg.Plugins.Popup.Services;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    /// <summary>
    /// Choice of the status to give orders. After asking whether the order is verified first, it
    /// opens scanning of order codes, or order verification, for that status.
    /// </summary>
    public class ChangeStatusOrderViewModel : BaseScannerViewModel
    {
        /// <summary>
        /// Written by ChangeStatusProc before the popup opens and read by the later callbacks; a
        /// new choice overwrites them.
        /// </summary>
        SetOrderStatuses orderStatus;
        string helpId;
        string helpIdVerify;

        public string LabelTitle => Loc.ByKeyDefault("ZmienStatusZamowienia", "Zmień status zamówienia");
        public string LabelChangeStatusToRealized => Loc.ByKeyDefault("ZmienStatusNaRealizowane", "Zmień status na realizowane");
        public string LabelChangeStatusToPacked => Loc.ByKeyDefault("ZmienStatusNaSpakowane", "Zmień status na spakowane");
        public string LabelChangeStatusToPackedDone => Loc.ByKeyDefault("ZmienStatusNaSpakowaneIPrzyjete", "Zmień status na spakowane i przyjęte");
        public string LabelChangeStatusToReady => Loc.ByKeyDefault("ZmienStatusNaGotoweDoWyslania", "Zmień status na gotowe do wysłania");
        public string LabelChangeStatusToSend => Loc.ByKeyDefault("ZmienStatusNaWyslane", "Zmień status na wysłane");
        /// <summary>
        /// Each button caption is the status text followed by FunctionKey's text for the key that
        /// OnKeyPress maps to the same status.
        /// </summary>
        public string LabelChangeStatusToRealizedButton => LabelChangeStatusToRealized + FunctionKey(Keys.F1);
        public string LabelChangeStatusToPackedButton => LabelChangeStatusToPacked + FunctionKey(Keys.F2);
        public string LabelChangeStatusToPackedDoneButton => LabelChangeStatusToPackedDone + FunctionKey(Keys.F3);
        public string LabelChangeStatusToReadyButton => LabelChangeStatusToReady + FunctionKey(Keys.F4);
        public string LabelChangeStatusToSendButton => LabelChangeStatusToSend + FunctionKey(Keys.F5);

        CommandAsync changeStatusToRealizedCommand;
        /// <summary>
        /// Each command is created once and guarded by the base CanExecute.
        /// </summary>
        public ICommand ChangeStatusToRealizedCommand => changeStatusToRealizedCommand ?? (changeStatusToRealizedCommand = new CommandAsync(ChangeStatusToRealizedProc, CanExecute));

        CommandAsync changeStatusToPackedCommand;
        public ICommand ChangeStatusToPackedCommand => changeStatusToPackedCommand ?? (changeStatusToPackedCommand = new CommandAsync(ChangeStatusToPackedProc, CanExecute));

        CommandAsync changeStatusToPackedDoneCommand;
        public ICommand ChangeStatusToPackedDoneCommand => changeStatusToPackedDoneCommand ?? (changeStatusToPackedDoneCommand = new CommandAsync(ChangeStatusToPackedDoneProc, CanExecute));

        CommandAsync changeStatusToReadyCommand;
        public ICommand ChangeStatusToReadyCommand => changeStatusToReadyCommand ?? (changeStatusToReadyCommand = new CommandAsync(ChangeStatusToReadyProc, CanExecute));

        CommandAsync changeStatusToSendCommand;
        public ICommand ChangeStatusToSendCommand => changeStatusToSendCommand ?? (changeStatusToSendCommand = new CommandAsync(ChangeStatusToSendProc, CanExecute));

        /// <summary>
        /// Buttons and keys share one mapping: F1 on_order, F2 packed, F3 packed_ready, F4 ready
        /// and F5 finished. Each status has its own pair of help ids and uses its caption as the
        /// popup title.
        /// </summary>
        public Task ChangeStatusToRealizedProc() => ChangeStatusProc(SetOrderStatuses.on_order, HelpMessageIdents.OrderRealized, HelpMessageIdents.OrderRealizedVerify, LabelChangeStatusToRealized);

        public Task ChangeStatusToPackedProc() => ChangeStatusProc(SetOrderStatuses.packed, HelpMessageIdents.OrderPacked, HelpMessageIdents.OrderPackedVerify, LabelChangeStatusToPacked);

        public Task ChangeStatusToPackedDoneProc() => ChangeStatusProc(SetOrderStatuses.packed_ready, HelpMessageIdents.OrderPackedDone, HelpMessageIdents.OrderPackedDoneVerify, LabelChangeStatusToPackedDone);

        public Task ChangeStatusToReadyProc() => ChangeStatusProc(SetOrderStatuses.ready, HelpMessageIdents.OrderReady, HelpMessageIdents.OrderReadyVerify, LabelChangeStatusToReady);

        public Task ChangeStatusToSendProc() => ChangeStatusProc(SetOrderStatuses.finished, HelpMessageIdents.OrderFinish, HelpMessageIdents.OrderFinishVerify, LabelChangeStatusToSend);

        /// <summary>
        /// Keeps the chosen status and its two help ids, then asks about verification. IsBusy stays
        /// set until the next screen has been opened or the question is cancelled.
        /// </summary>
        async Task ChangeStatusProc(SetOrderStatuses status, string statusHelpId, string statusHelpIdVerify, string title)
        {
            // Checked here because key presses call this method directly, without a command's
            // CanExecute.
            if (!CanExecute())
                return;

            IsBusy = true;
            // These must be set before the popup is pushed, since the callbacks read them once the
            // user answers.
            orderStatus = status;
            helpId = statusHelpId;
            helpIdVerify = statusHelpIdVerify;

            await PopupNavigation.Instance.PushAsync(new ChangeStatusQuestion
            {
                BindingContext = new ChangeStatusQuestionViewModel
                {
                    Title = title,
                    CallBack = ChangeStatusQuestionCallBack
                }
            }, Settings.WithAnimatePage);
        }

        async Task ChangeStatusQuestionCallBack(ChangeStatusQuestionCallBackTypes callBackType)
        {
            // Any answer other than the two verification choices, such as a cancel, only clears
            // the busy flag.
            if (callBackType == ChangeStatusQuestionCallBackTypes.NoVerification)
                await MessageBox.Help(helpId, NoVerificationCallBack);
            else if (callBackType == ChangeStatusQuestionCallBackTypes.WithVerification)
                await MessageBox.Help(helpIdVerify, WithVerificationCallBack);
            else
                IsBusy = false;
        }

        async Task NoVerificationCallBack(CallBackTypes callBack)
        {
            // The callBack value is not checked. The search page gets the stored status and the
            // plain help id.
            await detailPage.Navigation.PushAsync(new SearchOrderPage()
            {
                BindingContext = new SearchOrderViewModel { OrderStatus = orderStatus, HelpId = helpId }
            }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        async Task WithVerificationCallBack(CallBackTypes callBack)
        {
            // Same as NoVerificationCallBack, but opens verification with the verify help id.
            await detailPage.Navigation.PushAsync(new VerifyOrderPage()
            {
                BindingContext = new VerifyOrderViewModel { OrderStatus = orderStatus, HelpId = helpIdVerify }
            }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // When function keys are turned off in Config, no status is chosen, but the key still
            // goes to the base handler.
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                    await ChangeStatusToRealizedProc();
                else if (e.Key == Keys.F2)
                    await ChangeStatusToPackedProc();
                else if (e.Key == Keys.F3)
                    await ChangeStatusToPackedDoneProc();
                else if (e.Key == Keys.F4)
                    await ChangeStatusToReadyProc();
                else if (e.Key == Keys.F5)
                    await ChangeStatusToSendProc();
            }

            // Runs after any status handling and for every key, so the base key handling is kept.
            await base.OnKeyPress(e);
        }
    }
}
