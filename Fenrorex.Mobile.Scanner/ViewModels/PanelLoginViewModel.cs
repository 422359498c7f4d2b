/*
 * Signs the user in to the shop panel: the domain, user and password typed on the form are checked
 * by a Session, and they are written to Config only when Session.Login returns true. The
 * constructor fills in the domain and user from Config but not the password, so LoginCanExecute
 * stays false until a password is typed. Login sets IsBusy and trims the domain. On success it
 * logs an info event, closes the page if it is shown modally, and then awaits the optional
 * CallBack. On a rejection or an exception it resets the status text and shows an error.
 */
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using ModuleCommon = Fenrorex.Mobile.Common.Settings;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// Login to the shop panel; the panel credentials are saved only after the panel accepts them.
    /// </summary>
    public class PanelLoginViewModel : BaseScannerViewModel
    {
        private readonly IEventLogSqlHelper eventHelper;
        /// <summary>
        /// Awaited only after a successful login, once any modal page has been popped; when it is
        /// null nothing more runs.
        /// </summary>
        public Func<Task> CallBack = null;

        #region Labels
        public string LabelTitle => Loc.ByKeyDefault("LogowanieDoPanelu", "Logowanie do panelu");
        public string LabelPanelName => Loc.ByKeyDefault("DomenaPaneluGarveRelShop", "Domena panelu GarveRel Shop");
        public string LabelLogin => Loc.ByKeyDefault("Login", "Login");
        public string LabelPassword => Loc.ByKeyDefault("Haslo", "Hasło");
        public string LabelLoginButton => Loc.ByKeyDefault("ZalogujSie", "Zaloguj się");
        public string LabelAppClose => Loc.ByKeyDefault("ZamknijAplikacje", "Zamknij aplikację");
        /// <summary>
        /// The status text is built from two keys, for example "Stan połączenia: Połączono", and
        /// LoginInfo holds one of these two strings.
        /// </summary>
        public string LabelloginInfoOk => Loc.ByKeyDefault("StanPolaczenia", "Stan połączenia") + ": " + Loc.ByKeyDefault("Polaczono", "Połączono");
        public string LabelloginInfoNotOk => Loc.ByKeyDefault("StanPolaczenia", "Stan połączenia") + ": " + Loc.ByKeyDefault("NiePolaczono", "Nie połączono");
        #endregion Labels

        private string panelName;
        public string PanelName { get => panelName; set => SetProperty(ref panelName, value); }

        private string panelUser;
        public string PanelUser { get => panelUser; set => SetProperty(ref panelUser, value); }

        private string panelPassword;
        public string PanelPassword { get => panelPassword; set => SetProperty(ref panelPassword, value); }

        private string loginInfo;
        public string LoginInfo { get => loginInfo; set => SetProperty(ref loginInfo, value); }

        /// <summary>
        /// Only the modal form at start-up may change the panel name.
        /// </summary>
        public bool IsModal => mainPage?.Navigation?.ModalStack?.Count >= 1;

        private CommandAsync loginCommand;
        /// <summary>
        /// The command's can-execute is LoginCanExecute, so the button stays disabled while busy or
        /// while any field is missing.
        /// </summary>
        public ICommand LoginCommand => loginCommand ?? (loginCommand = new CommandAsync(Login, LoginCanExecute));

        private CommandAsync appCloseCommand;
        public ICommand AppCloseCommand => appCloseCommand ?? (appCloseCommand = new CommandAsync(AppCloseProc, CanExecute));

        private Command appearingCommand;
        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new Command(AppearingProc));

        public PanelLoginViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        public PanelLoginViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            eventHelper = eventLogSqlHelper;
            // Only the domain and user are filled in from Config; the password field starts empty,
            // so the form cannot log in until it is typed again.
            panelName = Config.PanelName;
            panelUser = Config.PanelUser;
            // Backing fields are set directly because nothing is bound yet during construction.
            loginInfo = LabelloginInfoNotOk;
        }

        private void AppearingProc()
        {
            // IsModal is computed from the navigation modal stack and raises no change event of
            // its own, so it is re-announced here once the page has appeared.
            OnPropertyChanged(nameof(IsModal));
        }

        private bool LoginCanExecute()
        {
            // The domain must contain non-blank text, but the user and password only need to be
            // non-empty. For example, PanelName "  " blocks the login, while a PanelUser of " "
            // passes.
            return !(IsBusy || string.IsNullOrWhiteSpace(PanelName) || string.IsNullOrEmpty(PanelUser) || string.IsNullOrEmpty(PanelPassword));
        }

        public async Task Login()
        {
            // The guard is repeated because Login is public and can be called without going
            // through the command.
            if (!LoginCanExecute())
            {
                return;
            }

            try
            {
                IsBusy = true;
                // The trimmed domain is used both for the session and for the value saved in
                // Config; the user and password are used exactly as typed.
                var panel = PanelName.Trim();
                var session = new Session(PanelUser, PanelPassword, panel);
                if (await session.Login())
                {
                    LoginInfo = LabelloginInfoOk;
                    // The credentials are saved only after the panel has accepted them, so a
                    // failed attempt never overwrites the stored ones.
                    Config.PanelName = panel;
                    Config.PanelUser = PanelUser;
                    Config.PanelPassword = PanelPassword;
                    await eventHelper.AddEvent(EventCode.scanner_app_info, PanelUser + " - " + LoginInfo);
                    // Busy is cleared before the navigation and the callback run; the finally
                    // block clears it again on every path.
                    IsBusy = false;
                    if (IsModal)
                    {
                        // When the form is not modal, it stays on screen after a successful login
                        // and only the status text changes.
                        await mainPage.Navigation.PopModalAsync(ModuleCommon.WithAnimatePage);
                    }
                    if (CallBack != null)
                    {
                        await CallBack();
                    }
                }
                else
                {
                    LoginInfo = LabelloginInfoNotOk;
                    // If the session recorded no error, the dialog body is null.
                    await MessageBox.Show(LabelConnectionError, session.LastError?.faultString, MessageBoxTypes.Error);
                }
            }
            catch (Exception ex)
            {
                LoginInfo = LabelloginInfoNotOk;
                // The inner exception's message is preferred, because it usually carries the real
                // cause of a wrapped failure.
                var msg = ex.InnerException?.Message ?? ex.Message;
                await eventHelper.AddEvent(EventCode.scanner_app_error, PanelUser + " - " + msg);
                await MessageBox.Show(LabelConnectionError, msg, MessageBoxTypes.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task AppCloseProc()
        {
            // CloseApplication runs on a thread-pool thread through Task.Run, and the command
            // awaits it.
            await Task.Run(() => Fenrorex.Mobile.Common.Device.CloseApplication());
        }
    }
}
