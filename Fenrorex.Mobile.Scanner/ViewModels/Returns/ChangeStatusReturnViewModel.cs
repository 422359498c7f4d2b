/*
 * Sends the status held in Operation, set by the screen that opens this one, for each return code
 * or parcel number typed or scanned, one at a time. A code in ReturnId is copied to ReturnIdSend,
 * the entry is cleared, and ScannerApi.SetReturnStatus is called. Success shows the confirmation
 * and plays a sound, while a panel fault or an exception is logged and shown in a message box.
 * Every outcome ends in ChangeCallBack, and camera scans arrive through a modal ScannerPage whose
 * result feeds the same send.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Returns
{
    /// <summary>
    /// Sets the chosen status on each return whose code or parcel number is scanned, one return
    /// after another.
    /// </summary>
    public class ChangeStatusReturnViewModel : BaseScannerViewModel
    {
        /// <summary>
        /// Records panel warnings and connection errors in the event log.
        /// </summary>
        private readonly IEventLogSqlHelper eventHelper;

        private string returnId = string.Empty;
        /// <summary>
        /// Code of the return last sent; it outlives the clearing of ReturnId and is what both the
        /// request and the confirmation use.
        /// </summary>
        private string returnIdSend = string.Empty;
        private bool isReturnStatusChangeInfoVisible;

        private CommandAsync<ContentPage> appearingCommand;
        private CommandAsync changeStatusReturnCommand;
        private CommandAsync scanningReturnCommand;

        public string LabelTitle => Loc.ByKeyDefault("ZmianaStatusuZwrotu", "Zmiana statusu zwrotu");

        public string LabelReturnId => Loc.ByKeyDefault("KodZwrotu", "Kod zwrotu")
            + " " + Loc.ByKeyDefault("lubNrNadaniaPaczki", "lub nr nadania paczki");

        public string LabelChanged => Loc.ByKeyDefault("ZwrotNr", "Zwrot nr") + " ";

        public string LabelChangedStatus => " " + Loc.ByKeyDefault("otrzymalStatus", "otrzymał status") + " ";

        /// <summary>
        /// Name of the status being set, shown in the confirmation.
        /// </summary>
        public string LabelStatusSend { get; set; }

        public SetReturnStatusOperations Operation { get; set; }

        public string ReturnId
        {
            get => returnId;
            set
            {
                SetProperty(ref returnId, value);
                // A new code hides the confirmation for the previous return.
                if (!string.IsNullOrEmpty(value))
                    IsReturnStatusChangeInfoVisible = false;
            }
        }

        public string ReturnIdSend
        {
            get => returnIdSend;
            set => SetProperty(ref returnIdSend, value);
        }

        public bool IsReturnStatusChangeInfoVisible
        {
            get => isReturnStatusChangeInfoVisible;
            set => SetProperty(ref isReturnStatusChangeInfoVisible, value);
        }

        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync<ContentPage>(AppearingProc, CanExecute));

        public ICommand ChangeStatusReturnCommand => changeStatusReturnCommand ?? (changeStatusReturnCommand = new CommandAsync(ChangeStatusReturnProc, CanExecute));

        public ICommand ScanningReturnCommand => scanningReturnCommand ?? (scanningReturnCommand = new CommandAsync(ScanningReturnProc, ScanningCanExecute));

        public ChangeStatusReturnViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        /// <summary>
        /// Lets the config and event log be passed in; the parameterless constructor resolves both
        /// from DependencyService.
        /// </summary>
        public ChangeStatusReturnViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            eventHelper = eventLogSqlHelper;
        }

        private async Task ChangeStatusReturnProc()
        {
            if (!CanExecute() || string.IsNullOrEmpty(ReturnId))
                return;

            // The code is kept for the request and the confirmation while the entry is cleared for
            // the next scan.
            ReturnIdSend = ReturnId;
            ReturnId = string.Empty;

            try
            {
                IsBusy = true;

                var service = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));
                var response = await service.SetReturnStatus(new SetReturnStatusRequest
                {
                    @params = new SetReturnStatusParams
                    {
                        operation = Operation,
                        return_code = ReturnIdSend
                    }
                });

                // A missing errors object or a faultCode of 0 counts as success; any other
                // faultCode is a rejection by the panel.
                if (response.errors == null || response.errors.faultCode == 0)
                {
                    IsReturnStatusChangeInfoVisible = true;
                    SoundHelper.Play(SoundType.Success);
                    await ChangeCallBack(CallBackTypes.Ok);
                }
                else
                {
                    // The log entry is the fault text, then " - ", then the code, for example
                    // ending in " - R123" for return R123; the message box shows empty text when
                    // faultString is null.
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + ReturnIdSend, true);
                    await MessageBox.Show(LabelError, response.errors.faultString ?? string.Empty, MessageBoxTypes.Error, ChangeCallBack);
                }
            }
            catch (Exception e)
            {
                // The inner exception's message is preferred when there is one, otherwise the
                // exception's own message is logged and shown.
                await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error, ChangeCallBack);
            }
        }

        private async Task ChangeCallBack(CallBackTypes callBack)
        {
            // Runs straight after a success and as the message box callback after a failure, so
            // the busy flag drops and focus returns to the entry either way.
            IsBusy = false;
            await EntryFocus(nameof(ReturnId));
        }

        private async Task ScanningReturnProc()
        {
            if (!ScanningCanExecute())
                return;

            var page = new ScannerPage
            {
                BindingContext = new ScannerViewModel { ScanningFinish = ScanningReturnFinish }
            };

            await detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);
        }

        private async Task ScanningReturnFinish(string result)
        {
            await RunOnUIThread(() =>
            {
                // The modal page is closed here, not by the scanner, and it is closed even when no
                // code was read.
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });

            // A null or empty result, which the scanner sends when the user leaves it, ends here
            // with nothing sent.
            if (string.IsNullOrEmpty(result))
                return;

            await RunOnUIThread(async () =>
            {
                // The scanned code takes the same path as a typed one, including the CanExecute
                // and empty checks in ChangeStatusReturnProc.
                ReturnId = result;
                await ChangeStatusReturnProc();
            });
        }

        private async Task AppearingProc(ContentPage page)
        {
            Page = page;
            // Page is stored before the null test; with no page, focus is not set.
            if (Page == null)
                return;

            await EntryFocus(nameof(ReturnId));
        }
    }
}
