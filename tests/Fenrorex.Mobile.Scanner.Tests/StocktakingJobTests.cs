/*
 * Drives the stocktaking screen from start to end through the TheApp helpers. OpenStocktaking
 * signs in to a stock, puts the catalogue on the device, opens the stocks page and presses F7,
 * closing the help popup that F7 brings up. Loaded waits for the page to finish loading, and Scan
 * fills the fields and runs the scan command. The first test creates a stocktaking in the panel
 * host, then counts, corrects, lists, reopens and sends it. The second checks that an unknown code
 * is refused. Both tests share one running app and the host's Store, which is locked on every
 * access.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.ViewModels.Stocks;
using Fenrorex.Mobile.Scanner.Views.Stocks;
using Xamarin.Forms;
using Xunit;

namespace Fenrorex.Mobile.Scanner.Tests
{
    /// <summary>Start, then Magazyn, then Inwentaryzacja (F7): the stocktaking of the user's stock.</summary>
    public class StocktakingJobTests
    {
        /// <summary>
        /// Signs in to the stock, with the product catalogue on the device as help 18 asks, opens Magazyn and
        /// presses F7, and closes the help.
        /// </summary>
        static async Task OpenStocktaking(int stock)
        {
            await TheApp.SignIn(stock: stock);
            // Runs on the main thread and finishes before the page opens, so the later scans can
            // look products up in the local catalogue.
            await TheApp.Ui(() => DependencyService.Get<IProductsSqlHelper>().GetAllProductsFromPanel());
            await TheApp.Open(new StocksPage());
            await TheApp.Shown<StocksViewModel>();
            await TheApp.Key("F7");
            // The help popup sits on top after F7; it must be closed before the stocktaking page
            // or its question can be reached.
            await TheApp.Tap((await TheApp.Shown<HelpMessageViewModel>()).CancelCommand);
        }

        static async Task<StocktakingViewModel> Loaded()
        {
            var page = await TheApp.Shown<StocktakingViewModel>();
            // Shown only proves the view model is on top, while Helper is set later during
            // loading; scanning before this would race the load.
            await TheApp.Until(() => page.Helper != null && page.IsNotBusy);
            return page;
        }

        /// <summary>Scans a code; the count field is filled first when a count is given.</summary>
        static async Task Scan(StocktakingViewModel page, string code, string count = null)
        {
            // With no count given, ProductCount keeps its current value, so the field is only
            // overwritten when a count is passed. Passing page to Tap makes it wait until the
            // command is no longer busy.
            await TheApp.Ui(() => { page.ProductCount = count ?? page.ProductCount; page.ProductId = code; });
            await TheApp.Tap(page.ChangeProductCommand, null, page);
        }

        [Fact]
        public async Task ACountedStocktakingIsOpenedKeptAndSentToThePanel()
        {
            var host = await Panel.Host;
            // A product of 101 sizes, synchronised with the catalogue: counted whole, more lines than a page of 100.
            int many;
            lock (host.Store)
            {
                // Taking one above the highest id keeps the new product from colliding with an
                // existing one; the lock guards the Store, which the host also uses while serving
                // requests.
                many = host.Store.Products.Max(x => x.Id) + 1;
                host.Store.Products.Add(new PanelServer.Product { Id = many, Name = "Rozmiarówka", Modified = DateTime.Now, Sizes = Enumerable.Range(1, 101).Select(i => new PanelServer.Sku { Size = "R" + i }).ToList() });
            }
            await OpenStocktaking(1);

            // Stock 1 has no open stocktaking: the user is asked, and yes opens one in the panel.
            var question = await TheApp.Shown<QuestionMessageViewModel>();
            Assert.Contains("nie ma żadnej otwartej inwentaryzacji", question.Message);
            await TheApp.Tap(question.YesCommand);
            var page = await Loaded();
            int id;
            lock (host.Store)
            {
                // Single also asserts that answering yes created exactly one stocktaking for stock
                // 1.
                id = host.Store.Stocktakings.Single(x => x.StockId == 1).Id;
            }
            Assert.Equal(id, page.StocktakingResult.id);

            await Scan(page, "9");
            await Scan(page, "5901234120135", "3");
            await Scan(page, "10", "2");
            // Six units are counted here: 1 from the first scan, 3 from the barcode and 2 for
            // product 10.
            Assert.Equal(6m, await TheApp.Ui(() => page.Helper.ToSendProductQuantityCount));

            // Corrected: product 9 counted 4, set to 2.
            await TheApp.Tap(page.ChangeProductQuantityCommand, null, page);
            var helper = await TheApp.Shown<StockHelper>();
            await TheApp.Until(() => TheApp.Top is ChangeQuantityPage);
            await TheApp.Ui(() => helper.ProductId = "9");
            await TheApp.Tap(helper.FindProductCommand);
            await TheApp.Until(() => helper.FindProduct);
            // Product 9 shows 4: the 1 scanned as "9" plus the 3 scanned by barcode, so that
            // barcode resolves to product 9.
            Assert.Equal("4", await TheApp.Ui(() => helper.ProductCount));
            await TheApp.Ui(() => helper.ProductCount = "2");
            await TheApp.Tap(helper.ChangeCommand);
            await TheApp.Until(() => !helper.FindProduct);
            Assert.True(await TheApp.Ui(() => helper.QuantityHasChanged));
            await TheApp.Tap(helper.BackCommand, null, helper);

            // Listed: one line a product, the counts summed.
            await TheApp.Tap((await TheApp.Shown<StocktakingViewModel>()).ProductListCommand, null, page);
            await TheApp.Shown<StockHelper>();
            // ToDictionary throws on a repeated product id, so this also checks that each product
            // has only one line.
            var listed = await TheApp.Ui(() => helper.AfterProducts.ToDictionary(x => x.ProductExtensions.ProductId, x => x.Quantity));
            Assert.Equal(2m, listed[9]);
            Assert.Equal(2m, listed[10]);
            await TheApp.Tap(helper.BackCommand, null, helper);

            // The counts kept in SaveState survive leaving the page; the open stocktaking is found now.
            await TheApp.Tap(page.BackCommand);
            await TheApp.Shown<StocksViewModel>();
            await TheApp.Key("F7");
            await TheApp.Tap((await TheApp.Shown<HelpMessageViewModel>()).CancelCommand);
            page = await Loaded();
            // After the correction, 2 + 2 = 4 units over 2 products, read back after the page was
            // left and opened again.
            Assert.Equal(4m, await TheApp.Ui(() => page.Helper.ToSendProductQuantityCount));
            Assert.Equal(2, await TheApp.Ui(() => page.Helper.ToSendProductCount));
            for (var i = 1; i <= 101; i++)
            {
                // Each of the 101 sizes is scanned once by its id-size code; the checks below
                // expect a quantity of 1 for each.
                await Scan(page, $"{many}-R{i}");
            }

            // Sent in two pages: all 103 lines are confirmed in the panel's stocktaking, and the counted rows are gone.
            await TheApp.Key("F1");
            var sent = await TheApp.Shown<InformationMessageViewModel>();
            Assert.Equal("Wyniki inwentaryzacji zostały przesłane do panelu.", sent.Message);
            await TheApp.Tap(sent.CancelCommand);
            await TheApp.Shown<StocksViewModel>();
            lock (host.Store)
            {
                var lines = host.Store.Stocktakings.Single(x => x.Id == id).Packages.Where(x => x.Confirmed && x.User == "jan").SelectMany(x => x.Products).ToList();
                Assert.Equal(2m, lines.Single(x => x.id == 9 && x.size_id == "uniw").quantity);
                Assert.Equal(2m, lines.Single(x => x.id == 10 && x.size_id == "uniw").quantity);
                Assert.Equal(101, lines.Count(x => x.id == many && x.quantity == 1m));
                // 103 lines: product 9, product 10 and the 101 sizes.
                Assert.Equal(103, lines.Count);
            }
            var code = id.ToString();
            // Ui wraps the query's own Task, hence the double await. The kept rows are matched by
            // the stocktaking id as text.
            Assert.Empty(await await TheApp.Ui(() => new SqlHelper<SaveState>().GetItemsAsync(x => x.Type == SaveStateTypes.Stocktaking && x.DocumentCode == code)));

            await TheApp.Key("F7");
            await TheApp.Tap((await TheApp.Shown<HelpMessageViewModel>()).CancelCommand);
            page = await Loaded();
            Assert.Equal(0m, await TheApp.Ui(() => page.Helper.ToSendProductQuantityCount));
            // Nothing is left to send; 105 is the sum of what was sent: 2 + 2 + 101 × 1.
            Assert.Equal(105m, await TheApp.Ui(() => page.Helper.AllProductFullQuantityCount));
        }

        [Fact]
        public async Task AnUnknownProductGivesItsMessageAndIsNotCounted()
        {
            await OpenStocktaking(2);
            var page = await Loaded();
            // Loaded is called with no question in between, so stock 2 already has stocktaking 1
            // open.
            Assert.Equal(1, page.StocktakingResult.id);

            await TheApp.Ui(() => page.ProductId = "NOSUCH-12");
            // No busy model is passed, because the error popup opens on top while the command
            // runs; busy is awaited only after the popup is closed.
            await TheApp.Tap(page.ChangeProductCommand);
            var error = await TheApp.Shown<ErrorMessageViewModel>();
            Assert.Equal("Zeskanowany kod NOSUCH-12 nie został odnaleziony w bazie towarów.", error.Message);
            await TheApp.Tap(error.CancelCommand);
            await TheApp.Until(() => page.IsNotBusy);
            Assert.Equal(0, await TheApp.Ui(() => page.Helper.ToSendProductCount));
        }
    }
}
