/*
 * Shows a closable message popup. When the popup appears, focus is moved to its Cancel button.
 * Closing through the command or the Cancel key pops the popup and then notifies CallBack with
 * Cancel. CancelProc is virtual so derived popups can change how closing works.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    public class BaseMessageViewModel : BaseScannerViewModel
    {
        private string message;

        public Func<CallBackTypes, Task> CallBack;

        public string LabelCancel => Loc.ByKeyDefault("Zamknij", "Zamknij") + FunctionKey(Keys.Cancel);
        public string Message
        {
            get => message;
            set => SetProperty(ref message, value);
        }

        private CommandAsync cancelCommand;
        public ICommand CancelCommand =>
            cancelCommand ??
            (cancelCommand = new CommandAsync(CancelProc, CanExecute)
            );

        private CommandAsync<PopupPage> appearingCommand;
        public ICommand AppearingCommand =>
            appearingCommand ??
            (appearingCommand = new CommandAsync<PopupPage>(AppearingProc, CanExecute)
        );

        /// <summary>
        /// Looks up an element named "Cancel" in the page. If there is no page or no such button,
        /// it returns without doing anything.
        /// </summary>
        private async Task AppearingProc(PopupPage page)
        {
            if (page == null)
                return;

            var cancelButton = page.FindByName<Xamarin.Forms.Button>("Cancel");
            if (cancelButton == null)
                return;

            try
            {
                // Focus is set on the UI thread. Any exception it throws is swallowed, so a failed
                // focus never breaks the popup's appearance.
                await RunOnUIThread(() =>
                {
                    cancelButton.Focus();
                });
            }
            catch (Exception)
            {
            }
        }

        protected virtual async Task CancelProc()
        {
            if (!CanExecute())
                return;

            IsBusy = true;
            // Popping comes first, so CallBack runs only after the popup has been removed.
            await PopupNavigation.Instance.PopAsync(Fenrorex.Mobile.Common.Settings.WithAnimatePage);
            if (CallBack != null)
                await CallBack(CallBackTypes.Cancel);

            IsBusy = false;
        }

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // The Cancel key closes the message only when function keys are enabled. Base handling
            // still runs afterwards.
            if (!Config.DisabledFunctionKeys && e.Key == Keys.Cancel)
            {
                await CancelProc();
            }
            await base.OnKeyPress(e);
        }
    }
}
