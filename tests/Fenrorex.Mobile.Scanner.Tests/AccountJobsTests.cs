/*
 * Drives the running scanner app through its side menu, commands and popups against a panel host,
 * then checks the config, the modal and popup stacks and the host's Store. Each test signs in
 * first, acts, and waits for the page or popup that should follow before it asserts, because the
 * app's reactions arrive later than the call that causes them. Step reaches MainViewModel's
 * non-public start-up methods by reflection, so one stage of the start can run on its own. Tests
 * that change settings (remembered login, auto-logout, panel name, password) set them back in a
 * finally block or by signing in again at the end. The two tests that close the app wait for its
 * exit code instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.ViewModels;
using Fenrorex.Mobile.Scanner.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Fenrorex.Mobile.Scanner.Tests
{
    /// <summary>
    /// The jobs at start-up and of the account: panel login, the subscription check, start-up data, app-user login,
    /// product sync, auto-logout, the logouts and closing the app.
    /// </summary>
    public class AccountJobsTests
    {
        /// <summary>
        /// The panel's text for a refused login. The panel-logout test also uses it to pick the
        /// subscription refusal out of the popup stack, as the one ErrorMessageViewModel whose
        /// message differs from it.
        /// </summary>
        const string LoginFault = "Login failure: invalid login or key";

        /// <summary>Runs a step of MainViewModel's start (e.g. the loads behind the subscription check) as the app runs it.</summary>
        static Task Step(string name) => TheApp.Ui(() =>
            (Task)typeof(MainViewModel).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(TheApp.ShellViewModel, null));

        /// <summary>Taps an entry of the side menu.</summary>
        static async Task Menu(MenuItemType id)
        {
            // The menu view model comes from the master page's BindingContext. Setting
            // SelectedItem is what runs the menu's navigation.
            var menu = await TheApp.Ui(() => (MenuViewModel)TheApp.Shell.Master.BindingContext);
            await TheApp.Ui(() => menu.SelectedItem = menu.ItemsSource.First(x => x.Id == id));
            // Any other entry counts as done once the menu is no longer busy and has reset
            // SelectedItem to null. CloseApp is not waited on this way; its caller waits on the
            // app's exit code instead.
            if (id != MenuItemType.CloseApp)
            {
                await TheApp.Until(() => menu.IsNotBusy && menu.SelectedItem == null);
            }
        }

        /// <summary>
        /// The login form is a modal page, so it is looked for on the modal stack, not on the popup
        /// stack where the messages go.
        /// </summary>
        static Task<bool> LoginFormShown() => TheApp.Ui(() => TheApp.Shell.Navigation.ModalStack.Any(p => p is LoginPage));

        /// <summary>
        /// Filtering by panel name keeps rows of other panels out of the counts and lookups below.
        /// </summary>
        static Task<List<ProductFull>> LocalProducts(string panel) =>
            TheApp.Main.InvokeAsync(() => new SqlHelper<ProductFull>().GetItemsAsync(x => x.PanelName == panel));

        [Fact]
        public async Task LogOutOfThePanelThenPanelLoginAndTheRefusedSubscriptionClosesTheApp()
        {
            await TheApp.SignIn();
            var host = await Panel.Host;

            await Menu(MenuItemType.LogoutFromPanel);
            var form = await TheApp.Shown<PanelLoginViewModel>();
            await TheApp.Ui(() =>
            {
                // After a panel logout there are no panel credentials, the client id is 0 and
                // every step flag is false. The detail's root page shows this very progress bar,
                // under the modal form.
                Assert.True(string.IsNullOrEmpty(TheApp.Config.PanelName) && string.IsNullOrEmpty(TheApp.Config.PanelUser) && string.IsNullOrEmpty(TheApp.Config.PanelPassword));
                Assert.Equal(0, TheApp.Config.PanelClientId);
                var bar = TheApp.Config.ProgressBar;
                Assert.False(bar.CheckLicenseOk || bar.ShopDataOk || bar.UsersDataOk || bar.StockLocationsDataOk || bar.PrintersDataOk || bar.SendLogOk);
                Assert.Same(bar, ((NavigationPage)TheApp.Shell.Detail).RootPage.BindingContext);
                Assert.True(form.IsModal);
            });

            // A wrong password: the panel's fault text, the form stays.
            await TheApp.Ui(() => { form.PanelName = host.PanelName; form.PanelUser = "admin"; form.PanelPassword = "admin321"; });
            await TheApp.Tap(form.LoginCommand, null, form);
            var fault = await TheApp.Shown<ErrorMessageViewModel>();
            Assert.Equal(LoginFault, fault.Message);
            await TheApp.Tap(fault.CancelCommand, null, fault);
            await TheApp.Shown<PanelLoginViewModel>();
            // The refused login saved nothing. The recorded changes below show the name is written
            // only once the panel accepts.
            Assert.True(await TheApp.Ui(() => string.IsNullOrEmpty(TheApp.Config.PanelName)));

            // The right one: saved, the form closes and the start goes on to the subscription check, which refuses.
            var saved = new List<string>();
            // Records each config change as Name=value, reading the value through IConfig. A
            // property that IConfig lacks gives null, which the concatenation turns into an empty
            // value.
            PropertyChangedEventHandler record = (s, e) => saved.Add(e.PropertyName + "=" + typeof(IConfig).GetProperty(e.PropertyName)?.GetValue(s));
            await TheApp.Ui(() => { ((INotifyPropertyChanged)TheApp.Config).PropertyChanged += record; form.PanelPassword = "admin123"; });
            await TheApp.Ui(() => form.LoginCommand.Execute(null));
            // Waits for an error popup whose message is not the login fault, which is the
            // subscription refusal that the start shows after the form has closed.
            await TheApp.Until(() => PopupNavigation.Instance.PopupStack.Any(p => p.BindingContext is ErrorMessageViewModel e && e.Message != LoginFault));
            var refusal = await TheApp.Ui(() => PopupNavigation.Instance.PopupStack.Select(p => p.BindingContext).OfType<ErrorMessageViewModel>().First(e => e.Message != LoginFault));
            await TheApp.Ui(() =>
            {
                ((INotifyPropertyChanged)TheApp.Config).PropertyChanged -= record;
                Assert.DoesNotContain(TheApp.Shell.Navigation.ModalStack, p => p is PanelLoginPage);
                // The order of saves: name, user and password on success, then the password
                // cleared again, so only the name and user stay. PanelClientId also starts with
                // Panel and is filtered out, since its value is not checked here.
                Assert.Equal(new[] { "PanelName=" + host.PanelName, "PanelUser=admin", "PanelPassword=admin123", "PanelPassword=" },
                    saved.Where(x => x.StartsWith("Panel") && !x.StartsWith("PanelClientId")));
                Assert.Equal(host.PanelName, TheApp.Config.PanelName);
                Assert.Equal("admin", TheApp.Config.PanelUser);
                Assert.True(string.IsNullOrEmpty(TheApp.Config.PanelPassword));
                Assert.Equal(TheApp.ShellViewModel.LabelNoSubscriptionMessage, refusal.Title);
            });
            Assert.Contains("no active subscription", refusal.Message);

            // OK: the panel's applications page goes to the browser and the app closes; the host ends with 0.
            await TheApp.Ui(() => refusal.CancelCommand.Execute(null));
            // Cancelling the refusal opens the panel's applications page in the browser and ends
            // the app. WaitAsync throws a TimeoutException after ten seconds, and 0 is the
            // expected exit code.
            Assert.Equal(0, await TheApp.Main.Exited.WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.StartsWith($"https://{host.PanelName}/panel/applications.php?action=display&app=", Launcher.LastOpenedUri.ToString());
        }

        [Fact]
        public async Task StartUpDataLoadsIntoTheConfigAndTheEventsReachThePanel()
        {
            await TheApp.SignIn();
            var host = await Panel.Host;
            // A new Guid makes this event's text unique, so it can be found among the other events
            // in the host's Store.
            var note = "AccountJobs unsent event " + Guid.NewGuid();
            await TheApp.Ui(() => DependencyService.Get<IEventLogSqlHelper>().AddEvent(EventCode.scanner_app_warning, note, false));
            // Clears what the loads fill in, together with their flags, and drops the locations of
            // stock 1, so the checks below pass only if each load ran again.
            var bar = await TheApp.Ui(() =>
            {
                var b = TheApp.Config.ProgressBar;
                b.ShopDataOk = b.UsersDataOk = b.StockLocationsDataOk = b.PrintersDataOk = false;
                TheApp.Config.ShopData = null;
                TheApp.Config.UsersData = null;
                TheApp.Config.Printers = null;
                TheApp.Config.Locations.Remove(1);
                return b;
            });

            // The loads and the sending of the log, as the app runs them behind the subscription check.
            await Task.WhenAll(Step("GetShopData"), Step("GetUsersData"), Step("GetPrintersData"), Step("GetStockLocationsData"),
                TheApp.Ui(() => DependencyService.Get<IEventLogSqlHelper>().SendEvents(false)));
            // Every flag must be set again and the data restored: two stocks, only stock 1 open to
            // the login ewa, the signed-in user's full name, printer 1's access key and location
            // LA01 of stock 1.
            await TheApp.Ui(() =>
            {
                Assert.True(bar.ShopDataOk && bar.UsersDataOk && bar.StockLocationsDataOk && bar.PrintersDataOk);
                Assert.Equal(new[] { "Magazyn główny", "Sklep" }, TheApp.Config.GetStocks().Values);
                Assert.Equal(new[] { 1 }, TheApp.Config.GetStocksAvailable("ewa").Keys);
                Assert.Equal("Jan Kowalski", TheApp.Config.UserName);
                Assert.Equal("k-print-1", TheApp.Config.Printers.results.instancePrinters["1"].accessKey);
                Assert.Contains(TheApp.Config.Locations[1], l => l.locationCode == "LA01");
            });
            // The host's Store is read only under a lock on it, as everywhere in these tests. The
            // sent event must carry the signed-in login.
            lock (host.Store)
            {
                Assert.Contains(host.Store.Events, e => e.details == note && e.user == "jan");
            }

            // The panel can't be reached: the connection error, the flag stays false.
            try
            {
                // Points the panel at port 1 on the local machine, where no panel answers. The
                // flag is cleared first, so that its staying false shows the load failed.
                await TheApp.Ui(() => { TheApp.Config.PanelName = "localhost:1"; bar.ShopDataOk = false; });
                await Step("GetShopData");
                var error = await TheApp.Shown<ErrorMessageViewModel>();
                Assert.Equal(await TheApp.Ui(() => TheApp.ShellViewModel.LabelConnectionError), error.Title);
                Assert.False(bar.ShopDataOk);
            }
            finally
            {
                // Signs in again whether or not the asserts pass, because the panel name was
                // pointed at an unreachable host.
                await TheApp.SignIn();
            }
        }

        [Fact]
        public async Task AppUserLogin()
        {
            // Ewa's remembered login to stock 2, to which she has no rights: the app-user check after the subscription
            // check gives the stock-permission message and opens the login form.
            await TheApp.SignIn("ewa", "ewa123", 2);
            try
            {
                // With remembered credentials, CheckCredentialsUser tries the stored login at
                // once. For stock 2, which this user may not use, it shows the stock-permission
                // message, and cancelling that opens the login form.
                await TheApp.Ui(() => TheApp.Config.RememberCredentials = true);
                await Step("CheckCredentialsUser");
                var fault = await TheApp.Shown<ErrorMessageViewModel>();
                Assert.Equal(await TheApp.Ui(() => TheApp.ShellViewModel.LabelStockPermissionsError), fault.Message);
                await TheApp.Tap(fault.CancelCommand, null, fault);
                var form = await TheApp.Shown<LoginViewModel>();
                await TheApp.Ui(() =>
                {
                    // Every panel user is offered, and the stock list follows the chosen user: one
                    // stock for the user whose remembered login failed, two for the user who logs
                    // in next.
                    Assert.Equal(new[] { "Administrator", "Jan Kowalski", "Ewa Nowak" }, form.Users);
                    form.UserName = "Ewa Nowak";
                    Assert.Equal(new[] { "Magazyn główny" }, form.StocksAvailable);
                    form.UserName = "Jan Kowalski";
                    Assert.Equal(new[] { "Magazyn główny", "Sklep" }, form.StocksAvailable);
                });

                // A wrong password: the panel's fault text, the form stays.
                await TheApp.Ui(() => { form.StockName = "Magazyn główny"; form.Password = "jan321"; });
                await TheApp.Tap(form.LoginCommand, null, form);
                fault = await TheApp.Shown<ErrorMessageViewModel>();
                Assert.Equal(LoginFault, fault.Message);
                // The panel's fault text is also kept on the form, in LoginResultMsg.
                Assert.Equal(LoginFault, form.LoginResultMsg);
                await TheApp.Tap(fault.CancelCommand, null, fault);
                Assert.True(await LoginFormShown());

                // The right one: saved, the form closes (nothing is left over the page below), the menu shows.
                await TheApp.Ui(() => form.Password = "jan123");
                await TheApp.Tap(form.LoginCommand, null, form);
                // The form closes only after the login completes, so the checks wait until no
                // LoginPage is left on the modal stack.
                await TheApp.Until(() => !TheApp.Shell.Navigation.ModalStack.Any(p => p is LoginPage));
                await TheApp.Ui(() =>
                {
                    // Detail may be a NavigationPage or a plain page. Either way its visible page
                    // must be TheApp.Top, so no popup or modal is left over it.
                    Assert.Same((TheApp.Shell.Detail as NavigationPage)?.CurrentPage ?? TheApp.Shell.Detail, TheApp.Top);
                    Assert.Equal("jan", TheApp.Config.User);
                    // Stock 1 is the stock picked by name above, the same one that
                    // GetStocksAvailable gives for ewa in the start-up data test.
                    Assert.Equal(1, TheApp.Config.StockId);
                    Assert.Equal("jan123", TheApp.Config.Password);
                    Assert.True(TheApp.ShellViewModel.IsLogin);
                    Assert.True(TheApp.Shell.Master.IsVisible);
                });
            }
            finally
            {
                // Put back even when an assert fails.
                await TheApp.Ui(() => TheApp.Config.RememberCredentials = false);
            }
        }

        [Fact]
        public async Task ProductSync()
        {
            await TheApp.SignIn();
            var host = await Panel.Host;
            var panel = host.PanelName;
            // A device that never synchronized; the Start page, as the app opens it after the subscription check.
            await TheApp.Ui(() => TheApp.Config.LastProductSynchronization = default);
            await TheApp.Ui(() => TheApp.ShellViewModel.NavigateFromMenu(MenuItemType.Start));
            var start = await TheApp.Ui(() => (StartViewModel)((NavigationPage)TheApp.Shell.Detail).RootPage.BindingContext);

            await TheApp.Ui(() => TheApp.ShellViewModel.SynchronizationCallBack(CallBackTypes.Ok));
            var question = await TheApp.Shown<QuestionMessageViewModel>();
            Assert.Contains(start.LabelNoData, question.Message);
            await TheApp.Tap(question.YesCommand, null, start);
            var rows = await LocalProducts(panel);
            lock (host.Store)
            {
                // One local row is expected for each size of each product that is not deleted on
                // the server. Codes are compared without case, and barcodes are compared
                // lowercased and in order.
                var skus = host.Store.Products.Where(p => p.DeletedAt == null).SelectMany(p => p.Sizes.Select(s => (p, s))).ToList();
                Assert.Equal(skus.Count, rows.Count);
                foreach (var (p, s) in skus)
                {
                    var row = rows.Single(r => r.ProductID == p.Id && r.SizeID == s.Size);
                    // CodeFenrorex is the product id, a hyphen and the size. For example, a
                    // product with Id 61 and a size S gives 61-S.
                    Assert.Equal($"{p.Id}-{s.Size}", row.CodeFenrorex, ignoreCase: true);
                    Assert.Equal(s.CodeExtern, row.CodeExtern, ignoreCase: true);
                    Assert.Equal(s.CodeProducer, row.CodeProducer, ignoreCase: true);
                    Assert.Equal(s.Barcodes.Select(b => b.ToLower()), row.CodeProducerBarcodes.Select(b => b.value.ToLower()));
                }
            }
            var synchronized = await TheApp.Ui(() => TheApp.Config.LastProductSynchronization);
            // The finished sync stores its time, which must lie within the last minute.
            Assert.True(synchronized > DateTime.Now.AddMinutes(-1));

            // One product changed and one deleted on the server; the Settings button's sync brings both.
            lock (host.Store)
            {
                // Product 61's first size gets a new external code and product 62 is deleted, so
                // the next sync must bring both an update and a removal.
                host.Store.UpdateProduct(61, p => p.Sizes[0].CodeExtern = "LIN-50");
                host.Store.DeleteProduct(62);
            }
            await TheApp.Ui(() => TheApp.ShellViewModel.NavigateFromMenu(MenuItemType.Settings));
            var settings = await TheApp.Ui(() => (SettingsViewModel)((NavigationPage)TheApp.Shell.Detail).RootPage.BindingContext);
            await TheApp.Tap(settings.SynchronizationCommand);
            question = await TheApp.Shown<QuestionMessageViewModel>();
            await TheApp.Tap(question.YesCommand, null, settings);
            rows = await LocalProducts(panel);
            // The code is stored lowercased: the server's LIN-50 becomes lin-50, and the
            // comparison here is exact.
            Assert.Equal("lin-50", rows.Single(r => r.ProductID == 61).CodeExtern);
            Assert.DoesNotContain(rows, r => r.ProductID == 62);

            // The menu's sync, aborted as soon as it runs: it stops between pages, the change is not fetched.
            lock (host.Store)
            {
                host.Store.UpdateProduct(61, p => p.Sizes[0].CodeExtern = "LIN-100");
            }
            // The last sync time before the aborted run, kept to show that the abort stores no new
            // one.
            synchronized = await TheApp.Ui(() => TheApp.Config.LastProductSynchronization);
            await Menu(MenuItemType.Synchronization);
            question = await TheApp.Shown<QuestionMessageViewModel>();
            // As soon as IsSynchronizationRunning turns true, the abort command runs from inside
            // the change notification. The change to LIN-100 must then never reach the device, and
            // the stored time must stay as it was.
            PropertyChangedEventHandler abort = (s, e) =>
            {
                if (e.PropertyName == nameof(StartViewModel.IsSynchronizationRunning) && start.IsSynchronizationRunning)
                    start.AbortSynchronizationCommand.Execute(null);
            };
            await TheApp.Ui(() => start.PropertyChanged += abort);
            await TheApp.Tap(question.YesCommand, null, start);
            await TheApp.Ui(() => start.PropertyChanged -= abort);
            Assert.Equal("lin-50", (await LocalProducts(panel)).Single(r => r.ProductID == 61).CodeExtern);
            Assert.Equal(synchronized, await TheApp.Ui(() => TheApp.Config.LastProductSynchronization));

            // A password the panel no longer takes: its fault text, once, and the sync ends.
            await TheApp.Ui(() => TheApp.Config.Password = "jan321");
            await TheApp.Ui(() => TheApp.ShellViewModel.SynchronizationCallBack(CallBackTypes.Ok));
            question = await TheApp.Shown<QuestionMessageViewModel>();
            await TheApp.Tap(question.YesCommand, null, question);
            var fault = await TheApp.Shown<ErrorMessageViewModel>();
            Assert.Equal(LoginFault, fault.Message);
            await TheApp.Tap(fault.CancelCommand, null, start);
            Assert.Empty(await TheApp.Ui(() => PopupNavigation.Instance.PopupStack));
            // Signs in again to restore the password the panel accepts.
            await TheApp.SignIn();
        }

        [Fact]
        public async Task AutoLogoutOnResume()
        {
            await TheApp.SignIn();
            // The remembered app-user login after the subscription check (it starts auto-logout), then Start.
            await TheApp.Ui(() => TheApp.Config.RememberCredentials = true);
            await Step("CheckCredentialsUser");
            await TheApp.Ui(() => TheApp.ShellViewModel.NavigateFromMenu(MenuItemType.Start));
            Assert.True(await TheApp.Ui(() => TheApp.ShellViewModel.IsLogin));
            try
            {
                // Resumed before the minutes passed: still logged in.
                await TheApp.Ui(() => { TheApp.Config.AutoLogout = true; TheApp.Config.AutoLogoutMinutes = 15; });
                await TheApp.Ui(() => Application.Current.SendResume());
                await TheApp.Ui(() => Assert.True(TheApp.ShellViewModel.IsLogin && TheApp.Config.Password == "jan123"));

                // Resumed after them (the minutes set to 0): logged out, the login form shows.
                await TheApp.Ui(() => TheApp.Config.AutoLogoutMinutes = 0);
                await TheApp.Ui(() => Application.Current.SendResume());
                await TheApp.Until(() => TheApp.Shell.Navigation.ModalStack.Any(p => p is LoginPage)
                    && ((NavigationPage)TheApp.Shell.Detail).RootPage is ProcesDataPage);
                await TheApp.Ui(() => Assert.False(TheApp.ShellViewModel.IsLogin || TheApp.Shell.Master.IsVisible || !string.IsNullOrEmpty(TheApp.Config.Password)));
            }
            finally
            {
                // Auto-logout is switched off and set back to 15 minutes, even when an assert
                // fails.
                await TheApp.Ui(() => { TheApp.Config.AutoLogout = false; TheApp.Config.AutoLogoutMinutes = 15; });
            }
        }

        [Fact]
        public async Task LogOutOfTheAppThenCloseTheApp()
        {
            await TheApp.SignIn();
            // Remembering is switched on first, so the check below shows that logging out turns it
            // off.
            await TheApp.Ui(() => TheApp.Config.RememberCredentials = true);

            // Log out: the credentials are checked again and the login form shows, the password cleared.
            await Menu(MenuItemType.LogoutFromApp);
            // Logging out of the app shows the login form, empties the password, turns the
            // remembered login off and hides the menu.
            Assert.True(await LoginFormShown());
            await TheApp.Ui(() =>
            {
                Assert.True(string.IsNullOrEmpty(TheApp.Config.Password));
                Assert.False(TheApp.Config.RememberCredentials);
                Assert.False(TheApp.ShellViewModel.IsLogin || TheApp.Shell.Master.IsVisible);
            });

            // Close the app: the host ends with 0.
            await Menu(MenuItemType.CloseApp);
            // Closing from the menu ends the app with exit code 0. Menu does not wait for the menu
            // to settle for this entry.
            Assert.Equal(0, await TheApp.Main.Exited.WaitAsync(TimeSpan.FromSeconds(10)));
        }
    }
}
