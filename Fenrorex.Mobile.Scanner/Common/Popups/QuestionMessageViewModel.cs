/*
 * Handles a yes/no question popup: the Yes button or the F2 key closes the popup and then reports
 * Ok to the inherited callback.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;

using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    public class QuestionMessageViewModel : BaseMessageViewModel
    {
        private CommandAsync yesCommand;
        public string LabelNo => Loc.ByKeyDefault("Nie", "Nie") + FunctionKey(Keys.F1);
        public string LabelYes => Loc.ByKeyDefault("Tak", "Tak") + FunctionKey(Keys.F2);

        /// <summary>
        /// The command is created on first access and cached in yesCommand.
        /// </summary>
        public ICommand YesCommand => yesCommand ?? (yesCommand = new CommandAsync(YesProc, CanExecute));
        public async Task YesProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;

            // The popup is closed before the callback runs, so the callback works with the
            // question already dismissed.
            await PopupNavigation.Instance.PopAsync(Settings.WithAnimatePage);

            if (CallBack != null)
            {
                await CallBack(CallBackTypes.Ok);
            }

            IsBusy = false;
        }

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            if (!Config.DisabledFunctionKeys && e.Key == Keys.F2)
            {
                // F2 follows the same path as the Yes button; base key handling still runs
                // afterwards.
                await YesProc();
            }

            await base.OnKeyPress(e);
        }
    }
}
