/*
 * Returns menu in which each of two choices, made by command or by F1 and F2, raises the busy flag
 * and shows its help through MessageBox.Help. A callback then pushes the screen and lowers the
 * flag. The status screen is pushed without a binding context set here, while the verify screen
 * gets a new VerifyReturnViewModel with the same verify help identifier.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Views.Orders;
using Fenrorex.Mobile.Scanner.Views.Returns;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Fenrorex.Mobile.Scanner.ViewModels.Returns
{
    /// <summary>
    /// Returns menu: change a return's status or verify a return. Each choice shows its help
    /// first and then opens its screen.
    /// </summary>
    public class ReturnsViewModel : BaseScannerViewModel
    {
        public string LabelTitle => Loc.ByKeyDefault("Zwroty", "Zwroty");
        /// <summary>
        /// FunctionKey's text is appended for the key that OnKeyPress binds to the same action.
        /// </summary>
        public string LabelChangeStatusReturn => Loc.ByKeyDefault("ZmienStatusZwrotu", "Zmień status zwrotu") + FunctionKey(Keys.F1);
        public string LabelVerifyReturn => Loc.ByKeyDefault("WeryfikujZwrot", "Weryfikuj zwrot") + FunctionKey(Keys.F2);

        CommandAsync changeStatusReturnCommand;
        public ICommand ChangeStatusReturnCommand => changeStatusReturnCommand ?? (changeStatusReturnCommand = new CommandAsync(ChangeStatusReturnProc, CanExecute));

        CommandAsync verifyReturnCommand;
        public ICommand VerifyReturnCommand => verifyReturnCommand ?? (verifyReturnCommand = new CommandAsync(VerifyReturnProc, CanExecute));

        public async Task ChangeStatusReturnProc()
        {
            // Rechecked inside because OnKeyPress calls these methods directly, not through the
            // commands.
            if (!CanExecute())
                return;

            // IsBusy is cleared in the callback, after the screen has been pushed.
            IsBusy = true;
            await MessageBox.Help(HelpMessageIdents.ReturnStatus, ChangeStatusReturnCallBack);
        }

        public async Task VerifyReturnProc()
        {
            if (!CanExecute())
                return;

            IsBusy = true;
            await MessageBox.Help(HelpMessageIdents.ReturnVerify, VerifyReturnCallBack);
        }

        async Task ChangeStatusReturnCallBack(CallBackTypes callBack)
        {
            // The callback ignores the CallBackTypes value and pushes the screen in any case, then
            // lowers IsBusy after the push.
            await detailPage.Navigation.PushAsync(new ChangeStatusPage(), Settings.WithAnimatePage);
            IsBusy = false;
        }

        async Task VerifyReturnCallBack(CallBackTypes callBack)
        {
            await detailPage.Navigation.PushAsync(new VerifyReturnPage()
            {
                BindingContext = new VerifyReturnViewModel { HelpId = HelpMessageIdents.ReturnVerify }
            }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // Only F1 and F2 are mapped; with Config.DisabledFunctionKeys set neither is handled,
            // and base.OnKeyPress always runs afterwards.
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                    await ChangeStatusReturnProc();
                else if (e.Key == Keys.F2)
                    await VerifyReturnProc();
            }

            await base.OnKeyPress(e);
        }
    }
}
