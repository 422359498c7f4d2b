/*
 * Status menu offering three return statuses, chosen by the command with a
 * SetReturnStatusOperations parameter or by F1 to F3. Each choice pushes a ChangeStatusReturnPage
 * bound to a new ChangeStatusReturnViewModel. That view model carries the operation, its display
 * name from StatusName and the return-status help identifier. No help message is shown before the
 * push.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Views.Returns;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Fenrorex.Mobile.Scanner.ViewModels.Returns
{
    /// <summary>
    /// Choice of the status to give returns; the chosen status is then set on every return scanned
    /// on the next screen.
    /// </summary>
    public class ChangeStatusViewModel : BaseScannerViewModel
    {
        public string LabelTitle => Loc.ByKeyDefault("ZmianaStatusuZwrotu", "Zmiana statusu zwrotu");
        /// <summary>
        /// Labels use StatusName, so the menu text matches the name shown later in the
        /// confirmation, plus FunctionKey's text for the key that OnKeyPress maps to that status.
        /// </summary>
        public string LabelReturnCame => StatusName(SetReturnStatusOperations.unverify_came) + FunctionKey(Keys.F1);
        public string LabelReturnComplete => StatusName(SetReturnStatusOperations.unverify_positive) + FunctionKey(Keys.F2);
        public string LabelReturnNotComplete => StatusName(SetReturnStatusOperations.unverify_negative) + FunctionKey(Keys.F3);

        CommandAsync<SetReturnStatusOperations> changeStatusReturnCommand;
        /// <summary>
        /// Built once on first read; the status arrives as the command parameter.
        /// </summary>
        public ICommand ChangeStatusReturnCommand => changeStatusReturnCommand ?? (changeStatusReturnCommand = new CommandAsync<SetReturnStatusOperations>(ChangeStatusReturnProc, CanExecute));

        public string StatusName(SetReturnStatusOperations operation)
        {
            switch (operation)
            {
                case SetReturnStatusOperations.unverify_came:
                    return Loc.ByKeyDefault("ZwrotDotarl", "Zwrot dotarł");
                case SetReturnStatusOperations.unverify_positive:
                    return Loc.ByKeyDefault("ZwrotKompletny", "Zwrot kompletny");
                // unverify_negative and any value not listed above both fall to this branch and
                // get the incomplete-return name.
                default:
                    return Loc.ByKeyDefault("ZwrotNiekompletny", "Zwrot niekompletny");
            }
        }

        public async Task ChangeStatusReturnProc(SetReturnStatusOperations operation)
        {
            // Rechecked because OnKeyPress calls this method directly, not through the command.
            if (!CanExecute())
                return;

            IsBusy = true;
            await detailPage.Navigation.PushAsync(new ChangeStatusReturnPage()
            {
                BindingContext = new ChangeStatusReturnViewModel
                {
                    HelpId = HelpMessageIdents.ReturnStatus,
                    Operation = operation,
                    LabelStatusSend = StatusName(operation)
                }
            }, Settings.WithAnimatePage);
            // IsBusy is lowered only after PushAsync completes.
            IsBusy = false;
        }

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // With Config.DisabledFunctionKeys set, the keys go straight to base.OnKeyPress, which
            // runs for every key.
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                    await ChangeStatusReturnProc(SetReturnStatusOperations.unverify_came);
                else if (e.Key == Keys.F2)
                    await ChangeStatusReturnProc(SetReturnStatusOperations.unverify_positive);
                else if (e.Key == Keys.F3)
                    await ChangeStatusReturnProc(SetReturnStatusOperations.unverify_negative);
            }

            await base.OnKeyPress(e);
        }
    }
}
