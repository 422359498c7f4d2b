/*
 * Drives startup login, data loading and menu navigation for the scanner app's master-detail
 * shell. When the page appears, CheckCredentials logs in the panel account, checks the
 * subscription, loads shop, user, printer and stock-location data concurrently, then logs in the
 * app user. Each load is skipped once its Config.ProgressBar flag is set, so a later run redoes
 * only the loads that failed. When credentials are missing or rejected, a login page is pushed
 * modally with a callback into CheckCredentials or CheckCredentialsUser, which resumes the chain.
 * NavigateFromMenu caches one NavigationPage per menu item in menuPages and swaps mainPage.Detail;
 * the logout paths clear that cache except the ProcesData entry and rerun the credential flow.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Models.AppSubscription;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using SessionApi = Fenrorex.Mobile.Common.Services.Api;
using SessionModels = Fenrorex.Mobile.Common.Services.Models;
using ScannerApi = Fenrorex.Mobile.Scanner.Services.Api;
using ScannerModels = Fenrorex.Mobile.Scanner.Services.Models;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    public class MainViewModel : BaseScannerViewModel
    {
        public string LabelNoSubscription => Loc.ByKeyDefault("BrakAktywnejSubskrypcji", "Brak aktywnej subskrypcji");
        public string LabelNoSubscriptionMessage => Loc.ByKeyDefault("PolaczenieAplikacjiXZNowegoUrzadzenia", "Połączenie aplikacji GarveRel Scanner z nowego urządzenia", "GarveRel Scanner");
        public string LabelStockPermissionsError => Loc.ByKeyDefault("BrakUprawnienDoMagazynu", "Brak uprawnień do magazynu");
        /// <summary>
        /// Page cache keyed by menu item. The ProcesData entry holds the Detail page that was
        /// showing when the cache was seeded, and it is kept whenever the cache is cleared.
        /// </summary>
        private readonly Dictionary<MenuItemType, NavigationPage> menuPages = new Dictionary<MenuItemType, NavigationPage>();
        private readonly IEventLogSqlHelper eventHelper;
        private readonly PrinterManager printerManager;
        private bool isLogin;
        public bool IsLogin
        {
            get => isLogin;
            set => SetProperty(ref isLogin, value);
        }
        /// <summary>
        /// Set once the app login page has been requested, so a later CheckCredentialsApp tries the
        /// stored user and password even when RememberCredentials is false; reset by
        /// CheckCredentials and Logout.
        /// </summary>
        private bool isUserAskedForLogin;
        /// <summary>
        /// Resolves both dependencies through the Xamarin.Forms DependencyService.
        /// </summary>
        public MainViewModel() : this(
            DependencyService.Get<IConfig>(),
            DependencyService.Get<IEventLogSqlHelper>())
        { }
        public MainViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            eventHelper = eventLogSqlHelper;
            printerManager = new PrinterManager();
        }
        /// <summary>
        /// Ensures the target page is cached, handles logout and close items without navigating,
        /// otherwise swaps the Detail page and closes the flyout.
        /// </summary>
        public async Task NavigateFromMenu(MenuItemType id)
        {
            // Start rebuilds the cache. The next check then re-seeds ProcesData with whatever page
            // is currently the Detail.
            if (id == MenuItemType.Start)
                menuPages.Clear();
            if (menuPages.Count <= 0)
                menuPages.Add(MenuItemType.ProcesData, (NavigationPage)mainPage.Detail);

            // Synchronization has no page of its own: it reuses the Start page.
            var pageId = id == MenuItemType.Synchronization ? MenuItemType.Start : id;
            // Pages are created only on first use and reused afterwards. Menu items without a case
            // here add nothing to the cache.
            if (!menuPages.ContainsKey(pageId))
            {
                switch (pageId)
                {
                    case MenuItemType.ProcesData:
                        menuPages.Add(id, new NavigationPage(new ProcesDataPage()));
                        break;
                    case MenuItemType.Start:
                        menuPages.Add(pageId, new NavigationPage(new StartPage()));
                        break;
                    case MenuItemType.About:
                        menuPages.Add(id, new NavigationPage(new AboutPage()));
                        break;
                    case MenuItemType.PanelLogin:
                        menuPages.Add(id, new NavigationPage(new PanelLoginPage()));
                        break;
                    case MenuItemType.Demo:
                        menuPages.Add(id, new NavigationPage(new DemoPage()));
                        break;
                    case MenuItemType.EventLog:
                        menuPages.Add(id, new NavigationPage(new EventLogPage()));
                        break;
                    case MenuItemType.Settings:
                        menuPages.Add(id, new NavigationPage(new SettingsPage()));
                        break;
                    case MenuItemType.PrinterSettings:
                        menuPages.Add(id, new NavigationPage(new PrinterSettingsPage()));
                        break;
                }
            }


            // The logout and close items return before any Detail swap, so whatever was cached for
            // them above is never shown.
            if (id == MenuItemType.LogoutFromApp)
            {
                IsBusy = true;
                await Logout();
                IsBusy = false;
                return;
            }

            if (id == MenuItemType.LogoutFromPanel)
            {
                IsBusy = true;
                await LogoutFromPanel();
                IsBusy = false;
                return;
            }

            if (id == MenuItemType.CloseApp)
            {
                Fenrorex.Mobile.Common.Device.CloseApplication();
                return;
            }

            var newPage = menuPages[pageId];
            // Reassigns Detail only when it differs from the page already shown.
            if (newPage != null && mainPage.Detail != newPage)
            {
                mainPage.Detail = newPage;

                // Waits 300 ms after a Detail swap on Android only.
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
                    await Task.Delay(300);
            }

            mainPage.IsPresented = false;

            // Closes every open page first, then runs the Start page's synchronization through the
            // same callback used after login.
            if (id == MenuItemType.Synchronization)
            {
                await Fenrorex.Mobile.Common.Settings.CloseAllPage();
                await SynchronizationCallBack(CallBackTypes.Ok);
            }
        }
        /// <summary>
        /// Skips the check when already logged in or while a check is running, so repeated
        /// Appearing events don't start parallel logins.
        /// </summary>
        public async Task AppearingProc()
        {
            if (this.IsLogin || this.IsBusy)
                return;

            await CheckCredentials();
        }
        /// <summary>
        /// IsBusy is set here and cleared only after a successful user login, so it stays true
        /// while a login page is waiting.
        /// </summary>
        private async Task CheckCredentials()
        {
            this.IsBusy = true;
            isUserAskedForLogin = false;
            if (await CheckCredentialsPanel())
            {
                await CheckingSubscription();

                // The four loads and the optional event upload are started without awaiting, so
                // they run concurrently. Each load method catches its own exceptions.
                var getShopData = this.GetShopData();
                var getUsersData = this.GetUsersData();
                var getPrintersData = this.GetPrintersData();
                var getStockLocationsData = this.GetStockLocationsData();
                Task sendEvents = null;
                // Stored events are sent once per panel login. SendLogOk is set below whatever the
                // load results were.
                if (!this.Config.ProgressBar.SendLogOk)
                {
                    sendEvents = this.eventHelper.SendEvents(false);
                }

                await getShopData;
                await getUsersData;
                await getStockLocationsData;
                await getPrintersData;

                if (sendEvents != null)
                {
                    await sendEvents;
                }

                this.Config.ProgressBar.SendLogOk = true;

                await Task.Delay(1000);

                // Runs only after the data loads so that their ProgressBar flags are final when it
                // checks them.
                await CheckCredentialsUser();
            }
        }
        /// <summary>
        /// Called after panel login and, as the LoginViewModel callback, again after the user
        /// submits the login page.
        /// </summary>
        private async Task CheckCredentialsUser()
        {
            if (await CheckCredentialsApp())
            {
                this.IsLogin = true;
                this.menuPage.IsVisible = this.IsLogin;
                this.IsBusy = false;
                // Started on successful login; Logout stops it.
                AutoLogoutProc.Value.Start();
                if (this.menuPage.BindingContext is MenuViewModel menuVm)
                    menuVm.IsBusy = false;
                // Navigates to Start only when the licence, shop, user and stock-location flags
                // are all set. The printer flag is not part of this check.
                if (Config.ProgressBar.CheckLicenseOk
                    && Config.ProgressBar.ShopDataOk
                    && Config.ProgressBar.UsersDataOk
                    && Config.ProgressBar.StockLocationsDataOk)
                {
                    // Printer names are read before navigating so that the alert below can be
                    // shown on the Start page.
                    var unsupportedPrinters = printerManager.GetDefaultPrinterNamesBelongsToUnsupportedPrinterInstance();
                    await NavigateFromMenu(MenuItemType.Start);
                    if(unsupportedPrinters.Any())
                    {
                        // Builds the label, a blank line, then one name per line. For printers "A"
                        // and "B" the text is "label\n\nA\nB\n".
                        var infoDisplay = new StringBuilder();
                        infoDisplay.Append(printerManager.LabelUnsupportedPrinters);
                        infoDisplay.AppendLine();
                        infoDisplay.AppendLine();
                        foreach (var printerName in unsupportedPrinters)
                        {
                            infoDisplay.AppendLine(printerName);
                        }
                        // SynchronizationCallBack is passed as the alert's callback instead of
                        // being called directly here.
                        await Common.MessageBox.Show(LabelError, infoDisplay.ToString(), MessageBoxTypes.Alert, SynchronizationCallBack);
                    }
                    else
                    {
                         await SynchronizationCallBack(CallBackTypes.Ok);
                    }
                }
            }
        }
        /// <summary>
        /// Ignores the callback type. It does nothing unless a Start page is cached and its root
        /// page is bound to a StartViewModel.
        /// </summary>
        public async Task SynchronizationCallBack(CallBackTypes type)
        {
            if (menuPages != null
                && menuPages.ContainsKey(MenuItemType.Start)
                && menuPages[MenuItemType.Start]?.RootPage?.BindingContext is StartViewModel startVm)
            {
                await startVm.Synchronization();
            }
        }
        /// <summary>
        /// Returns false both when the server rejects the login and when the call throws. In the
        /// second case the error is logged with the user login and shown to the user, preferring
        /// the inner exception's message.
        /// </summary>
        private async Task<bool> CheckLogin(Session session)
        {
            try
            {
                if (await session.Login())
                    return true;
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, $"{session.UserLogin} - " + (ex.InnerException?.Message ?? ex.Message), true);
                await Common.MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error);
            }            
            return false;
        }
        private async Task<bool> CheckCredentialsApp()
        {

            // Stored credentials are tried only when user, password and panel name are all
            // present.
            if (!string.IsNullOrEmpty(Config.User) && !string.IsNullOrEmpty(Config.Password) && !string.IsNullOrEmpty(Config.PanelName))
            {
                if (Config.RememberCredentials || isUserAskedForLogin)
                {
                    var session = new Session(Config.User, Config.Password, Config.PanelName);
                    // Permissions are checked before login. The error is shown but login still
                    // runs, and success needs both the login and the permission.
                    var stockPermissions = Config.CheckStockPermissions();
                    if (!stockPermissions)
                    {
                        await Common.MessageBox.Show(LabelConnectionError, LabelStockPermissionsError, MessageBoxTypes.Error);
                    }
                    if (await CheckLogin(session) && stockPermissions)
                    {
                        return true;
                    }
                }
            }

            // Every failed or skipped login reaches this point, so the next attempt uses the
            // credentials entered on the login page.
            isUserAskedForLogin = true;

            // Looks for an open login page in the modal stack so that a second one is not pushed
            // over it.
            var openLoginPages = this
                .mainPage
                .Navigation
                .ModalStack
                .Where(x => x.BindingContext is LoginViewModel);

            if (!openLoginPages.Any())
            {
                var login = new LoginPage();
                if (login.BindingContext is LoginViewModel loginVm)
                    loginVm.CallBack = CheckCredentialsUser;
                await this
                    .mainPage
                    .Navigation
                    .PushModalAsync(login, Fenrorex.Mobile.Common.Settings.WithAnimatePage);

                // If the data has loaded, the Start page is set up behind the modal login page.
                if (Config.ProgressBar.CheckLicenseOk
                    && Config.ProgressBar.ShopDataOk
                    && Config.ProgressBar.UsersDataOk 
                    && Config.ProgressBar.StockLocationsDataOk)
                {
                    await this.NavigateFromMenu(MenuItemType.Start);
                }
                    
            }
            // Returns false on every path that reaches here; a successful login arrives through
            // the callback instead.
            return false;
        }
        /// <summary>
        /// On failure, pushes the panel login page with CheckCredentials as its callback, so a
        /// successful panel login reruns the whole chain.
        /// </summary>
        private async Task<bool> CheckCredentialsPanel()
        {
            if (!string.IsNullOrEmpty(Config.PanelUser) && !string.IsNullOrEmpty(Config.PanelPassword) && !string.IsNullOrEmpty(Config.PanelName))
            {
                Session session = new Session(Config.PanelUser, Config.PanelPassword, Config.PanelName);
                if (await CheckLogin(session))
                {
                    return true;
                }
            }

            var loginPage = new PanelLoginPage();
            if (loginPage.BindingContext is PanelLoginViewModel loginVm)
                loginVm.CallBack = CheckCredentials;
            await this.mainPage.Navigation.PushModalAsync(loginPage, Fenrorex.Mobile.Common.Settings.WithAnimatePage);
            return false;
        }
        /// <summary>
        /// Clears only the app password and the remember flag, so CheckCredentials below logs the
        /// panel in again and then shows the app login page. The ProgressBar flags stay set, so the
        /// data loads are skipped.
        /// </summary>
        public async Task Logout()
        {
            IsLogin = false;
            this.menuPage.IsVisible = this.IsLogin;
            AutoLogoutProc.Value.Stop();
            await Fenrorex.Mobile.Common.Settings.CloseAllPage();
            await Task.Delay(300);
            this.Config.RememberCredentials = false;
            isUserAskedForLogin = false;
            this.Config.Password = string.Empty;

            // Keeps the ProcesData entry and drops every other cached page so that they are
            // rebuilt.
            var startPage = this.menuPages[MenuItemType.ProcesData];
            this.menuPages.Clear();
            this.menuPages.Add(MenuItemType.ProcesData, startPage);
            await this.CheckCredentials();
            // If any required load is still unfinished, shows the ProcesData page instead of
            // leaving the previous Detail page.
            if (!Config.ProgressBar.CheckLicenseOk
                || !Config.ProgressBar.ShopDataOk
                || !Config.ProgressBar.UsersDataOk
                || !Config.ProgressBar.StockLocationsDataOk)
            {
                await this.NavigateFromMenu(MenuItemType.ProcesData);
            }
        }
        /// <summary>
        /// Drops cached pages other than ProcesData so that they are rebuilt for the new stock on
        /// the next navigation.
        /// </summary>
        public void OnStockChanged()
        {
            var startPage = this.menuPages[MenuItemType.ProcesData];
            this.menuPages.Clear();
            this.menuPages.Add(MenuItemType.ProcesData, startPage);
        }
        /// <summary>
        /// Clears the panel credentials and every load flag before calling Logout. Its
        /// CheckCredentials then finds no panel credentials and shows the panel login page, and all
        /// data is reloaded after the next panel login.
        /// </summary>
        public async Task LogoutFromPanel()
        {
            Config.PanelName = string.Empty;
            Config.PanelUser = string.Empty;
            Config.PanelPassword = string.Empty;
            Config.PanelClientId = 0;
            Config.ProgressBar.CheckLicenseOk = false;
            Config.ProgressBar.ShopDataOk = false;
            Config.ProgressBar.UsersDataOk = false;
            Config.ProgressBar.StockLocationsDataOk = false;
            Config.ProgressBar.SendLogOk = false;
            Config.ProgressBar.PrintersDataOk = false;
            await Logout();
            this.mainPage.Detail = new NavigationPage( new ProcesDataPage());
        }
        private ICommand appearingCommand;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync(AppearingProc));
        /// <summary>
        /// Registers this device for the panel subscription, sending the device id and a hash built
        /// from it. Any outcome other than an active full or demo subscription shows an error whose
        /// callback runs NoSubscriptionProc.
        /// </summary>
        private async Task CheckingSubscription()
        {
            if (!this.Config.ProgressBar.CheckLicenseOk)
            {
                try
                {
                    var session = new Session(Config.PanelUser, Config.PanelPassword, Config.PanelName);
                    var api = new SessionApi.AppSubscriptionApi(session);
                    var request = new SetActiveRequest();
                    
                    request.@params = new SetActiveParams();
                    request.@params.deviceId = Fenrorex.Mobile.Common.Device.Id;
                    request.@params.programType = SetActiveProgramType.normal;
                    request.@params.hash = await api.BuildHashDeviceID(Fenrorex.Mobile.Common.Device.Id);
                    request.@params.info = api.GetInfo();

                    var response = await api.SetActive(request);

                    // A missing errors object counts as a failure too: null != 0 is true. Only a
                    // faultCode of 0 passes.
                    if (response == null || response.errors?.faultCode != 0)
                    {
                        await Common.MessageBox.Show(LabelNoSubscriptionMessage, response?.errors?.faultString, MessageBoxTypes.Error, NoSubscriptionProc);
                    }
                    else if (response.result?.subscriptionType != SetActiveSubscriptionType.full
                        && response.result?.subscriptionType != SetActiveSubscriptionType.demo)
                    {
                        await Common.MessageBox.Show(LabelNoSubscription, LabelNoSubscriptionMessage, MessageBoxTypes.Error, NoSubscriptionProc);
                    }
                    else
                    {
                        this.Config.ProgressBar.CheckLicenseOk = true;
                    }

                    // On failure the panel password is cleared, so the next CheckCredentialsPanel
                    // falls through to the panel login page.
                    if (!this.Config.ProgressBar.CheckLicenseOk)
                    {
                        this.Config.PanelPassword = string.Empty;
                    }
                    
                }
                catch (Exception ex)
                {
                    var msg = ex.InnerException?.Message ?? ex.Message;
                    await eventHelper.AddEvent(EventCode.scanner_app_error, ex.ToString(), true);
                    // The callback of the connection-error message closes the application.
                    await Common.MessageBox.Show(LabelConnectionError, msg, MessageBoxTypes.Error, async callBackType => await Task.Run(() => { Fenrorex.Mobile.Common.Device.CloseApplication(); }));
                }
            }
        }
        /// <summary>
        /// Opens the panel's applications page in the browser, using PanelName as the host, then
        /// closes the application.
        /// </summary>
        private async Task NoSubscriptionProc(CallBackTypes callBackType)
        {
            await Launcher.OpenAsync(new Uri($"https://{Config.PanelName}/panel/applications.php?action=display&app=iaiscanner"));
            Fenrorex.Mobile.Common.Device.CloseApplication();
        }
        /// <summary>
        /// Loads shop data including courier and fiscal details. On failure the flag stays false,
        /// so the next CheckCredentials retries, and the error message's callback closes the app.
        /// </summary>
        private async Task GetShopData()
        {
            if (!this.Config.ProgressBar.ShopDataOk)
            {
                try
                {
                    Session session = new Session(Config.PanelUser, Config.PanelPassword, Config.PanelName);
                    ScannerApi.ScannerApi api = new ScannerApi.ScannerApi(session);
                    ScannerModels.Scanner.GetShopDataRequest request = new ScannerModels.Scanner.GetShopDataRequest();
                    request.return_courier = true;
                    request.return_fiscal = true;
                    Config.ShopData = await api.GetShopData(request);
                    Config.ProgressBar.ShopDataOk = true;
                }
                catch (Exception ex)
                {
                    string msg = ex.InnerException?.Message ?? ex.Message;
                    await eventHelper.AddEvent(EventCode.scanner_app_error, ex.ToString(), true);
                    await Common.MessageBox.Show(LabelConnectionError, msg, MessageBoxTypes.Error, async callBackType => await Task.Run(() => { Fenrorex.Mobile.Common.Device.CloseApplication(); }));
                }
            }
        }
        /// <summary>
        /// Loads panel users into Config.UsersData, with the same retry and close-on-error handling
        /// as GetShopData.
        /// </summary>
        private async Task GetUsersData()
        {
            if (!this.Config.ProgressBar.UsersDataOk)
            {
                try
                {
                    Session session = new Session(Config.PanelUser, Config.PanelPassword, Config.PanelName);
                    SessionApi.UsersApi api = new SessionApi.UsersApi(session);
                    SessionModels.Users.GetRequest request = new SessionModels.Users.GetRequest();
                    Config.UsersData = await api.Get(request);
                    Config.ProgressBar.UsersDataOk = true;
                }
                catch (Exception ex)
                {
                    string msg = ex.InnerException?.Message ?? ex.Message;
                    await eventHelper.AddEvent(EventCode.scanner_app_error, ex.ToString(), true);
                    await Common.MessageBox.Show(LabelConnectionError, msg, MessageBoxTypes.Error, async callBackType => await Task.Run(() => { Fenrorex.Mobile.Common.Device.CloseApplication(); }));
                }
            }
        }
        /// <summary>
        /// Counts as done without loading when no stock is selected (StockId below 1) or the app
        /// credentials are incomplete.
        /// </summary>
        private async Task GetStockLocationsData()
        {
            if (Config.StockId < 1 || string.IsNullOrEmpty(Config.User) || string.IsNullOrEmpty(Config.Password) || string.IsNullOrEmpty(Config.PanelName))
            {
                Config.ProgressBar.StockLocationsDataOk = true;
            }
            if (!this.Config.ProgressBar.StockLocationsDataOk)
            {
                try
                {
                    await LocationHelper.GetLocationListProc();
                    Config.ProgressBar.StockLocationsDataOk = true;
                }
                catch (Exception ex)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_error, ex.ToString(), true);
                }
            }
        }
        /// <summary>
        /// Loads the panel's printers. Failure leaves PrintersDataOk false and shows a message that
        /// closes the app, but this flag does not gate navigation to Start.
        /// </summary>
        private async Task GetPrintersData()
        {
            if (!this.Config.ProgressBar.PrintersDataOk)
            {
                try
                {
                    Session session = new Session(Config.PanelUser, Config.PanelPassword, Config.PanelName);
                    SessionApi.FiskalizatorApi api = new SessionApi.FiskalizatorApi(session);
                    SessionModels.Fiskalizator.GetPanelPrintersRequest request = new SessionModels.Fiskalizator.GetPanelPrintersRequest();
                    Config.Printers = await api.GetPanelPrinters(request);
                    Config.ProgressBar.PrintersDataOk = true;
                }
                catch (Exception ex)
                {
                    var msg = ex.InnerException?.Message ?? ex.Message;
                    await eventHelper.AddEvent(EventCode.scanner_app_error, ex.ToString(), true);
                    await Common.MessageBox.Show(LabelConnectionError, msg, MessageBoxTypes.Error, async callBackType => await Task.Run(() => { Fenrorex.Mobile.Common.Device.CloseApplication(); }));
                }
            }
        }
    }
}
