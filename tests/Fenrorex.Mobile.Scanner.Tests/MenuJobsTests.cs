/*
 * Drives the app's menu jobs end to end against a running panel host. Each test signs in and opens
 * an entry the way a menu tap does. It then acts through view model commands and the page's
 * controls. Results are checked in three places: what the screen shows, the local SQLite rows, and
 * what the host's Store has received. Tests that change the Store or the app's config put them
 * back in finally blocks, and most end with Back so the next test starts from the start page. The
 * static helpers at the end open menu entries, close message popups after checking their text,
 * read local rows and count the events the host got.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.ViewModels;
using Fenrorex.Mobile.Scanner.ViewModels.Products;
using Fenrorex.Mobile.Scanner.Views;
using Fenrorex.Mobile.Scanner.Views.Products;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;
using ZXing.Net.Mobile.Forms;

namespace Fenrorex.Mobile.Scanner.Tests
{
    /// <summary>
    /// The menu's jobs (event log, printer settings, settings, about, demo) and the ones across screens (help, camera).
    /// Help choices are made as ewa, so jan's help popups stay as the other tests expect them.
    /// </summary>
    public class MenuJobsTests
    {
        [Fact]
        public async Task EventLogSendsAtStartAndOnceTenWaitThenListsTheEventsAndOpensOne()
        {
            var host = await Panel.Host;
            await TheApp.SignIn();
            var events = await TheApp.Ui(() => DependencyService.Get<IEventLogSqlHelper>());
            // Stored before the panel login so that the start's flush has a known event to send.
            await TheApp.Ui(() => events.AddEvent(EventCode.scanner_app_warning, "MenuJobs before the start", false));

            // At start (here after logging out of the panel): the panel login, then the loads, which flush the log.
            var panelLogin = await Menu<PanelLoginViewModel>(MenuItemType.LogoutFromPanel);
            // Fills the login form as a user would, with the host's own panel name and its admin
            // credentials.
            await TheApp.Ui(() => { panelLogin.PanelName = host.PanelName; panelLogin.PanelUser = "admin"; panelLogin.PanelPassword = "admin123"; });
            await TheApp.Tap(panelLogin.LoginCommand);
            // The app's login page reaching the modal stack marks the panel login and the loads as
            // done; the longer limit of 30 allows for those loads.
            await TheApp.Until(() => TheApp.Shell.Navigation.ModalStack.Any(p => p.BindingContext is LoginViewModel), 30);
            // The licence check refuses (its popup stays open); the closed panel login lets MainPage run the check a second time.
            await Task.Delay(1500);
            // The licence refusal shows as an ErrorMessageViewModel popup whose title is the
            // shell's no-subscription label, so the titles of all popups on the stack are searched
            // for it.
            Assert.Contains(await TheApp.Ui(() => TheApp.ShellViewModel.LabelNoSubscriptionMessage),
                await TheApp.Ui(() => PopupNavigation.Instance.PopupStack.Select(p => (p.BindingContext as ErrorMessageViewModel)?.Title).ToList()));
            // After the flush, the pre-start event is marked sent locally and at least one
            // matching event has reached the host.
            Assert.True((await Rows<EventLog>(e => e.Message == "MenuJobs before the start")).Single().IsSend);
            Assert.NotEqual(0, Sent(host, "MenuJobs before the start"));
            await TheApp.SignIn();

            // Nothing goes while fewer than ten wait; the tenth sends them all in one package.
            var panel = host.PanelName;
            // Counts what already waits for this panel so the loop tops the queue up to nine. With
            // 3 waiting, for example, six more are added, and none of them may be sent yet.
            var waiting = (await Rows<EventLog>(e => e.PanelName == panel && !e.IsSend)).Count;
            for (var i = waiting; i < 9; i++)
            {
                var n = i;
                await TheApp.Ui(() => events.AddEvent(EventCode.scanner_app_warning, $"MenuJobs waiting {n}", true));
            }
            Assert.All(await Rows<EventLog>(e => e.Message.StartsWith("MenuJobs waiting")), e => Assert.False(e.IsSend));
            Assert.Equal(0, Sent(host, "MenuJobs waiting"));
            // This event makes ten waiting, which triggers the send of all of them together.
            await TheApp.Ui(() => events.AddEvent(EventCode.scanner_app_warning, "MenuJobs tenth", true));
            var sent = await Rows<EventLog>(e => e.Message.StartsWith("MenuJobs waiting") || e.Message == "MenuJobs tenth");
            Assert.All(sent, e => Assert.True(e.IsSend));
            // A single distinct PackageIdent across the ten rows shows they went in one package.
            Assert.Single(sent.Select(e => e.PackageIdent).Distinct());
            // The host received as many matching events as were marked sent locally.
            Assert.Equal(sent.Count, Sent(host, "MenuJobs waiting") + Sent(host, "MenuJobs tenth"));

            // The list, newest first, and one event's details.
            var log = await Menu<EventLogViewModel>(MenuItemType.EventLog);
            // The list is newest first, so once loading ends the tenth event, added last, heads
            // it.
            await TheApp.Until(() => log.IsNotBusy && log.EventList.FirstOrDefault()?.Message == "MenuJobs tenth");
            var all = (await Rows<EventLog>(e => e.PanelName == panel)).Count;
            // The count in the label covers every stored row for this panel, sent or not.
            Assert.Contains($"{log.LabelNumberOfAllEvens}: {all}", await TheApp.Shows());
            // Setting SelectedItem is what opens the event's detail page.
            await TheApp.Ui(() => log.SelectedItem = log.EventList.First());
            var detail = await TheApp.Shown<EventDetailViewModel>();
            Assert.True(detail.IsSend);
            Assert.Equal(EventCode.scanner_app_warning, detail.EventCode);
            Assert.Contains("MenuJobs tenth", await TheApp.Shows());
            await Back();
        }

        [Fact]
        public async Task PrinterSettingsNameTheUsersPrintersSendTestPrintsAndShowTheErrors()
        {
            var host = await Panel.Host;
            await TheApp.SignIn();
            var vm = await Menu<PrinterSettingsViewModel>(MenuItemType.PrinterSettings);
            var shown = await TheApp.Shows();
            Assert.Contains("Kasa 1", shown);
            Assert.Contains("Biuro A4", shown);
            Assert.Contains("Etykiety", shown);

            // Each test-print command must add exactly one print job to the host, with the printer
            // and document type given in its tuple.
            foreach (var (command, printer, type) in new[] {
                (vm.PrintTestReceiptCommand, "COM3", "PrintTestReceipt"),
                (vm.PrintTestSalesDocumentCommand, "OFFICE_A4", "PrintTestDocument"),
                (vm.PrintTestCourierLabelCommand, "LABELS", "PrintTestLabelDocument") })
            {
                int before;
                // Every read or write of host.Store in these tests is done under a lock on the
                // Store.
                lock (host.Store)
                {
                    before = host.Store.PrintJobs.Count;
                }
                await TheApp.Tap(command);
                // The test print is checked only after its success popup has been closed.
                await Close<InformationMessageViewModel>(vm.LabelPrintTestOk);
                lock (host.Store)
                {
                    // Skip(before) leaves only the jobs added by this tap; Single fails if there
                    // were none or more than one.
                    var job = host.Store.PrintJobs.Skip(before).Single();
                    Assert.Equal(("PrintDocument", "k-print-1"), (job.Action, job.Key));
                    Assert.Equal((printer, type), (job.Documents.Single().Printer, job.Documents.Single().DocumentType));
                }
            }

            // jan has no printer for VAT invoices; a print instance that no longer knows a printer answers with errors.
            await TheApp.Tap(vm.PrintTestFiscalInvoiceCommand);
            await Close<ErrorMessageViewModel>("Użytkownik nie posiada drukarki fiskalnej dla faktur VAT.");
            lock (host.Store)
            {
                // With the address changed in the print instance, COM3 is unknown to it, and the
                // next receipt print reports that as an error. The finally block puts COM3 back
                // for the other tests.
                host.Store.PrinterInstances["1"].fiscalPrinters[0].printerNetworkAddress = "COM4";
            }
            try
            {
                await TheApp.Tap(vm.PrintTestReceiptCommand);
                var error = await Close<ErrorMessageViewModel>("Unknown printer COM3");
                // The error popup carries the printing-error label as its title and the host's
                // text as its message.
                Assert.Equal(vm.LabelErrorPrinting, error.Title);
                Assert.Contains("Magazyn PC", error.Message);
            }
            finally
            {
                lock (host.Store)
                {
                    host.Store.PrinterInstances["1"].fiscalPrinters[0].printerNetworkAddress = "COM3";
                }
            }

            // Auto-printing off: kept in the config, and the printers are hidden.
            var autoPrinting = await TheApp.Ui(() => TheApp.Descendants<Switch>(TheApp.Top).Single());
            try
            {
                await TheApp.Ui(() => autoPrinting.IsToggled = false);
                // A fresh AppConfig reads the stored flag, showing that toggling writes the config
                // at once.
                Assert.True(await TheApp.Ui(() => new AppConfig(new DbHelper()).IsAutoPrintingDisabled));
                // With auto-printing off, the printer names no longer appear on screen.
                Assert.DoesNotContain("Kasa 1", await TheApp.Shows());
            }
            finally
            {
                await TheApp.Ui(() => autoPrinting.IsToggled = true);
            }
            Assert.False(await TheApp.Ui(() => new AppConfig(new DbHelper()).IsAutoPrintingDisabled));
            await Back();
        }

        [Fact]
        public async Task SettingsOptionsSurviveARestartAndAStockChangeDropsTheCachedPages()
        {
            await TheApp.SignIn();
            await Menu<AboutViewModel>(MenuItemType.About);
            // Keeps the About page instance so later asserts can tell whether the cached detail
            // pages were kept or rebuilt.
            var aboutPage = await TheApp.Ui(() => TheApp.Shell.Detail);
            var vm = await Menu<SettingsViewModel>(MenuItemType.Settings);
            // Snapshot of the twelve options in Options' order. It is compared with the values
            // after the changes and used by Restore afterwards.
            var before = await TheApp.Ui(() => Options(TheApp.Config));
            try
            {
                await TheApp.Ui(() =>
                {
                    // Flips every switch on the settings page.
                    foreach (var option in TheApp.Descendants<Switch>(TheApp.Top))
                    {
                        option.IsToggled = !option.IsToggled;
                    }
                    // The only numeric entry is the auto-logout minutes, index 9 in the snapshot.
                    // It gets 8 if it was 9 and 9 otherwise, so its value changes in every case.
                    TheApp.Descendants<Entry>(TheApp.Top).Single(e => e.Keyboard == Keyboard.Numeric).Text = before[9].Equals(9) ? "8" : "9";
                    // Skip(1) leaves the first picker, the stock, alone. Each other picker moves
                    // to its next item and wraps from the last to the first, so its value changes
                    // whenever it has more than one item.
                    foreach (var choice in TheApp.Descendants<Picker>(TheApp.Top).Skip(1))
                    {
                        choice.SelectedIndex = (choice.SelectedIndex + 1) % choice.Items.Count;
                    }
                });
                var after = await TheApp.Ui(() => Options(TheApp.Config));
                // Every option must differ from its snapshot, so a control that did not write to
                // the config fails here.
                Assert.All(before.Zip(after), o => Assert.NotEqual(o.First, o.Second));
                // A new AppConfig reads the same values back, so every change was stored and not
                // only held in memory.
                Assert.Equal(after, await TheApp.Ui(() => Options(new AppConfig(new DbHelper()))));

                // Choosing the stock already chosen keeps the pages; another stock drops them.
                await TheApp.Ui(() => vm.StockName = TheApp.Config.StockName);
                await Menu<AboutViewModel>(MenuItemType.About);
                Assert.Same(aboutPage, await TheApp.Ui(() => TheApp.Shell.Detail));
                await Menu<SettingsViewModel>(MenuItemType.Settings);
                // Picking another stock by name stores StockId 2 and drops the cached pages. About
                // is then a new instance, and the title view shows the new stock.
                await TheApp.Ui(() => TheApp.Descendants<Picker>(TheApp.Top).First().SelectedItem = "Sklep");
                Assert.Equal(2, await TheApp.Ui(() => new AppConfig(new DbHelper()).StockId));
                await Menu<AboutViewModel>(MenuItemType.About);
                Assert.NotSame(aboutPage, await TheApp.Ui(() => TheApp.Shell.Detail));
                Assert.Equal("M2", await TheApp.Ui(() => ((Fenrorex.Mobile.Common.Controls.Title)NavigationPage.GetTitleView(TheApp.Top)).StockName));
                // The menu's Synchronization then builds the Start page again and asks.
                var question = await Menu<QuestionMessageViewModel>(MenuItemType.Synchronization);
                await TheApp.Tap(question.CancelCommand, null, question);
            }
            finally
            {
                // Restore puts the snapshot back and resets StockId to 1, undoing both the flips
                // and the stock change.
                await TheApp.Ui(() => Restore(TheApp.Config, before));
                await Back();
            }
        }

        [Fact]
        public async Task SettingsGetThePanelDataAgainAndBackUpTheDataWithoutPasswords()
        {
            var host = await Panel.Host;
            await TheApp.SignIn();
            var vm = await Menu<SettingsViewModel>(MenuItemType.Settings);
            lock (host.Store)
            {
                // Renames a stock and a printer on the host so that the refresh can be seen in the
                // app; the finally block restores both names.
                host.Store.Stocks.Single(s => s.Id == 2).Name = "Sklep MenuJobs";
                host.Store.PrinterInstances["1"].documentPrinters.Single(p => p.id == 12).name = "Etykiety MenuJobs";
            }
            try
            {
                // Removing location list 1 from the config lets the assert below show that
                // ShopData loads it again from the host.
                await TheApp.Ui(() => TheApp.Config.Locations.Remove(1));
                await TheApp.Tap(vm.ShopDataCommand);
                await Close<InformationMessageViewModel>(vm.LabelShopData);
                Assert.Contains("Sklep MenuJobs", await TheApp.Ui(() => vm.StocksAvailable));
                // The courier-label printer in the user's printers now carries the new name from
                // the host.
                Assert.Equal("Etykiety MenuJobs", await TheApp.Ui(() => TheApp.Config.GetUserPrinters()[PrinterType.CourierLabel].name));
                Assert.Contains("LA01", await TheApp.Ui(() => TheApp.Config.Locations[1].Select(l => l.locationCode).ToList()));
            }
            finally
            {
                lock (host.Store)
                {
                    host.Store.Stocks.Single(s => s.Id == 2).Name = "Sklep";
                    host.Store.PrinterInstances["1"].documentPrinters.Single(p => p.id == 12).name = "Etykiety";
                }
            }

            await TheApp.Tap(vm.BackupDataCommand);
            await TheApp.Shown<InformationMessageViewModel>();
            // The path is read back from the clipboard. It is then compared with both the popup
            // text and the expected place.
            var path = await Xamarin.Essentials.Clipboard.GetTextAsync();
            await Close<InformationMessageViewModel>(vm.LabelDataBaseCopyName + path + vm.LabelDataBaseCopyInfo);
            // The backup is Scanner.zip in a folder named after the app, under the documents path
            // taken from SCANNER_DOCUMENTS.
            Assert.Equal(Path.Combine(Environment.GetEnvironmentVariable("SCANNER_DOCUMENTS"), vm.LabelAppName, "Scanner.zip"), path);
            // The database copy is extracted into a fresh temporary folder, so SQLite opens it
            // apart from the app's own file.
            var copy = Path.Combine(Directory.CreateTempSubdirectory("scanner-backup").FullName, "Scanner.bak");
            using (var zip = ZipFile.OpenRead(path))
            {
                zip.GetEntry("Scanner.bak").ExtractToFile(copy);
            }
            using (var db = new SQLite.SQLiteConnection(copy))
            {
                // ApplicationInfo holds property and value pairs. In the copy the panel name and
                // user names are kept, and both passwords are empty.
                var saved = db.Table<ApplicationInfo>().ToList().ToDictionary(x => x.Property, x => x.Value);
                Assert.Equal((host.PanelName, "admin", "jan"), (saved["PanelName"], saved["PanelUser"], saved["User"]));
                Assert.Equal(("", ""), (saved["PanelPassword"], saved["Password"]));
            }
            // The live config still holds the panel password, so only the copy had its passwords
            // blanked.
            Assert.Equal("admin123", await TheApp.Ui(() => new AppConfig(new DbHelper()).PanelPassword));
            await Back();
        }

        [Fact]
        public async Task AboutShowsTheAppVersionAndDeviceAndOpensTheWebsite()
        {
            await TheApp.SignIn();
            var vm = await Menu<AboutViewModel>(MenuItemType.About);
            var shown = await TheApp.Shows();
            Assert.Contains("GarveRel Scanner", shown);
            Assert.Contains(await TheApp.Ui(() => TheApp.Config.Version), shown);
            Assert.Contains(await TheApp.Ui(() => Fenrorex.Mobile.Common.Device.Id), shown);
            await TheApp.Tap(vm.OpenWebCommand, null, vm);
            // The website opened is https followed by the host's panel name.
            Assert.Equal(new Uri($"https://{(await Panel.Host).PanelName}"), Xamarin.Essentials.Launcher.LastOpenedUri);
            await Back();
        }

        [Fact]
        public async Task DemoSearchesTheLocalProductsAndShowsItsMessages()
        {
            await TheApp.SignIn();
            // The products come to ProductFull by the app's synchronisation.
            var settings = await Menu<SettingsViewModel>(MenuItemType.Settings);
            // Synchronisation asks first. Yes starts it, and the wait lasts until the run has
            // ended and the view model is no longer busy.
            await TheApp.Tap(settings.SynchronizationCommand);
            await TheApp.Tap((await TheApp.Shown<QuestionMessageViewModel>()).YesCommand);
            await TheApp.Until(() => !settings.IsSynchronizationRunning && settings.IsNotBusy, 30);

            await Menu<DemoViewModel>(MenuItemType.Demo);
            var demo = await TheApp.Ui(() => (TabbedPage)TheApp.Top);
            // The first tab holds the search control, and the ListView inside it shows the
            // matches.
            var search = await TheApp.Ui(() => TheApp.Descendants<Fenrorex.Mobile.Common.Controls.AutoCompleteSearch>(demo.Children[0]).Single());
            var list = await TheApp.Ui(() => TheApp.Descendants<ListView>(search).Single());
            await TheApp.Ui(() => search.GetEntry().Text = "kub");
            // Typing "kub" must narrow the list to the one synchronised product whose name
            // matches.
            await TheApp.Until(() => list.ItemsSource?.Cast<ViewModels.Orders.GetOrderProductExtend>().Select(p => p.name).SequenceEqual(new[] { "Kubek" }) == true);
            await TheApp.Ui(() => search.GetEntry().Text = "nic takiego");
            // A text that nothing matches must empty the list rather than leave the old matches.
            await TheApp.Until(() => list.ItemsSource?.Cast<object>().Any() == false);

            var alerts = new List<string>();
            var subscriber = new object();
            // Alerts and action sheets are raised through MessagingCenter, so these subscriptions
            // catch and answer them. An alert is answered with true when it has an accept button,
            // and a sheet with its first button. That lets the demo commands finish without a real
            // dialog.
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(subscriber, Page.AlertSignalName, (page, alert) =>
            {
                alerts.Add($"{alert.Title}: {alert.Message}");
                alert.SetResult(alert.Accept != null);
            });
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, sheet) =>
            {
                alerts.Add($"{sheet.Title}: {string.Join(", ", sheet.Buttons)}");
                sheet.SetResult(sheet.Buttons.First());
            });
            try
            {
                var vm = await TheApp.Ui(() =>
                {
                    demo.CurrentPage = demo.Children[1];
                    return (DemoViewModel)demo.BindingContext;
                });
                foreach (var button in new[] { vm.ErrorCommand, vm.QuestionCommand, vm.SheetCommand })
                {
                    await TheApp.Tap(button);
                }
                // The three commands raise five dialogs between them. The texts are sorted
                // ordinally, so the check does not depend on the order they arrive in.
                await TheApp.Until(() => alerts.Count == 5);
                Assert.Equal(new[] { "Informacja: OK", "Informacja: Pierwszy", "Pytanie: Pytanie", "Wybór: Pierwszy, Drugi", "Wystąpił błąd: Wystąpił błąd" }, alerts.OrderBy(a => a, StringComparer.Ordinal));
            }
            finally
            {
                // Unsubscribing in finally keeps these handlers from answering dialogs in later
                // tests.
                MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(subscriber, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            }

            var demoVm = await TheApp.Ui(() => (DemoViewModel)demo.BindingContext);
            await TheApp.Tap(demoVm.PopupCommand);
            await Close<InformationMessageViewModel>(demoVm.LabelInformation);
            var soundError = SoundHelper.LabelErrorPlayingSound;
            // Counts the sound-error events before playing. Any new one logged by the two sound
            // commands would then show as a difference.
            var errors = (await Rows<EventLog>(e => e.Message.StartsWith(soundError))).Count;
            await TheApp.Tap(demoVm.PlaySoundCommand);
            await TheApp.Tap(demoVm.PlaySoundErrorCommand);
            // The pause lets any sound-error logging finish before the recount.
            await Task.Delay(300);
            Assert.Equal(errors, (await Rows<EventLog>(e => e.Message.StartsWith(soundError))).Count);
            await Back();
        }

        [Fact]
        public async Task HelpShowsBeforeItsJobUntilTheUserSaysNotAgainAndTheTitlesQuestionMarkAlwaysShowsIt()
        {
            var host = await Panel.Host;
            // HelpSettings rows are keyed by panel, user and help id, as the queries below show.
            await TheApp.SignIn("ewa", "ewa123");
            var panel = host.PanelName;
            await TheApp.Open(await TheApp.Ui(() => new ProductPage()));
            var products = await TheApp.Shown<ProductViewModel>();

            await TheApp.Tap(products.DetailsProductCommand);
            var help = await TheApp.Shown<HelpMessageViewModel>();
            Assert.Equal(HelpMessageHelper.GetHelpItem(HelpMessageIdents.ProductDetails).Title, help.Title);
            // Ticking "not again" and then cancelling saves one HelpSettings row and still opens
            // the job's page.
            await TheApp.Ui(() => help.DoNotShowAgain = true);
            await TheApp.Tap(help.CancelCommand);
            var search = await TheApp.Shown<SearchProductViewModel>();
            Assert.Single(await Rows<HelpSettings>(h => h.PanelName == panel && h.User == "ewa" && h.HeplId == HelpMessageIdents.ProductDetails));

            // Not again: the job opens at once; the title's "?" still shows the help, without the choice.
            await TheApp.Tap(search.BackCommand);
            await TheApp.Tap(products.DetailsProductCommand);
            search = await TheApp.Shown<SearchProductViewModel>();
            // An empty popup stack shows that the saved choice skips the help.
            Assert.Empty(await TheApp.Ui(() => PopupNavigation.Instance.PopupStack.ToList()));
            help = await QuestionMark();
            // Help opened from the title's "?" hides the "not again" choice.
            Assert.False(help.IsVisibleDoNotShowAgain);
            await TheApp.Tap(help.CancelCommand);

            // "Reset help" in the settings drops this user's choices only.
            var others = (await Rows<HelpSettings>(h => h.User != "ewa")).Count;
            var settings = await Menu<SettingsViewModel>(MenuItemType.Settings);
            await TheApp.Tap(settings.HelpSettingsResetCommand, null, settings);
            Assert.Empty(await Rows<HelpSettings>(h => h.User == "ewa"));
            Assert.Equal(others, (await Rows<HelpSettings>(h => h.User != "ewa")).Count);
            await TheApp.Open(await TheApp.Ui(() => new ProductPage()));
            products = await TheApp.Shown<ProductViewModel>();
            // After the reset, the help shows again before the job, as it did the first time.
            await TheApp.Tap(products.DetailsProductCommand);
            help = await TheApp.Shown<HelpMessageViewModel>();
            await TheApp.Tap(help.CancelCommand);
            search = await TheApp.Shown<SearchProductViewModel>();

            // A stray "not again" on the "?" help (where the choice is hidden) is not saved.
            help = await QuestionMark();
            await TheApp.Ui(() => help.DoNotShowAgain = true);
            await TheApp.Tap(help.CancelCommand);
            // The hidden choice saves nothing, so the user still has no rows after the reset.
            Assert.Empty(await Rows<HelpSettings>(h => h.User == "ewa"));
            await Back();
        }

        [Fact]
        public async Task CameraResultRunsTheSameStepAsTheScannerAndBackReturnsWithNothing()
        {
            await TheApp.SignIn();
            var (vm, cameraButton) = await OpenSearch();

            // The hardware scanner: Enter in the field.
            await TheApp.Ui(() => vm.ProductId = "5901234120029");
            // ProcessProductCommand runs the same step as Enter in the field; this barcode finds
            // product 1 in size M.
            await TheApp.Tap(vm.ProcessProductCommand);
            var scanned = await TheApp.Shown<ProductDetailViewModel>();
            Assert.Equal((1, "Koszulka", "M"), (scanned.Product.id, scanned.Product.product_name, scanned.Product.size_name));

            // Camera off in the settings: no camera button, and it would do nothing.
            Assert.False(await TheApp.Ui(() => cameraButton.IsVisible || cameraButton.IsEnabled));

            // With IsScanner on, the search page shows the camera button; the finally block turns
            // it off again.
            await TheApp.Ui(() => TheApp.Config.IsScanner = true);
            try
            {
                (vm, cameraButton) = await OpenSearch();
                Assert.True(await TheApp.Ui(() => cameraButton.IsVisible));
                // SendClicked acts as a tap on the ImageButton.
                await TheApp.Ui(() => ((IButtonController)cameraButton).SendClicked());
                await TheApp.Shown<ScannerViewModel>();
                // A scan result with the same EAN-13 code, raised on the ZXingScannerView, must
                // lead to the same product and size as the typed code, and the code lands in
                // ProductId.
                await TheApp.Ui(() => TheApp.Descendants<ZXingScannerView>(TheApp.Top).Single().RaiseScanResult(new ZXing.Result("5901234120029", null, null, ZXing.BarcodeFormat.EAN_13)));
                var found = await TheApp.Shown<ProductDetailViewModel>();
                Assert.Equal("5901234120029", await TheApp.Ui(() => vm.ProductId));
                Assert.Equal((scanned.Product.id, scanned.Product.size_id), (found.Product.id, found.Product.size_id));
                await TheApp.Tap(found.BackCommand);
                await TheApp.Shown<SearchProductViewModel>();

                // The back button: the page closes and nothing is looked up.
                await TheApp.Ui(() => ((IButtonController)cameraButton).SendClicked());
                await TheApp.Shown<ScannerViewModel>();
                // The first ImageButton on the scanner page is taken as its back button.
                await TheApp.Ui(() => ((IButtonController)TheApp.Descendants<ImageButton>(TheApp.Top).First()).SendClicked());
                await TheApp.Shown<SearchProductViewModel>();
                // After the pause, the search page must still be on top with an empty code, so
                // nothing was looked up.
                await Task.Delay(300);
                Assert.IsType<SearchProductPage>(await TheApp.Ui(() => TheApp.Top));
                Assert.True(string.IsNullOrEmpty(await TheApp.Ui(() => vm.ProductId)));
            }
            finally
            {
                await TheApp.Ui(() => TheApp.Config.IsScanner = false);
                await Back();
            }
        }

        /// <summary>The product search page (Towary, Szczegóły towaru), with its code field's camera button.</summary>
        static async Task<(SearchProductViewModel, ImageButton)> OpenSearch()
        {
            // Closing all pages first means the search page opens on a stack with nothing left
            // over from earlier steps.
            await TheApp.Ui(() => Fenrorex.Mobile.Common.Settings.CloseAllPage());
            await TheApp.Open(await TheApp.Ui(() => new SearchProductPage()));
            var vm = await TheApp.Shown<SearchProductViewModel>();
            // The code field is found by the name ProductId, and its camera button by the template
            // part name PART_ImageButtonScan.
            var entry = await TheApp.Ui(() => (Fenrorex.Mobile.Scanner.Controls.ScanEntry)TheApp.Top.FindByName("ProductId"));
            return (vm, await TheApp.Ui(() => entry.FindByName<ImageButton>("PART_ImageButtonScan")));
        }

        /// <summary>Opens a menu entry as a tap on it does: MenuViewModel's command, then MainViewModel.NavigateFromMenu.</summary>
        static async Task<T> Menu<T>(MenuItemType id) where T : class
        {
            // The menu's view model is the binding context of the shell's Master page.
            var menu = await TheApp.Ui(() => (MenuViewModel)TheApp.Shell.Master.BindingContext);
            // Selecting the item and then running ItemSelectedCommand is the order a tap produces.
            await TheApp.Ui(() => menu.SelectedItem = menu.ItemsSource.First(i => i.Id == id));
            await TheApp.Tap(menu.ItemSelectedCommand, null, menu);
            return await TheApp.Shown<T>();
        }

        /// <summary>Back to the page the app starts with, so the menu's pages are not left in the detail.</summary>
        static async Task Back()
        {
            await TheApp.Ui(() => Fenrorex.Mobile.Common.Settings.CloseAllPage());
            // Navigating to ProcesData puts the start page back in the detail.
            await TheApp.Ui(() => TheApp.ShellViewModel.NavigateFromMenu(MenuItemType.ProcesData));
        }

        /// <summary>A tap on the "?" in the title of the page on top.</summary>
        static async Task<HelpMessageViewModel> QuestionMark()
        {
            // Finds the ImageButton named Help in the Title view of the top page and taps it.
            await TheApp.Ui(() => ((IButtonController)((Fenrorex.Mobile.Common.Controls.Title)NavigationPage.GetTitleView(TheApp.Top)).FindByName<ImageButton>("Help")).SendClicked());
            return await TheApp.Shown<HelpMessageViewModel>();
        }

        /// <summary>
        /// Waits for a message popup of type T and checks that its text contains message. It then
        /// cancels the popup and waits until it is no longer on top. The popup is returned so
        /// callers can check more, such as its title.
        /// </summary>
        static async Task<T> Close<T>(string message) where T : BaseMessageViewModel
        {
            var popup = await TheApp.Shown<T>();
            Assert.Contains(message, await TheApp.Ui(() => popup.Message));
            await TheApp.Tap(popup.CancelCommand);
            await TheApp.Until(() => !(TheApp.Top?.BindingContext is T));
            return popup;
        }

        /// <summary>
        /// Restore and the settings test's index 9 both rely on this order, so the two have to
        /// change together with it.
        /// </summary>
        static object[] Options(IConfig c) => new object[]
        {
            c.RememberCredentials, c.AutoLogout, c.DisabledFunctionKeys, c.IsScanner, c.IsHideKeyboard, c.HideActionButtons,
            c.ShowNextProduct, c.HidePackageList, c.WithAnimatePage, c.AutoLogoutMinutes, c.PackedStatus, c.LocationSetOption,
        };

        /// <summary>
        /// The casts follow Options' order. StockId is set to 1 whatever the snapshot holds,
        /// because Options does not record the stock.
        /// </summary>
        static void Restore(IConfig c, object[] o)
        {
            c.RememberCredentials = (bool)o[0];
            c.AutoLogout = (bool)o[1];
            c.DisabledFunctionKeys = (bool)o[2];
            c.IsScanner = (bool)o[3];
            c.IsHideKeyboard = (bool)o[4];
            c.HideActionButtons = (bool)o[5];
            c.ShowNextProduct = (bool)o[6];
            c.HidePackageList = (bool)o[7];
            c.WithAnimatePage = (bool)o[8];
            c.AutoLogoutMinutes = (int)o[9];
            c.PackedStatus = (Fenrorex.Mobile.Scanner.Services.Models.Scanner.SetOrderStatuses)o[10];
            c.LocationSetOption = (LocationSetOption)o[11];
            c.StockId = 1;
        }

        /// <summary>
        /// Counts the scanner_app_warning events on the host whose details start with the given
        /// text; the prefix lets one call cover numbered messages.
        /// </summary>
        static int Sent(PanelServer.PanelServerHost host, string details)
        {
            lock (host.Store)
            {
                return host.Store.Events.Count(e => e.details?.StartsWith(details) == true && e.event_code == "scanner_app_warning");
            }
        }

        /// <summary>
        /// Runs the SqlHelper query through TheApp.Ui. The local is filled inside the lambda and
        /// read only after Ui has been awaited.
        /// </summary>
        static async Task<List<T>> Rows<T>(Expression<Func<T, bool>> where) where T : IIdentifiable, new()
        {
            List<T> rows = null;
            await TheApp.Ui(async () => { rows = await new SqlHelper<T>().GetItemsAsync(where); });
            return rows;
        }
    }
}
