/*
 * Three commands share one procedure and differ only in the status and the title they pass on.
 * Each command is built the first time its property is read, and all of them use CanExecute as
 * their guard. PackageOrderProc sets IsBusy and hands a callback to MessageBox.Help with the
 * packing help identifier. Inside that callback it pushes a PackageOrderPage. The page's new
 * PackageOrderViewModel carries the chosen status, the pressed button's label as its title and the
 * same help identifier.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Views.Orders;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    /// <summary>
    /// Choice of the status that packed orders receive; opens order packing with that status.
    /// </summary>
    public class ChangeStatusPackageViewModel : BaseScannerViewModel
    {
        public string LabelTitle => Loc.ByKeyDefault("PakowanieZamowienia", "Pakowanie zamówienia");
        public string LabelChangeStatusToPackedButton => Loc.ByKeyDefault("ZmienStatusNaSpakowane", "Zmień status na spakowane");
        public string LabelChangeStatusToReadyButton => Loc.ByKeyDefault("ZmienStatusNaGotowe", "Zmień status na gotowe");
        public string LabelChangeStatusToSendButton => Loc.ByKeyDefault("ZmienStatusNaWyslane", "Zmień status na wysłane");

        CommandAsync changeStatusToPackedCommand;
        /// <summary>
        /// The status and the title come from the same button, so the packing page's title always
        /// matches the label of the button that opened it.
        /// </summary>
        public ICommand ChangeStatusToPackedCommand => changeStatusToPackedCommand ?? (changeStatusToPackedCommand = new CommandAsync(() => PackageOrderProc(SetOrderStatuses.packed, LabelChangeStatusToPackedButton), CanExecute));

        CommandAsync changeStatusToReadyCommand;
        public ICommand ChangeStatusToReadyCommand => changeStatusToReadyCommand ?? (changeStatusToReadyCommand = new CommandAsync(() => PackageOrderProc(SetOrderStatuses.ready, LabelChangeStatusToReadyButton), CanExecute));

        CommandAsync changeStatusToSendCommand;
        /// <summary>
        /// The button labelled for sending maps to SetOrderStatuses.finished.
        /// </summary>
        public ICommand ChangeStatusToSendCommand => changeStatusToSendCommand ?? (changeStatusToSendCommand = new CommandAsync(() => PackageOrderProc(SetOrderStatuses.finished, LabelChangeStatusToSendButton), CanExecute));

        async Task PackageOrderProc(SetOrderStatuses status, string title)
        {
            // The command's guard is checked again inside the procedure, so a direct call gets the
            // same check.
            if (!CanExecute())
                return;

            IsBusy = true;
            await MessageBox.Help(HelpMessageIdents.PackageOrder, async callBack =>
            {
                await detailPage.Navigation.PushAsync(new PackageOrderPage()
                {
                    BindingContext = new PackageOrderViewModel { Title = title, HelpId = HelpMessageIdents.PackageOrder, Status = status }
                }, Settings.WithAnimatePage);
                // IsBusy is cleared only inside the callback, after the packing page has been
                // pushed, not when PackageOrderProc returns.
                IsBusy = false;
            });
        }
    }
}
