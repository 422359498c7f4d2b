/*
 * Three buttons and the F1 to F3 keys all end in ActionOnPressButton, which closes the popup and
 * then awaits CallBack with the matching choice. The popup page arrives through AppearingCommand.
 * AppearingProc stores it in Page and then asks for focus on the element named Cancel. Each label
 * appends its function key through FunctionKey, and these keys match the mapping in OnKeyPress: F1
 * cancel, F2 without verification, F3 with verification.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Keys = Fenrorex.Mobile.Common.Events.Keys;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    /// <summary>
    /// Popup asking whether an order status is changed with or without verifying the order's
    /// products first, reporting the choice through CallBack.
    /// </summary>
    public class ChangeStatusQuestionViewModel : BaseScannerViewModel
    {
        /// <summary>
        /// Awaited after the popup is closed, so the caller can open further pages.
        /// </summary>
        public Func<ChangeStatusQuestionCallBackTypes, Task> CallBack;

        private CommandAsync<PopupPage> appearingCommand;
        private CommandAsync withVerificationCommand;
        private CommandAsync noVerificationCommand;
        private CommandAsync cancelCommand;

        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync<PopupPage>(AppearingProc, CanExecute));

        public ICommand WithVerificationCommand => withVerificationCommand ?? (withVerificationCommand = new CommandAsync(WithVerificationProc, CanExecute));

        public ICommand NoVerificationCommand => noVerificationCommand ?? (noVerificationCommand = new CommandAsync(NoVerificationProc, CanExecute));

        public ICommand CancelCommand => cancelCommand ?? (cancelCommand = new CommandAsync(CancelProc, CanExecute));

        /// <summary>
        /// If the key mapping in OnKeyPress changes, these suffixes have to change with it, or the
        /// labels will name the wrong keys.
        /// </summary>
        public string LabelNoVerification => $"{Loc.ByKeyDefault("BezWeryfikacji", "Bez weryfikacji")}{FunctionKey(Keys.F2)}";
        public string LabelWithVerification => $"{Loc.ByKeyDefault("ZWeryfikacja", "Z weryfikacją")}{FunctionKey(Keys.F3)}";
        public string LabelCancel => $"{Loc.ByKeyDefault("Anuluj", "Anuluj")}{FunctionKey(Keys.F1)}";

        /// <summary>
        /// Closes the popup, then reports the choice; IsBusy blocks a second press meanwhile.
        /// </summary>
        public async Task ActionOnPressButton(ChangeStatusQuestionCallBackTypes callbackType)
        {
            if (!CanExecute())
                return;

            IsBusy = true;

            // The popup is popped before CallBack runs, so anything the caller opens in response
            // appears after the popup has closed.
            await PopupNavigation.Instance.PopAsync(Fenrorex.Mobile.Common.Settings.WithAnimatePage);
            // When no CallBack is set, pressing a button only closes the popup.
            if (CallBack != null)
                await CallBack(callbackType);

            IsBusy = false;
        }

        public async Task WithVerificationProc()
        {
            await ActionOnPressButton(ChangeStatusQuestionCallBackTypes.WithVerification);
        }

        public async Task NoVerificationProc()
        {
            await ActionOnPressButton(ChangeStatusQuestionCallBackTypes.NoVerification);
        }

        public async Task CancelProc()
        {
            await ActionOnPressButton(ChangeStatusQuestionCallBackTypes.Cancel);
        }

        protected override async Task OnKeyPress(Fenrorex.Mobile.Common.Events.KeyFenrorexEventArgs e)
        {
            // When function keys are disabled in the settings, F1 to F3 trigger nothing here but
            // still reach the base handler below.
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                    await CancelProc();
                else if (e.Key == Keys.F2)
                    await NoVerificationProc();
                else if (e.Key == Keys.F3)
                    await WithVerificationProc();
            }
            // Runs for every key, and for F1 to F3 only after their action has completed.
            await base.OnKeyPress(e);
        }

        async Task AppearingProc(PopupPage page)
        {
            Page = page;
            // If the page is null, Page is stored as null and no focus is requested.
            if (Page == null)
                return;

            await EntryFocus("Cancel");
        }
    }
}
