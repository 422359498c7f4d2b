/*
 * UI tests that drive the scanner app through its stock-document screens (new documents, edits of
 * open ones, verifications, MM transfers, header settings and line corrections) and then check the
 * outcome in the panel's in-memory store. Small helpers chain into each test. OpenType signs in
 * and reaches a type's operations page, AfterHelp dismisses the help popup, Enter or Scan types
 * codes and answers the on-line lookup question, and Draft or Kept read the header draft the app
 * keeps in its local SQL tables. Every UI read or write goes through TheApp.Ui. Every store read
 * happens under a lock on host.Store, because the panel host changes the same store while it
 * serves the app.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.ViewModels.Stocks;
using Fenrorex.Mobile.Scanner.Views.Stocks;
using Newtonsoft.Json;
using Xunit;

namespace Fenrorex.Mobile.Scanner.Tests
{
    /// <summary>Jobs on stock documents: Start -> Magazyn -> a document type.</summary>
    public class StockDocumentJobsTests
    {
        /// <summary>TheApp.Until, with the message of a popup on top in the failure.</summary>
        static async Task Until(Func<bool> condition)
        {
            // The catch works because TheApp.Until reports a timeout as a TimeoutException.
            try
            {
                await TheApp.Until(condition);
            }
            catch (TimeoutException e)
            {
                // The timeout is re-thrown with the message of the popup on top appended, so a
                // test stuck behind an unexpected error popup says why. The original exception is
                // kept as the inner one. With no popup, or a popup whose context is not a
                // BaseMessageViewModel, the appended text is empty.
                throw new TimeoutException(e.Message + ": " + await TheApp.Ui(() => (TheApp.Top?.BindingContext as BaseMessageViewModel)?.Message), e);
            }
        }

        /// <summary>The page shown in the detail, under any popups.</summary>
        static Xamarin.Forms.Page Screen => (TheApp.Shell.Detail as Xamarin.Forms.NavigationPage)?.CurrentPage;

        /// <summary>Closes the help popup that comes before a job (if shown), then waits for the job's screen.</summary>
        static async Task<T> AfterHelp<T>() where T : class
        {
            // The first wait accepts either the help popup or the target screen, so the helper
            // also works when no help is shown.
            await Until(() => TheApp.Top?.BindingContext is HelpMessageViewModel || Screen?.BindingContext is T);
            // A null result means no help popup is on top, and the tap is skipped.
            var help = await TheApp.Ui(() => TheApp.Top.BindingContext as HelpMessageViewModel);
            if (help != null)
            {
                await TheApp.Tap(help.CancelCommand, null, help);
            }
            // The help popup is closed at this point, so the second wait only needs the screen's
            // binding context to reach the expected view model type.
            await Until(() => Screen?.BindingContext is T);
            // The cast is safe here because the wait just above guarantees the context is a T.
            return await TheApp.Ui(() => (T)Screen.BindingContext);
        }

        /// <summary>Start -> Magazyn -> the document type's key: the type's operations page.</summary>
        static async Task<StockOperationsViewModel> OpenType(string key, int stock = 1)
        {
            // The stock argument selects the warehouse the user signs in to. MM tests use it to
            // act from the receiving side.
            await TheApp.SignIn(stock: stock);
            await TheApp.Open(new StocksPage());
            await TheApp.Shown<StocksViewModel>();
            // The key picks the document type on the Magazyn page. For example, F1 leads to PZ and
            // F4 to RW, as the first test's table shows.
            await TheApp.Key(key);
            return await TheApp.Shown<StockOperationsViewModel>();
        }

        /// <summary>
        /// The popup of type T is waited for, then the command chosen by the selector is tapped on
        /// it. For example, q =&gt; q.YesCommand confirms a question.
        /// </summary>
        static async Task Answer<T>(Func<T, System.Windows.Input.ICommand> command) where T : BaseMessageViewModel
        {
            var popup = await TheApp.Shown<T>();
            await TheApp.Tap(command(popup), null, popup);
        }

        /// <summary>
        /// A code typed or scanned after its count (and price, set by fill) and Enter, then its answer: the code field
        /// cleared, the result shown or a message on top; a code not yet on this device is looked up on-line.
        /// </summary>
        static async Task Enter(BaseStockViewModel vm, System.Windows.Input.ICommand enter, string code, Action fill)
        {
            // All fields are set and the command runs in a single UI call, so the command sees the
            // count, the price and the code together, with no refresh in between.
            await TheApp.Ui(() => { fill(); vm.ProductId = code; enter.Execute(null); });
            // The wait ends on a popup or when the view model is idle with the code field emptied
            // or the result shown. A finished document shows its result, not an empty field.
            await Until(() => TheApp.Top?.BindingContext is BaseMessageViewModel || vm.IsNotBusy && (vm.ProductId == "" || vm.IsResultVisible));
            // A question on top here is the offer to look the code up on-line. Any other popup (an
            // error or information) is left for the caller to read.
            var online = await TheApp.Ui(() => TheApp.Top.BindingContext as QuestionMessageViewModel);
            if (online != null)
            {
                // After Yes, the wait ends on the lookup's error popup or when the code is
                // accepted and the field is cleared.
                await TheApp.Tap(online.YesCommand, null, online);
                await Until(() => TheApp.Top?.BindingContext is ErrorMessageViewModel || vm.IsNotBusy && vm.ProductId == "");
            }
        }

        /// <summary>
        /// The fill action sets the count and price before the code. An empty price is typed for
        /// types whose price field is hidden.
        /// </summary>
        static Task Scan(StockDocumentsViewModel vm, string code, string count, string price = "") =>
            Enter(vm, vm.ChangeProductCommand, code, () => { vm.ProductCount = count; vm.ProductPrice = price; });

        /// <summary>
        /// Waits until a new document's screen has loaded (locations, scans kept on the device); gives the question
        /// that offers to restore an unfinished document, if it is asked.
        /// </summary>
        static async Task<QuestionMessageViewModel> Loaded(StockDocumentsViewModel vm)
        {
            // The screen counts as loaded once the helper has its location options, or earlier if
            // the restore question appears.
            await Until(() => vm.Helper?.LocationSetOptions != null || TheApp.Top?.BindingContext is QuestionMessageViewModel);
            // The pause lets a question that appears just after the options load reach the top
            // before it is read. Without it, Loaded could return null while a restore question is
            // about to show.
            await Task.Delay(300);
            return await TheApp.Ui(() => TheApp.Top.BindingContext as QuestionMessageViewModel);
        }

        /// <summary>Start -> Magazyn -> type -> "Nowy dokument": the new document's screen, ready for scans.</summary>
        static async Task<StockDocumentsViewModel> NewDocument(string typeKey)
        {
            // The type key opens the operations page. The F1 pressed on that page then starts a
            // new document.
            await OpenType(typeKey);
            await TheApp.Key("F1");
            var vm = await AfterHelp<StockDocumentsViewModel>();
            // A new document must open clean. A leftover unfinished document from an earlier test
            // would ask the restore question and fail this assertion.
            Assert.Null(await Loaded(vm));
            return vm;
        }

        [Fact]
        public async Task NewDocumentOfEachTypeIsCreatedAndClosed()
        {
            // The store is only read inside lock blocks, because the panel host and the app under
            // test share it.
            var host = await Panel.Host;
            // Each tuple holds the key on the Magazyn page, the document type it must open, and a
            // code accepted for that type. The second scan of each pass uses "2-32".
            foreach (var (key, type, code) in new[] { ("F1", StockDocumentTypes.pz, "5901234120012"), ("F2", StockDocumentTypes.pw, "8-M"), ("F3", StockDocumentTypes.mm, "9"),
                ("F4", StockDocumentTypes.rw, "10"), ("F5", StockDocumentTypes.px, "12"), ("F6", StockDocumentTypes.rx, "3") })
            {
                var vm = await NewDocument(key);
                Assert.Equal(type, vm.DocumentType);
                if (type == StockDocumentTypes.mm)
                {
                    // Only MM needs a target warehouse. It is set to the other stock, so the issue
                    // goes from stock 1 to "Sklep".
                    await TheApp.Ui(() => vm.WorkDocument.StockName = "Sklep");
                }
                // The price is typed where the screen shows its field: PZ and PW.
                var priced = await TheApp.Ui(() => vm.IsPriceVisible);
                // The price field is visible only for PZ and PW, so only those scans carry prices.
                // The stored prices checked below follow the same rule.
                Assert.Equal(type == StockDocumentTypes.pz || type == StockDocumentTypes.pw, priced);
                await Scan(vm, code, "3", priced ? "12.5" : "");
                await Scan(vm, "2-32", "2", priced ? "20" : "");
                // On the document screen, F1 opens the save options. Closing there asks for
                // confirmation before the document is sent.
                await TheApp.Key("F1");
                var options = await TheApp.Shown<SaveDocumentOptionsViewModel>();
                await TheApp.Tap(options.CloseDocCommand);
                await Answer<QuestionMessageViewModel>(q => q.YesCommand);
                await Until(() => vm.IsResultVisible);
                var message = await TheApp.Ui(() => vm.DocumentResultMessage);
                // DocumentId holds the id the panel assigned, and the store record is looked up by
                // that id.
                var id = int.Parse(await TheApp.Ui(() => vm.DocumentId));
                lock (host.Store)
                {
                    var d = host.Store.Documents.Single(x => x.Id == id);
                    Assert.Equal(type, d.Type);
                    // For MM, StockId is the target (stock 2) and StockSourceId is the source the
                    // user signed in to (stock 1). Other types have StockId 1 and no source.
                    Assert.Equal(type == StockDocumentTypes.mm ? 2 : 1, d.StockId);
                    Assert.Equal(type == StockDocumentTypes.mm ? 1 : null, d.StockSourceId);
                    // The result message names the target warehouse for MM and the document number
                    // for other types.
                    Assert.Contains(type == StockDocumentTypes.mm ? "Sklep" : d.Number, message);
                    // Ordering by Product == 2 puts false before true, so the line of product 2
                    // (the second scan) comes last. The quantities then read 3 and 2 in scan
                    // order.
                    Assert.Equal(new[] { 3m, 2m }, d.Lines.OrderBy(l => l.Product == 2).Select(l => l.Quantity));
                    Assert.Equal(type == StockDocumentTypes.pz || type == StockDocumentTypes.pw ? new decimal?[] { 12.5m, 20m } : new decimal?[] { null, null }, d.Lines.OrderBy(l => l.Product == 2).Select(l => l.Price));
                    if (type == StockDocumentTypes.pz)
                    {
                        // A PZ with untouched settings is sent with these header defaults, and its
                        // first line gets a location id assigned by the app.
                        Assert.Equal(("PLN", StockDocumentPriceType.netto, StockDocumentPurchaseDocumentTypes.national_VAT_invoice), (d.Currency, d.PriceType, d.PurchaseDocument.type));
                        Assert.Equal(10, d.Lines.Single(l => l.Product == 1).LocationId);
                    }
                }
            }
        }

        /// <summary>F5, the RW's settings: the queue type chosen and kept in the draft (of the new RW or of the code's), then F1 back to the document.</summary>
        static async Task Queue(StockDocumentQueueType queue, string code = null)
        {
            // F5 opens the settings of the RW on screen. Choosing a queue type is written to the
            // draft in the background, which is why Kept polls for it.
            await TheApp.Key("F5");
            var settings = await TheApp.Shown<StockDocumentSettingsViewModel>();
            await TheApp.Ui(() => settings.QueueType = settings.QueueTypeOptions.Single(x => x.Value == queue));
            // A new RW's draft is found by the type's default key. An edited document's draft is
            // found by its id, passed as code.
            await Kept(d => d.queueType == queue, SaveStateTypes.Rw, code);
            await TheApp.Key("F1");
            await TheApp.Shown<RwViewModel>();
        }

        [Fact]
        public async Task NewDocumentIsKeptOpenThenDeleted()
        {
            var host = await Panel.Host;
            var vm = await NewDocument("F4");
            await Scan(vm, "10", "4");
            await Queue(StockDocumentQueueType.lifo);
            // F3 in the save options keeps the document open on the panel instead of closing it.
            // The result then shows its id in bold rather than its number.
            await TheApp.Key("F1");
            await TheApp.Shown<SaveDocumentOptionsViewModel>();
            await TheApp.Key("F3");
            await Until(() => vm.IsResultVisible && vm.IsNotBusy);
            var id = int.Parse(await TheApp.Ui(() => vm.DocumentId));
            Assert.Contains($"<b>{id}</b>", await TheApp.Ui(() => vm.DocumentResultMessage));
            lock (host.Store)
            {
                var d = host.Store.Documents.Single(x => x.Id == id);
                // The document is stored as an open RW that carries the LIFO queue type chosen
                // before saving.
                Assert.Equal((StockDocumentTypes.rw, GetDocumentsResponseStatuses.open, StockDocumentQueueType.lifo), (d.Type, d.Status, d.QueueType));
                Assert.Equal((10, 4m), (d.Lines.Single().Product, d.Lines.Single().Quantity));
            }

            // "Edytuj dokument": the same document, now open for editing; FIFO and a scan kept open, then it reopens
            // without the question of an unfinished edit, and its options delete it.
            await TheApp.Tap(vm.DocumentResultEditThisCommand);
            // Editing reuses the same view model. The wait ends once the result is hidden and the
            // helper has reloaded the document's lines.
            await Until(() => !vm.IsResultVisible && vm.IsNotBusy && vm.Helper != null);
            Assert.Equal(DocumentOperationTypes.Edit, vm.DocumentOperationType);
            // During the edit, the draft is keyed by the document id, so the id is passed to Queue
            // to find it.
            await Queue(StockDocumentQueueType.fifo, id.ToString());
            // The 1 scanned here is added to the 4 already on the line, so the stored quantity
            // becomes 5.
            await Scan(vm, "10", "1");
            await TheApp.Key("F1");
            await TheApp.Shown<SaveDocumentOptionsViewModel>();
            await TheApp.Key("F3");
            await Until(() => vm.IsResultVisible && vm.IsNotBusy);
            await TheApp.Tap(vm.DocumentResultEditThisCommand);
            await Until(() => !vm.IsResultVisible && vm.IsNotBusy && vm.Helper != null);
            // The edit was saved, so reopening finds no unfinished edit and no question is shown.
            Assert.Null(await TheApp.Ui(() => TheApp.Top.BindingContext as QuestionMessageViewModel));
            lock (host.Store)
            {
                var d = host.Store.Documents.Single(x => x.Id == id);
                Assert.Equal((5m, StockDocumentQueueType.fifo), (d.Lines.Single().Quantity, d.QueueType));
            }
            // With the panel out of reach, the delete shows the connection error and leaves the document as it was.
            await TheApp.Key("F1");
            var options = await TheApp.Shown<SaveDocumentOptionsViewModel>();
            await TheApp.Tap(options.DeleteDocCommand);
            // The confirmation is answered while the panel cannot be reached. The delete then
            // fails with a connection error, and the document stays in the store.
            await TheApp.Unreachable(() => Answer<QuestionMessageViewModel>(q => q.YesCommand));
            // The wait ends once the view model is idle and no popup covers the document screen.
            await Until(() => vm.IsNotBusy && TheApp.Top.BindingContext == vm);
            lock (host.Store)
            {
                Assert.Contains(host.Store.Documents, x => x.Id == id);
            }
            await TheApp.Key("F1");
            options = await TheApp.Shown<SaveDocumentOptionsViewModel>();
            await TheApp.Tap(options.DeleteDocCommand);
            // The same delete with the panel reachable removes the document and reports its id in
            // an information popup.
            await Answer<QuestionMessageViewModel>(q => q.YesCommand);
            var info = await TheApp.Shown<InformationMessageViewModel>();
            Assert.Contains($"<b>{id}</b>", info.Message);
            lock (host.Store)
            {
                Assert.DoesNotContain(host.Store.Documents, x => x.Id == id);
            }
        }

        [Fact]
        public async Task UnfinishedNewDocumentIsOfferedAgain()
        {
            var host = await Panel.Host;
            // F5 on the Magazyn page opens PX, and the quantity 2.5 checks that fractional counts
            // are kept.
            var vm = await NewDocument("F5");
            await Scan(vm, "12", "2.5");
            // Leaving the screen this way neither closes nor deletes the document, so its scans
            // stay on the device as an unfinished document.
            await TheApp.Ui(() => TheApp.Shell.Detail.Navigation.PopAsync());
            await TheApp.Shown<StockOperationsViewModel>();

            await TheApp.Key("F1");
            vm = await AfterHelp<StockDocumentsViewModel>();
            // A new document of the same type now offers to restore the unfinished one, so Loaded
            // returns that question.
            var restore = await Loaded(vm);
            Assert.Contains("poprzednio tworzony dokument nie został jeszcze ukończony", restore.Message);
            await TheApp.Tap(restore.YesCommand, null, restore);
            // After the restore, the helper counts one product with a total quantity of 2.5,
            // matching the single earlier scan.
            Assert.Equal((1, 2.5m), await TheApp.Ui(() => (vm.Helper.ToSendProductCount, vm.Helper.ToSendProductQuantityCount)));

            // A code the panel does not know: after the on-line check, its message.
            await Scan(vm, "NOPE-1", "1");
            var error = await TheApp.Shown<ErrorMessageViewModel>();
            Assert.Contains("NOPE-1 nie został odnaleziony", error.Message);
            await TheApp.Tap(error.CancelCommand, null, error);

            await TheApp.Key("F1");
            var options = await TheApp.Shown<SaveDocumentOptionsViewModel>();
            await TheApp.Tap(options.CloseDocCommand);
            await Answer<QuestionMessageViewModel>(q => q.YesCommand);
            await Until(() => vm.IsResultVisible);
            var id = int.Parse(await TheApp.Ui(() => vm.DocumentId));
            lock (host.Store)
            {
                var d = host.Store.Documents.Single(x => x.Id == id);
                // The stored document has only the restored line. The unknown code added nothing.
                Assert.Equal((StockDocumentTypes.px, 12, 2.5m), (d.Type, d.Lines.Single().Product, d.Lines.Single().Quantity));
            }
        }

        /// <summary>Picks an item in the search popup the way a typed phrase finds it.</summary>
        static async Task Pick(string phrase)
        {
            // QuerySubmittedProc runs the search for the phrase on the UI thread. TheApp.Ui
            // returns the inner task, which is why the result is awaited twice.
            var search = await TheApp.Shown<AutoCompleteSearchPopupViewModel>();
            var found = (await await TheApp.Ui<Task<System.Collections.Generic.IEnumerable<object>>>(() => search.QuerySubmittedProc(phrase))).First();
            // The first suggestion is passed as the command parameter, the same way a user's
            // choice from the list reaches the popup.
            await TheApp.Tap(search.SuggestionChosenCommand, found, search);
        }

        [Fact]
        public async Task OpenDocumentIsEditedThenNextIsClosed()
        {
            var host = await Panel.Host;
            await OpenType("F2");
            // F2 on the PW operations page lists the open documents instead of starting a new one.
            await TheApp.Key("F2");
            var vm = await AfterHelp<PwViewModel>();
            await Until(() => vm.DocumentList?.Count > 0 && vm.IsNotBusy);
            // The list shows open PW documents 23 and 16 in this order, and the "Next" step at the
            // end of the test relies on it.
            Assert.Equal(new[] { 23, 16 }, await TheApp.Ui(() => vm.DocumentList.Select(d => d.id.Value).ToArray()));

            // A code of no open document: its message.
            await TheApp.Ui(() => vm.DocumentId = "999");
            await TheApp.Tap(vm.ChangeDocumentCommand);
            var error = await TheApp.Shown<InformationMessageViewModel>();
            Assert.Contains("Brak dokumentu o identyfikatorze lub numerze 999", error.Message);
            await TheApp.Tap(error.CancelCommand, null, error);

            // Document 16 scanned: its products are loaded; more are added and the currency is changed.
            await TheApp.Ui(() => vm.DocumentId = "16");
            await TheApp.Tap(vm.ChangeDocumentCommand);
            await Until(() => !vm.IsDocumentListOpen && vm.IsNotBusy && vm.Helper != null);
            // Loading document 16 brings its existing line of product 9 with quantity 20. The
            // later scan of 2 more raises it to 22.
            Assert.Equal((9, 20m), await TheApp.Ui(() => (vm.Helper.BeforeProducts.Single().ProductExtensions.ProductId, vm.Helper.BeforeProducts.Single().Quantity)));
            await Scan(vm, "9", "2", "5");
            await Scan(vm, "8-M", "1", "7");
            await TheApp.Key("F5");
            var settings = await TheApp.Shown<StockDocumentSettingsViewModel>();
            // The currency list is filled asynchronously, so the tap waits until it has items.
            await Until(() => settings.CurrencyList?.Count > 0 && settings.IsNotBusy);
            await TheApp.Tap(settings.CurrencyTapCommand);
            await Pick("EUR");
            await TheApp.Key("F1");
            await TheApp.Shown<PwViewModel>();

            await TheApp.Key("F1");
            var options = await TheApp.Shown<SaveDocumentOptionsViewModel>();
            // SaveCommand sends the changes and keeps the document open, as the stored status
            // checked below confirms.
            await TheApp.Tap(options.SaveCommand);
            await Until(() => vm.IsResultVisible && vm.IsNotBusy);
            Assert.Contains("<b>16</b> został poprawnie zsynchronizowany", await TheApp.Ui(() => vm.DocumentResultMessage));
            lock (host.Store)
            {
                var d = host.Store.Documents.Single(x => x.Id == 16);
                Assert.Equal((GetDocumentsResponseStatuses.open, "EUR"), (d.Status, d.Currency));
                // Lines are ordered by product, so product 8 (the new line) comes first and
                // product 9 (20 + 2) second. Each line carries the price typed with its last scan.
                Assert.Equal(new[] { (8, 1m, (decimal?)7m), (9, 22m, 5m) }, d.Lines.OrderBy(l => l.Product).Select(l => (l.Product, l.Quantity, l.Price)));
            }

            // "Next": document 23 is loaded, then closed from the save options.
            await TheApp.Key("F2");
            await Until(() => vm.DocumentId == "23" && vm.Helper != null && vm.IsNotBusy);
            await TheApp.Key("F1");
            options = await TheApp.Shown<SaveDocumentOptionsViewModel>();
            await TheApp.Tap(options.CloseDocCommand);
            await Answer<QuestionMessageViewModel>(q => q.YesCommand);
            await Until(() => vm.IsResultVisible && vm.IsNotBusy);
            lock (host.Store)
            {
                var d = host.Store.Documents.Single(x => x.Id == 23);
                Assert.Equal(GetDocumentsResponseStatuses.close, d.Status);
                Assert.Contains($"<b>{d.Number}</b>", vm.DocumentResultMessage);
            }
        }

        /// <summary>Start -> Magazyn -> type -> a verification (key): the document with this code scanned and loaded, its kept counts restored when asked (and sent, when they cover it).</summary>
        static async Task<VerifyStockDocumentsViewModel> Verification(string typeKey, string key, string code, int stock = 1, bool restore = false)
        {
            // Verification shares the sign-in and type selection of OpenType. The key then picks
            // the verification kind, such as F3 for a plain check or F4 for MM acceptance.
            await OpenType(typeKey, stock);
            await TheApp.Key(key);
            var verify = await AfterHelp<VerifyStockDocumentsViewModel>();
            // The code can be typed only after the document list has loaded. A number works as
            // well as an id, as the MM acceptance shows.
            await Until(() => verify.DocumentList?.Count > 0 && verify.IsNotBusy);
            await TheApp.Ui(() => verify.DocumentId = code);
            await TheApp.Tap(verify.ChangeDocumentCommand);
            if (restore)
            {
                // With restore set, the question offering the counts kept on the device is
                // answered Yes.
                await Answer<QuestionMessageViewModel>(q => q.YesCommand);
            }
            // The wait ends when counting can start or, if restored counts already cover the
            // document, when the result is shown.
            await Until(() => (verify.IsVerificationOpen || verify.IsResultVisible) && verify.IsNotBusy);
            return verify;
        }

        /// <summary>
        /// Verification has no price, so the fill action only sets the count.
        /// </summary>
        static Task Count(VerifyStockDocumentsViewModel vm, string code, string count) => Enter(vm, vm.ChangeProductCommand, code, () => vm.ProductCount = count);

        [Fact]
        public async Task DocumentIsVerifiedClosedOrDeleted()
        {
            var host = await Panel.Host;
            var vm = await Verification("F1", "F3", "15");
            // A count above the document's quantity for the code is refused with an error popup
            // and not recorded, so 5 is accepted afterwards.
            await Count(vm, "1-M", "6");
            var error = await TheApp.Shown<ErrorMessageViewModel>();
            Assert.Contains("Podana liczba przekracza liczbę towaru o kodzie 1-M", error.Message);
            await TheApp.Tap(error.CancelCommand, null, error);
            await Count(vm, "1-M", "5");
            // Closed in the panel meanwhile: its refusal is shown, no result, and the counts stay on the device.
            lock (host.Store)
            {
                // The document is closed straight in the store, under the lock, to imitate a
                // change made in the panel during counting.
                host.Store.Documents.Single(x => x.Id == 15).Status = GetDocumentsResponseStatuses.close;
            }
            // The command is executed directly, and the panel's refusal then arrives as an
            // information popup that is read below.
            await TheApp.Ui(() => { vm.ProductCount = "10"; vm.ProductId = "5901234120074"; vm.ChangeProductCommand.Execute(null); });
            var refusal = await TheApp.Shown<InformationMessageViewModel>();
            Assert.Equal("Document 15 is closed", refusal.Message);
            await TheApp.Tap(refusal.CancelCommand, null, refusal);
            await Until(() => vm.IsNotBusy);
            Assert.False(await TheApp.Ui(() => vm.IsResultVisible));
            // The refused send leaves the verification counts in the local SaveState table, keyed
            // by the PzVerify type and the document code. Two rows are kept here.
            Assert.Equal(2, (await await TheApp.Ui(() => new SqlHelper<SaveState>().GetItemsAsync(x => x.Type == SaveStateTypes.PzVerify && x.DocumentCode == "15"))).Count);
            lock (host.Store)
            {
                var d = host.Store.Documents.Single(x => x.Id == 15);
                Assert.Null(d.VerificationUser);
                // The document is reopened in the store so that the next verification can send the
                // kept counts.
                d.Status = GetDocumentsResponseStatuses.open;
            }
            // Opened again, the kept counts are restored and cover the document, so it is sent at once.
            vm = await Verification("F1", "F3", "15", restore: true);
            Assert.Contains("<b>15</b> został poprawnie zweryfikowany", await TheApp.Ui(() => vm.DocumentResultMessage));
            lock (host.Store)
            {
                var d = host.Store.Documents.Single(x => x.Id == 15);
                Assert.Equal("jan", d.VerificationUser);
                // The verification date is checked against a five-minute window around now, so the
                // assertion does not depend on the exact time.
                Assert.True(d.VerificationDate > DateTime.Now.AddMinutes(-5));
            }
            await TheApp.Key("F3");
            await Answer<QuestionMessageViewModel>(q => q.YesCommand);
            // The result stays visible after closing, but its close button is hidden once the
            // document is closed.
            await Until(() => vm.IsResultVisible && !vm.IsDocumentResultCloseVisible);
            lock (host.Store)
            {
                var d = host.Store.Documents.Single(x => x.Id == 15);
                Assert.Equal(GetDocumentsResponseStatuses.close, d.Status);
                Assert.Contains($"<b>{d.Number}</b>", vm.DocumentResultMessage);
            }

            // RW 17 half verified: deleted from the options.
            vm = await Verification("F4", "F3", "17");
            // Only part of RW 17 is counted. Deleting from the options still removes the whole
            // document from the store.
            await Count(vm, "10", "2");
            await TheApp.Key("F1");
            var options = await TheApp.Shown<SaveDocumentOptionsViewModel>();
            await TheApp.Tap(options.DeleteDocCommand);
            await Answer<QuestionMessageViewModel>(q => q.YesCommand);
            await TheApp.Shown<InformationMessageViewModel>();
            lock (host.Store)
            {
                Assert.DoesNotContain(host.Store.Documents, x => x.Id == 17);
            }
        }

        [Fact]
        public async Task MmIsIssuedThenAcceptedOrRejected()
        {
            var host = await Panel.Host;
            // Issue of MM 22 (1 -> 2): a product not on it, then its products counted; closed, it goes on the way.
            var vm = await Verification("F3", "F3", "22");
            // A product that is not on the MM document gets an error, not the on-line lookup.
            await Count(vm, "3", "1");
            var error = await TheApp.Shown<ErrorMessageViewModel>();
            Assert.Contains("nie został odnaleziony w dokumencie magazynowym", error.Message);
            await TheApp.Tap(error.CancelCommand, null, error);
            await Count(vm, "9", "4");
            // Counting 4 of product 9 covers MM 22, so its result appears without any further key.
            await Until(() => vm.IsResultVisible);
            await TheApp.Key("F3");
            await Answer<QuestionMessageViewModel>(q => q.YesCommand);
            await Until(() => vm.IsResultVisible && !vm.IsDocumentResultCloseVisible);
            Assert.Contains("w drodze</b> do magazynu <b>Sklep", await TheApp.Ui(() => vm.DocumentResultMessage));
            lock (host.Store)
            {
                var d = host.Store.Documents.Single(x => x.Id == 22);
                // Closing an issued MM puts it on the way to the target warehouse, not in the
                // closed state, and records the verifying user.
                Assert.Equal((GetDocumentsResponseStatuses.on_the_way, "jan"), (d.Status, d.VerificationUser));
            }

            // Acceptance of MM 21 (2 -> 1) in stock 1, scanned by its number.
            decimal before;
            lock (host.Store)
            {
                // The stock quantity before acceptance is read under the lock. The acceptance must
                // raise it by exactly the accepted count of 1.
                before = host.Store.FindSku(8, "M").In(1).Quantity;
            }
            vm = await Verification("F3", "F4", "MM/21/2025");
            await Count(vm, "8-M", "1");
            await Until(() => vm.IsResultVisible);
            await TheApp.Key("F3");
            await Answer<QuestionMessageViewModel>(q => q.YesCommand);
            await Until(() => vm.IsResultVisible && !vm.IsDocumentResultCloseVisible);
            Assert.Contains("przyjęty</b> do magazynu <b>Magazyn główny", await TheApp.Ui(() => vm.DocumentResultMessage));
            lock (host.Store)
            {
                var d = host.Store.Documents.Single(x => x.Id == 21);
                Assert.Equal((GetDocumentsResponseStatuses.close_delivered, "jan"), (d.Status, d.VerificationUser));
                // Accepting MM 21 into stock 1 adds the counted quantity to that SKU in stock 1.
                Assert.Equal(before + 1, host.Store.FindSku(8, "M").In(1).Quantity);
            }

            // MM 20 (1 -> 2) in stock 2: withdrawn to its source by a tap on the options' button; its goods go back.
            lock (host.Store)
            {
                before = host.Store.FindSku(4, "uniw").In(1).Quantity;
            }
            // MM 20 is opened from stock 2, the receiving side, and is withdrawn to its source
            // there without counting.
            vm = await Verification("F3", "F4", "20", stock: 2);
            await TheApp.Key("F1");
            await TheApp.Shown<SaveDocumentOptionsViewModel>();
            // The withdraw action is reached through the options popup's button whose text
            // contains "wycofany". SendClicked raises its Clicked event as a tap would.
            await TheApp.Ui(() => ((Xamarin.Forms.IButtonController)TheApp.Descendants<Xamarin.Forms.Button>(TheApp.Top, true).Single(b => b.Text.Contains("wycofany"))).SendClicked());
            await Answer<QuestionMessageViewModel>(q => q.YesCommand);
            await Until(() => vm.IsResultVisible);
            Assert.Contains("wycofany</b> do magazynu <b>Magazyn główny", await TheApp.Ui(() => vm.DocumentResultMessage));
            lock (host.Store)
            {
                Assert.Equal(GetDocumentsResponseStatuses.close_returned, host.Store.Documents.Single(x => x.Id == 20).Status);
                // The withdrawal returns the document's goods to the source stock 1, raising the
                // SKU by 2.
                Assert.Equal(before + 2, host.Store.FindSku(4, "uniw").In(1).Quantity);
            }
        }

        /// <summary>The local draft of the header of this type (SaveDocument) of the new document or of the code's, null when there is none.</summary>
        static async Task<GetOpenedDocumentsDocument> Draft(SaveStateTypes type, string code = null)
        {
            // With no code, a new document's draft is looked up under the key derived from the
            // type. For a type whose numeric value is 2, the key is "-200".
            code = code ?? ((int)type * -100).ToString();
            // TheApp.Ui returns the SQL task, so it is awaited twice. Rows match both the type and
            // the document code.
            var rows = await await TheApp.Ui(() => new SqlHelper<SaveDocument>().GetItemsAsync(x => x.Type == type && x.DocumentCode == code));
            // The header is stored as JSON in Extension. Single makes the check fail if more than
            // one draft exists for the same key.
            return rows.Count == 0 ? null : JsonConvert.DeserializeObject<GetOpenedDocumentsDocument>(rows.Single().Extension);
        }

        /// <summary>Waits until the local draft (of the new PZ, or as Draft finds it) holds the change, as a user's pace lets it.</summary>
        static async Task Kept(Func<GetOpenedDocumentsDocument, bool> kept, SaveStateTypes type = SaveStateTypes.Pz, string code = null)
        {
            var draft = await Draft(type, code);
            // The draft is re-read every 50 ms for up to 10 seconds, because the app writes it in
            // the background after each change.
            for (var until = DateTime.Now.AddSeconds(10); !(draft != null && kept(draft)) && DateTime.Now < until; draft = await Draft(type, code))
            {
                await Task.Delay(50);
            }
            // On failure, the message holds the last draft read as JSON, or "null" when no draft
            // exists.
            Assert.True(draft != null && kept(draft), JsonConvert.SerializeObject(draft));
        }

        [Fact]
        public async Task HeaderSettingsAreKeptInTheDraftAndSent()
        {
            var host = await Panel.Host;
            var vm = await NewDocument("F1");
            await TheApp.Key("F5");
            var settings = await TheApp.Shown<StockDocumentSettingsViewModel>();
            // The deliverer list loads asynchronously. Its tap opens the search only after the
            // list has items.
            await Until(() => settings.DelivererList?.Count > 0 && settings.IsNotBusy);
            // Each change is kept in the local draft (written in the background).
            await TheApp.Ui(() => settings.StockDocument.IsSetDelivererId = true);
            await TheApp.Tap(settings.DelivererTapCommand);
            await Pick("Dostawca");
            // Searching "Dostawca" picks the first suggestion. The draft must then hold that
            // deliverer's id and full name.
            await Kept(d => d.delivererId == 4 && d.delivererName == "Dostawca B");
            await TheApp.Ui(() => settings.StockDocument.Number = "FV/7/2025");
            await Kept(d => d.purchaseDocument.number == "FV/7/2025");
            // Option 1 of the purchase document types is the other purchase document, as the wait
            // below checks.
            await TheApp.Ui(() => settings.PurchaseDocumentType = settings.DocumentTypeOptions[1]);
            await TheApp.Ui(() => settings.StockDocument.saleDocumentCreationDate = new DateTime(2025, 3, 1));
            await Kept(d => d.purchaseDocument.type == StockDocumentPurchaseDocumentTypes.other_purchase_document && d.saleDocumentCreationDate == new DateTime(2025, 3, 1));
            await TheApp.Ui(() => settings.StockDocument.IsSetDeliveryOnTheWayPlannedDeliveryDate = true);
            await TheApp.Ui(() => settings.StockDocument.deliveryOnTheWayPlannedDeliveryDate = new DateTime(2025, 3, 10));
            await Kept(d => d.deliveryOnTheWayPlannedDeliveryDate == new DateTime(2025, 3, 10));
            await TheApp.Ui(() => settings.PriceType = settings.PriceTypeOptions.Single(x => x.Value == StockDocumentPriceType.brutto));
            await Kept(d => d.priceType == StockDocumentPriceType.brutto);
            await TheApp.Ui(() => settings.ProductsInPreorder = settings.ProductsInPreorderOptions.Single(x => x.Value == StockDocumentProductsInPreorder.n));
            await Kept(d => d.productsInPreorder == StockDocumentProductsInPreorder.n);
            // The currency search closed without a choice leaves the currency as it was.
            await TheApp.Tap(settings.CurrencyTapCommand);
            var search = await TheApp.Shown<AutoCompleteSearchPopupViewModel>();
            await TheApp.Tap(search.CanceledCommand, null, search);
            Assert.Equal("PLN", await TheApp.Ui(() => settings.StockDocument.currencyForPurchasePrice));
            await TheApp.Tap(settings.CurrencyTapCommand);
            await Pick("EUR");
            // The wait checks the currency together with values set earlier, so a later write of
            // the draft must not drop them.
            await Kept(d => d.currencyForPurchasePrice == "EUR" && d.priceType == StockDocumentPriceType.brutto && d.delivererId == 4);

            await TheApp.Key("F1");
            await TheApp.Shown<PzViewModel>();
            await Scan(vm, "1-L", "1", "10");
            await TheApp.Key("F1");
            var options = await TheApp.Shown<SaveDocumentOptionsViewModel>();
            await TheApp.Tap(options.CloseDocCommand);
            await Answer<QuestionMessageViewModel>(q => q.YesCommand);
            await Until(() => vm.IsResultVisible);
            var id = int.Parse(await TheApp.Ui(() => vm.DocumentId));
            lock (host.Store)
            {
                var d = host.Store.Documents.Single(x => x.Id == id);
                Assert.Equal((4, "FV/7/2025", StockDocumentPurchaseDocumentTypes.other_purchase_document, "EUR", StockDocumentPriceType.brutto, StockDocumentProductsInPreorder.n),
                    (d.DelivererId, d.PurchaseDocument.number, d.PurchaseDocument.type, d.Currency, d.PriceType, d.ProductsInPreorder));
                // Dates are compared by their Date part only, and setting the planned delivery
                // date also marks the delivery as on the way.
                Assert.Equal((new DateTime(2025, 3, 1), new DateTime(2025, 3, 10), true), (d.SaleDate?.Date, d.PlannedDeliveryDate?.Date, d.DeliveryOnTheWay));
            }
            // Closing the document removes the new PZ's draft from the device.
            Assert.Null(await Draft(SaveStateTypes.Pz));
        }

        [Fact]
        public async Task ScannedLinesAreCorrectedAndTheNoteIsSent()
        {
            var host = await Panel.Host;
            var vm = await NewDocument("F1");
            await Scan(vm, "1-L", "4", "10");
            await Scan(vm, "3", "2", "5");

            // "Koryguj dane towaru": a product not scanned yet cannot be corrected; 1-L gets count, price and location.
            await TheApp.Key("F4");
            var helper = await TheApp.Shown<StockHelper>();
            Assert.Same(await TheApp.Ui(() => vm.Helper), helper);
            await TheApp.Ui(() => helper.ProductId = "2-32");
            await TheApp.Tap(helper.FindProductCommand);
            var error = await TheApp.Shown<ErrorMessageViewModel>();
            // Only a product already scanned on this document can be corrected. 2-32 was not
            // scanned, so an error is shown.
            Assert.Contains("Nie możesz skorygować ilości dla towaru 2-32", error.Message);
            await TheApp.Tap(error.CancelCommand, null, error);
            await TheApp.Shown<StockHelper>();
            await TheApp.Ui(() => helper.ProductId = "1-L");
            await TheApp.Tap(helper.FindProductCommand);
            // FindProduct turns true when the product's scanned values are loaded into the form.
            // The price comes back formatted with two decimals.
            await Until(() => helper.FindProduct);
            Assert.Equal(("4", "10.00"), await TheApp.Ui(() => (helper.ProductCount, helper.ProductPrice)));
            await TheApp.Ui(() =>
            {
                helper.ProductCount = "2";
                helper.ProductPrice = "11";
                // The option's name comes from the app config, so the picker matches the displayed
                // text for setting the location by code.
                helper.LocationSetOption = TheApp.Config.MapLocationSetOptionName(LocationSetOption.SetByCode);
                helper.LocationOnStockToAssigne = "LB01";
            });
            await TheApp.Tap(helper.ChangeCommand);
            // The wait ends when all three changes are applied and the form is cleared.
            // FindProduct then turns false.
            await Until(() => helper.QuantityHasChanged && helper.PriceHasChanged && helper.LocationOnStockChanged && !helper.FindProduct);
            await TheApp.Tap(helper.BackCommand);

            // The product list: 3 removed.
            await TheApp.Until(() => TheApp.Top.BindingContext == vm);
            await TheApp.Key("F3");
            // F3 opens the list of the document's products, and removing a line passes that line's
            // code as the parameter.
            await TheApp.Until(() => TheApp.Top is StockAddEditProductsPage);
            var line = await TheApp.Ui(() => helper.AllStockProducts.Single(x => x.ProductExtensions.ProductId == 3));
            await TheApp.Tap(helper.RemoveProductCommand, line.Code);
            // The removal happens once product 3 no longer appears in the helper's full product
            // list.
            await Until(() => !helper.AllStockProducts.Any(x => x.ProductExtensions.ProductId == 3));
            await TheApp.Tap(helper.BackCommand);

            // "Notatka do dokumentu".
            await TheApp.Until(() => TheApp.Top.BindingContext == vm);
            await TheApp.Key("F2");
            var note = await TheApp.Shown<DocumentNotePopupViewModel>();
            await TheApp.Ui(() => note.WorkDocument.note = "Pilne: sprawdzić kartony");
            await TheApp.Tap(note.DocumentNoteCloseCommand);
            // The note is written to the draft like the other header settings, so Kept waits for
            // it.
            await Kept(d => d.note == "Pilne: sprawdzić kartony");

            await TheApp.Until(() => TheApp.Top.BindingContext == vm);
            await TheApp.Key("F1");
            var options = await TheApp.Shown<SaveDocumentOptionsViewModel>();
            await TheApp.Tap(options.CloseDocCommand);
            await Answer<QuestionMessageViewModel>(q => q.YesCommand);
            await Until(() => vm.IsResultVisible);
            var id = int.Parse(await TheApp.Ui(() => vm.DocumentId));
            lock (host.Store)
            {
                var d = host.Store.Documents.Single(x => x.Id == id);
                Assert.Equal("Pilne: sprawdzić kartony", d.Note);
                var l = d.Lines.Single(x => x.Product == 1);
                // The corrected line is sent with the new count, price and the location id
                // expected for the code typed.
                Assert.Equal(("L", 2m, (decimal?)11m, (int?)12), (l.Size, l.Quantity, l.Price, l.LocationId));
                // The removed product has no quantity on the sent document, whether its line is
                // missing or zero.
                Assert.Equal(0m, d.Lines.Where(x => x.Product == 3).Sum(x => x.Quantity));
            }
            Assert.Null(await Draft(SaveStateTypes.Pz));
        }
    }
}
