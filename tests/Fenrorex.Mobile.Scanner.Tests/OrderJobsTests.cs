/*
 * End-to-end tests of the order jobs. Each test signs in, opens the orders menu, taps the commands
 * of the view models shown and answers the popups that follow, then checks the result both on the
 * app's side and in the panel server's PanelStore. Helpers wrap the steps that recur: closing the
 * help popup, answering error and yes/no questions, waiting for the server's data or the SQLite
 * rows to reach a state, and taking a photo through the camera popup. App state is read through
 * TheApp.Ui. The store is read only inside lock (store), the same lock the Server helper takes.
 * Each popup is awaited with Shown before its commands are tapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.ViewModels.Orders;
using Fenrorex.Mobile.Scanner.Views.Orders;
using Xunit;

namespace Fenrorex.Mobile.Scanner.Tests
{
	/// <summary>The jobs on orders: change status, verify, pack, package and serial numbers, photos.</summary>
	public class OrderJobsTests
	{
		/// <summary>Start → Zamówienia, as the start page opens it.</summary>
		static async Task<OrdersViewModel> Orders()
		{
			// Signs in before the menu page opens, then waits for its view model; every test
			// starts its job from the view model this returns.
			await TheApp.SignIn();
			await TheApp.Open(new OrdersPage());
			return await TheApp.Shown<OrdersViewModel>();
		}

		/// <summary>Closes the help popup shown before a job, as the user does.</summary>
		static async Task CloseHelp()
		{
			// Tests call this right after picking a job from the menu, before they wait for the
			// job's own screen, because the help popup comes first.
			var help = await TheApp.Shown<HelpMessageViewModel>();
			await TheApp.Tap(help.CancelCommand);
		}

		/// <summary>
		/// The store of the host reached through Panel.Host; a test locks it before it reads or
		/// changes its data.
		/// </summary>
		static async Task<PanelServer.PanelStore> Store() => (await Panel.Host).Store;

		/// <summary>Waits until the server's data fits.</summary>
		static Task Server(PanelServer.PanelStore store, Func<bool> fits) => TheApp.Until(() => { lock (store) { return fits(); } });

		/// <summary>Answers an error popup, checks its text and closes it.</summary>
		static async Task Error(string text)
		{
			// Assert.Contains only needs text to be part of the message: for example
			// "NO-SUCH-ORDER" passes inside a longer error sent by the panel.
			var error = await TheApp.Shown<ErrorMessageViewModel>();
			Assert.Contains(text, await TheApp.Ui(() => error.Message));
			await TheApp.Tap(error.CancelCommand);
		}

		/// <summary>
		/// Waits for the next yes/no question and taps Yes; this is used wherever a step asks for
		/// confirmation.
		/// </summary>
		static async Task Yes()
		{
			var question = await TheApp.Shown<QuestionMessageViewModel>();
			await TheApp.Tap(question.YesCommand);
		}

		/// <summary>Answers Yes to the question shown while the panel is out of reach: the connection error, then the screen is free again.</summary>
		static async Task Unreachable(Fenrorex.Mobile.Common.Mvvm.ViewModels.BaseViewModel screen)
		{
			// Waiting for the question first means the panel is taken away only once the question
			// is on screen, so the request sent after Yes is the one that fails.
			await TheApp.Shown<QuestionMessageViewModel>();
			await TheApp.Unreachable(Yes);
			// Waiting for IsNotBusy gives the caller's next step a screen that is no longer
			// working on the failed request.
			await TheApp.Until(() => screen.IsNotBusy);
		}

		/// <summary>Waits until the unfinished verification of an order kept in SQLite fits.</summary>
		static async Task Saved(string order, Func<List<SaveState>, bool> fits)
		{
			// TheApp.Ui gives a task of GetItemsAsync's task, hence the double await: the outer
			// one gets the query task, the inner one gets its rows. The loop polls every 50 ms and
			// gives up after 100 tries, about five seconds.
			for (var i = 0; !fits(await await TheApp.Ui(() => new SqlHelper<SaveState>().GetItemsAsync(x => x.Type == SaveStateTypes.Verify && x.DocumentCode == order))); i++)
			{
				// The failure names the order so the report shows which saved verification never
				// reached the expected state.
				Assert.True(i < 100, "SaveState of " + order);
				await Task.Delay(50);
			}
		}

		/// <summary>Takes a photo from the options popup shown and sends it.</summary>
		static async Task TakePhoto(System.Windows.Input.ICommand takePhoto)
		{
			// The camera popup is awaited, and its ImgSource must be set before Accept is tapped,
			// so that the accept has a picture to send.
			await TheApp.Tap(takePhoto);
			var camera = await TheApp.Shown<CameraPopupViewModel>();
			await TheApp.Until(() => camera.ImgSource != null);
			await TheApp.Tap(camera.AcceptCommand, null, camera);
		}

		/// <summary>
		/// Covers the route Ready → no verification: a status change by package number, a failed
		/// send while the panel is out of reach, a forced repeat of the same status, and an unknown
		/// order.
		/// </summary>
		[Fact]
		public async Task ChangeStatusWithoutVerification()
		{
			var store = await Store();
			var orders = await Orders();
			await TheApp.Tap(orders.ChangeStatusOrderCommand);
			var change = await TheApp.Shown<ChangeStatusOrderViewModel>();
			await TheApp.Tap(change.ChangeStatusToReadyCommand);
			var question = await TheApp.Shown<ChangeStatusQuestionViewModel>();
			await TheApp.Tap(question.NoVerificationCommand);
			await CloseHelp();
			var search = await TheApp.Shown<SearchOrderViewModel>();

			// The package number of order 1006.
			await TheApp.Ui(() => search.OrderId = "TRACK1006");
			// After the send the order's status on the server is ready and a print job with the
			// action unverify_ready is queued for it.
			await TheApp.Tap(search.ChangeStatusOrderCommand, null, search);
			lock (store)
			{
				Assert.Equal(SetOrderStatuses.ready, store.FindOrder("1006").Status);
				Assert.Contains(store.PrintJobs, j => j.Item?.objectNumber == "1006" && j.Item.printScenarioAction == "unverify_ready");
			}
			// On success the entry field is emptied, while OrderIdSend keeps the text that was
			// typed, here the package number and not the order number.
			Assert.True(await TheApp.Ui(() => search.IsVerificationInfoVisible && search.OrderIdSend == "TRACK1006" && search.OrderId == ""));

			// The same status again, and the panel out of reach when the question is answered: the connection error.
			await TheApp.Ui(() => search.OrderId = "1006");
			// Order 1006 already has the status, so a question comes; Unreachable answers it while
			// the panel cannot be reached.
			await TheApp.Tap(search.ChangeStatusOrderCommand);
			await Unreachable(search);

			// The same status again: asked first, then sent forced.
			await TheApp.Ui(() => search.OrderId = "1006");
			await TheApp.Tap(search.ChangeStatusOrderCommand);
			var again = await TheApp.Shown<QuestionMessageViewModel>();
			// StatusUser is cleared while the question is still open, so the "jan" checked
			// afterwards can only come from the forced send.
			lock (store)
			{
				store.FindOrder("1006").StatusUser = null;
			}
			await TheApp.Tap(again.YesCommand);
			await TheApp.Until(() => search.IsNotBusy && search.IsVerificationInfoVisible);
			lock (store)
			{
				Assert.Equal("jan", store.FindOrder("1006").StatusUser);
			}

			// An unknown order: the panel's error.
			await TheApp.Ui(() => search.OrderId = "NO-SUCH-ORDER");
			// The panel's error text is expected to contain the code that was typed.
			await TheApp.Tap(search.ChangeStatusOrderCommand);
			await Error("NO-SUCH-ORDER");
			await TheApp.Until(() => search.IsNotBusy);
		}

		/// <summary>
		/// A verification without a status change: stock relocation, refused products, a stop and
		/// resume kept in SQLite, then a serial number.
		/// </summary>
		[Fact]
		public async Task VerifyOrderWithoutStatusChange()
		{
			var store = await Store();
			var orders = await Orders();
			await TheApp.Tap(orders.VerifyOderCommand);
			await CloseHelp();
			var verify = await TheApp.Shown<VerifyOrderViewModel>();

			await TheApp.Ui(() => verify.OrderId = "1007");
			await TheApp.Tap(verify.OpenOrderCommand, null, verify);
			Assert.True(await TheApp.Ui(() => verify.IsVerificationOpen));

			// "No stock here" on the mug: its first additional location becomes the main one.
			var mug = await TheApp.Ui(() => verify.Helper.BeforeProducts.First(p => p.id == 4).Code);
			// The helper's command is executed directly with the mug's code, and Yes confirms the
			// move; after that the store's second stock entry for SKU 4 has location 10.
			await TheApp.Ui(() => verify.Helper.SetNextLocationCommand.Execute(mug));
			await Yes();
			await TheApp.Until(() => verify.Helper.IsNotBusy);
			lock (store)
			{
				Assert.Equal(10, store.FindSku(4, "uniw").Stocks[1].Location);
			}

			// Too many, then a product not on the order.
			await TheApp.Ui(() => { verify.ProductCount = "3"; verify.ProductId = "5901234120074"; });
			await TheApp.Tap(verify.ChangeProductCommand);
			// The expected text is built by the view model through TheApp.Ui, so the check follows
			// the app's own wording and language.
			await Error(await TheApp.Ui(() => verify.LabelQuantityTooLarge("5901234120074")));
			await TheApp.Ui(() => { verify.ProductCount = "1"; verify.ProductId = "5901234120135"; });
			await TheApp.Tap(verify.ChangeProductCommand);
			await Error(await TheApp.Ui(() => verify.LabelProductNotFound("5901234120135", "1007")));

			// One mug, then the verification is stopped; it is kept in SQLite and offered again.
			await TheApp.Ui(() => { verify.ProductCount = "1"; verify.ProductId = "5901234120074"; });
			await TheApp.Tap(verify.ChangeProductCommand);
			// The SQLite row with quantity 1 has to exist before F1 stops the verification;
			// otherwise nothing would be offered when the order is opened again.
			await Saved("1007", rows => rows.Any(x => x.Quantity == 1));
			// The result of TheApp.Key must be true; Yes then confirms the stop.
			Assert.True(await TheApp.Key("F1"));
			await Yes();
			await TheApp.Until(() => !verify.IsVerificationOpen);
			await TheApp.Ui(() => verify.OrderId = "1007");
			await TheApp.Tap(verify.OpenOrderCommand);
			// Reopening the order asks whether to go on with the saved verification; Yes resumes
			// it, so the count read next is the 1 kept in SQLite.
			await Yes();
			await TheApp.Until(() => verify.IsVerificationOpen && verify.IsNotBusy);
			Assert.Equal(1, await TheApp.Ui(() => verify.Helper.VerifedProductQuantityCount));

			// The second mug, then the lamp with its serial number (a wrong one first).
			await TheApp.Ui(() => verify.ProductId = "5901234120074");
			await TheApp.Tap(verify.ChangeProductCommand);
			await TheApp.Ui(() => verify.ProductId = "5901234120081");
			await TheApp.Tap(verify.ChangeProductCommand);
			// Scanning the lamp opens the serial number entry instead of counting the product at
			// once.
			Assert.True(await TheApp.Ui(() => verify.IsSerialNumberOpen));
			await TheApp.Ui(() => verify.SerialNumber = "SN-OTHER");
			await TheApp.Tap(verify.ChangeSerialNumberCommand);
			await Error(await TheApp.Ui(() => verify.LabelSerialNumberDifference));
			await TheApp.Ui(() => verify.SerialNumber = "SN-LAMP-1007");
			await TheApp.Tap(verify.ChangeSerialNumberCommand);
			// The right serial ends the verification; waiting for IsNotBusy also covers the
			// request to the panel.
			await TheApp.Until(() => verify.IsVerificationInfoVisible && verify.IsNotBusy);

			lock (store)
			{
				var order = store.FindOrder("1007");
				Assert.Equal("jan", order.VerifiedBy);
				// The status stays new, since this route asked for no status change; only
				// VerifiedBy and the verify_order print show the verification.
				Assert.Equal(SetOrderStatuses.@new, order.Status);
				Assert.Contains(store.PrintJobs, j => j.Item?.objectNumber == "1007" && j.Item.printScenarioAction == "verify_order");
			}
			Assert.True(await TheApp.Ui(() => !verify.IsVerificationOpen && verify.OrderIdSend == "1007"));
			// Once the order is finished, its unfinished verification is removed from SQLite.
			await Saved("1007", rows => rows.Count == 0);
		}

		/// <summary>
		/// Route Packed → with verification: one USB-C-1M ends order 1008 and sets its status;
		/// verifying the same order again then fails while the panel is out of reach.
		/// </summary>
		[Fact]
		public async Task VerifyOrderWithStatusChange()
		{
			var store = await Store();
			var orders = await Orders();
			await TheApp.Tap(orders.ChangeStatusOrderCommand);
			var change = await TheApp.Shown<ChangeStatusOrderViewModel>();
			await TheApp.Tap(change.ChangeStatusToPackedCommand);
			var question = await TheApp.Shown<ChangeStatusQuestionViewModel>();
			await TheApp.Tap(question.WithVerificationCommand);
			await CloseHelp();
			var verify = await TheApp.Shown<VerifyOrderViewModel>();

			await TheApp.Ui(() => verify.OrderId = "1008");
			await TheApp.Tap(verify.OpenOrderCommand, null, verify);
			await TheApp.Ui(() => verify.ProductId = "USB-C-1M");
			await TheApp.Tap(verify.ChangeProductCommand);
			await TheApp.Until(() => verify.IsVerificationInfoVisible && verify.IsNotBusy);

			lock (store)
			{
				var order = store.FindOrder("1008");
				Assert.Equal("jan", order.VerifiedBy);
				Assert.Equal(SetOrderStatuses.packed, order.Status);
				Assert.Contains(store.PrintJobs, j => j.Item?.objectNumber == "1008" && j.Item.printScenarioAction == "verify_packed");
			}
			// After finishing, the order field is emptied for the next scan.
			Assert.True(await TheApp.Ui(() => !verify.IsVerificationOpen && verify.OrderId == ""));

			// Verified again: it has the status already, and the panel is out of reach when the second question is answered.
			await TheApp.Ui(() => verify.OrderId = "1008");
			await TheApp.Tap(verify.OpenOrderCommand);
			// The first Yes answers the question asked when the order is opened; the second
			// question, asked when it ends, is left to Unreachable.
			await Yes();
			await TheApp.Until(() => verify.IsVerificationOpen && verify.IsNotBusy);
			await TheApp.Ui(() => verify.ProductId = "USB-C-1M");
			await TheApp.Tap(verify.ChangeProductCommand);
			await Unreachable(verify);
		}

		/// <summary>
		/// Packing with the package list shown and the packed status set to ready; the settings are
		/// changed before the job is tapped, and they are put back at the end of the test.
		/// </summary>
		[Fact]
		public async Task PackOrder()
		{
			var store = await Store();
			var orders = await Orders();
			await TheApp.Ui(() => { TheApp.Config.HidePackageList = false; TheApp.Config.PackedStatus = SetOrderStatuses.ready; });
			await TheApp.Tap(orders.PackOrderCommand);
			await CloseHelp();
			var pack = await TheApp.Shown<PackageOrderViewModel>();
			// The page is kept so that its OrderList view can be found by name and an item
			// selected, as a user's tap on the list would do.
			var page = await TheApp.Ui(() => TheApp.Top);
			// With PackedStatus ready, the packing screen takes the ready label as its title.
			Assert.Equal(await TheApp.Ui(() => orders.LabelChangeStatusToReady), await TheApp.Ui(() => pack.Title));

			// Order 1002 picked from the list of orders to pack: jan packs it.
			await TheApp.Until(() => pack.IsOrderListVisible && pack.OrdersPacked != null && pack.OrdersPacked.Any(o => o.order_number == 1002));
			// Selecting the item is the pick itself; afterwards the server shows jan as the person
			// packing order 1002.
			await TheApp.Ui(() => ((Xamarin.Forms.ListView)page.FindByName("OrderList")).SelectedItem = pack.OrdersPacked.First(o => o.order_number == 1002));
			await TheApp.Until(() => pack.IsPackingOpen && pack.IsNotBusy);
			lock (store)
			{
				Assert.Equal("jan", store.FindOrder("1002").PersonPacking);
			}

			// A product not on the order, then two notebooks sent as packed so far.
			await TheApp.Ui(() => pack.ProductId = "5901234120067");
			await TheApp.Tap(pack.ChangeProductCommand);
			await Error(await TheApp.Ui(() => pack.LabelProductNotFound("5901234120067", "1002")));
			await TheApp.Ui(() => { pack.ProductCount = "2"; pack.ProductId = "5901234120135"; });
			await TheApp.Tap(pack.ChangeProductCommand);
			// F4 sends what has been packed so far; after Yes the server records two notebooks
			// (product 9) set aside.
			Assert.True(await TheApp.Key("F4"));
			await Yes();
			await TheApp.Until(() => !pack.IsPackingOpen && pack.IsNotBusy);
			lock (store)
			{
				Assert.Equal(2, store.FindOrder("1002").Lines.Single(l => l.Product == 9).Aside);
			}

			// Scanned again: all marked unpacked, then all marked packed from the options.
			await TheApp.Ui(() => pack.OrderId = "1002");
			// When the order is opened again, the count of 2 comes from the server's record.
			await TheApp.Tap(pack.OpenOrderCommand, null, pack);
			Assert.Equal(2, await TheApp.Ui(() => pack.Helper.PackedProductQuantityCount));
			await TheApp.Tap(pack.MoreOptionsCommand);
			var options = await TheApp.Shown<PackageOrderOptionsViewModel>();
			await TheApp.Tap(options.MarkAsUnpackedCommand);
			// Helper is checked for null before its count is read, because the wait starts while
			// the order is being reloaded.
			await TheApp.Until(() => pack.IsPackingOpen && pack.IsNotBusy && pack.Helper != null && pack.Helper.PackedProductQuantityCount == 0);
			lock (store)
			{
				Assert.All(store.FindOrder("1002").Lines, l => Assert.Equal(0, l.Aside));
			}
			await TheApp.Tap(pack.MoreOptionsCommand);
			options = await TheApp.Shown<PackageOrderOptionsViewModel>();
			await TheApp.Tap(options.MarkAsPackedCommand);
			await TheApp.Until(() => pack.IsVerificationInfoVisible && !pack.IsPackingOpen && pack.IsNotBusy);
			lock (store)
			{
				var order = store.FindOrder("1002");
				Assert.All(order.Lines, l => Assert.Equal(l.Quantity, l.Aside));
				Assert.Equal(SetOrderStatuses.ready, order.Status);
				Assert.Contains(store.PrintJobs, j => j.Item?.objectNumber == "1002" && j.Item.printScenarioAction == "packing");
			}

			// With the list hidden in the settings, the page shows none.
			await TheApp.Ui(() => TheApp.Config.HidePackageList = true);
			// Popping the detail page returns to the menu before the job is opened again.
			await TheApp.Ui(() => TheApp.Shell.Detail.Navigation.PopAsync());
			// Here the menu's view model is made with the config handed to it.
			await TheApp.Tap((await TheApp.Ui(() => new OrdersViewModel(TheApp.Config))).PackOrderCommand);
			await CloseHelp();
			var hidden = await TheApp.Shown<PackageOrderViewModel>();
			Assert.Equal(await TheApp.Ui(() => orders.LabelChangeStatusToReady), await TheApp.Ui(() => hidden.Title));
			// Having no list can't be waited for, so the test pauses 300 ms to let a list load if
			// one would, then checks that none did.
			await Task.Delay(300);
			Assert.True(await TheApp.Ui(() => !hidden.IsOrderListVisible && hidden.OrdersPacked == null));
			// The settings are put back to a shown list and the packed status, so later tests
			// don't meet the changed config.
			await TheApp.Ui(() => { TheApp.Config.HidePackageList = false; TheApp.Config.PackedStatus = SetOrderStatuses.packed; });
		}

		/// <summary>
		/// Order 1006 has no parcel without a number and is refused; order 1004 gets a number on
		/// each of its two parcels, in the order they were scanned.
		/// </summary>
		[Fact]
		public async Task AssignPackageNumbers()
		{
			var store = await Store();
			var orders = await Orders();
			await TheApp.Tap(orders.AssignPackageNumberCommand);
			await CloseHelp();
			var assign = await TheApp.Shown<AssignPackageNumberViewModel>();

			// Order 1006's only parcel has its number already.
			await TheApp.Ui(() => assign.OrderId = "1006");
			await TheApp.Tap(assign.GetOrderPackagesCommand);
			await Error(await TheApp.Ui(() => assign.LabelNotPackagesInOrder));

			await TheApp.Ui(() => assign.OrderId = "1004");
			await TheApp.Tap(assign.GetOrderPackagesCommand, null, assign);
			Assert.Equal(2, await TheApp.Ui(() => assign.OrderPackagesCount));
			await TheApp.Ui(() => assign.PackageNumber = "PKG-1004-A");
			await TheApp.Tap(assign.AssignPackageNumberCommand, null, assign);
			// The assigned count rises with each number; after the second one the job ends by
			// itself.
			Assert.Equal(1, await TheApp.Ui(() => assign.OrderPackagesAssignedCount));
			await TheApp.Ui(() => assign.PackageNumber = "PKG-1004-B");
			await TheApp.Tap(assign.AssignPackageNumberCommand, null, assign);

			await TheApp.Until(() => assign.IsAssignPackageNumberInfoVisible && assign.OrderIdSended == "1004" && assign.IsOrderEnabled);
			lock (store)
			{
				Assert.Equal(new[] { "PKG-1004-A", "PKG-1004-B" }, store.FindOrder("1004").Packages.Select(k => k.Number));
				// The store keeps the numbers in the order they were given, and a
				// set_package_number print is queued.
				Assert.Contains(store.PrintJobs, j => j.Item?.objectNumber == "1004" && j.Item.printScenarioAction == "set_package_number");
			}
		}

		/// <summary>
		/// Serial numbers by product: a duplicate is refused, an order without such products is
		/// refused, and an order is also opened by its parcel number.
		/// </summary>
		[Fact]
		public async Task AssignSerialNumbers()
		{
			var store = await Store();
			var orders = await Orders();
			await TheApp.Tap(orders.AssignSerialNumbersCommand);
			await CloseHelp();
			var assign = await TheApp.Shown<AssignSerialNumberViewModel>();

			await TheApp.Ui(() => assign.OrderId = "1003");
			await TheApp.Tap(assign.OpenOrderCommand, null, assign);
			// Only products 5 and 6 of order 1003 take serials; they are sorted so the check
			// doesn't depend on list order.
			Assert.Equal(new[] { 5, 6 }, await TheApp.Ui(() => assign.Helper.BeforeProducts.Select(p => p.id).OrderBy(x => x).ToArray()));

			// The lamp takes one serial, the phone two; a serial given already is refused.
			await TheApp.Ui(() => assign.ProductId = "5901234120081");
			await TheApp.Tap(assign.ChangeProductCommand);
			await TheApp.Ui(() => assign.SerialNumber = "SN-1003-A");
			await TheApp.Tap(assign.ChangeSerialNumberCommand);
			// The test waits for the server to hold the serial before it waits for the screen, so
			// the next scan doesn't start during the request.
			await Server(store, () => store.FindOrder("1003").Lines.Single(l => l.Product == 5).Serials.SequenceEqual(new[] { "SN-1003-A" }));
			await TheApp.Until(() => assign.IsNotBusy);
			Assert.True(await TheApp.Ui(() => assign.IsAssignSerialNumberOpen));
			await TheApp.Ui(() => assign.ProductId = "5901234120098");
			await TheApp.Tap(assign.ChangeProductCommand);
			await TheApp.Ui(() => assign.SerialNumber = "SN-1003-B");
			await TheApp.Tap(assign.ChangeSerialNumberCommand);
			await Server(store, () => store.FindOrder("1003").Lines.Single(l => l.Product == 6).Serials.Count == 1);
			await TheApp.Until(() => assign.IsNotBusy);
			await TheApp.Ui(() => assign.SerialNumber = "SN-1003-B");
			await TheApp.Tap(assign.ChangeSerialNumberCommand);
			// SN-1003-B has already been given, so the error names the serial and the order.
			await Error(await TheApp.Ui(() => assign.LabelSerialNumberDifference("SN-1003-B", "1003")));
			await TheApp.Ui(() => assign.SerialNumber = "SN-1003-C");
			await TheApp.Tap(assign.ChangeSerialNumberCommand, null, assign);

			await TheApp.Until(() => assign.IsIsAssignSerialNumberInfoVisible && !assign.IsAssignSerialNumberOpen);
			lock (store)
			{
				// Only the serials accepted are stored, in the order they were sent; the refused
				// duplicate added nothing.
				Assert.Equal(new[] { "SN-1003-B", "SN-1003-C" }, store.FindOrder("1003").Lines.Single(l => l.Product == 6).Serials);
				Assert.Contains(store.PrintJobs, j => j.Item?.objectNumber == "1003" && j.Item.printScenarioAction == "set_all_serial_number");
			}

			// No product takes serials: refused. Each product needs one, opened by the parcel number: the order's line gets it.
			await TheApp.Ui(() => assign.OrderId = "1001");
			await TheApp.Tap(assign.OpenOrderCommand);
			await Error(await TheApp.Ui(() => assign.LabelProductsEmpty("1001")));
			await TheApp.Until(() => assign.IsNotBusy);
			// GLS-1010 is the parcel number of order 1010; its single line gets the serial.
			await TheApp.Ui(() => assign.OrderId = "GLS-1010");
			await TheApp.Tap(assign.OpenOrderCommand, null, assign);
			await TheApp.Ui(() => assign.ProductId = "5901234120098");
			await TheApp.Tap(assign.ChangeProductCommand);
			await TheApp.Ui(() => assign.SerialNumber = "SN-1010-A");
			await TheApp.Tap(assign.ChangeSerialNumberCommand, null, assign);
			await TheApp.Until(() => assign.IsIsAssignSerialNumberInfoVisible && !assign.IsAssignSerialNumberOpen);
			lock (store)
			{
				Assert.Equal(new[] { "SN-1010-A" }, store.FindOrder("1010").Lines.Single().Serials);
				Assert.Contains(store.PrintJobs, j => j.Item?.objectNumber == "1010" && j.Item.printScenarioAction == "set_all_serial_number");
			}
		}

		/// <summary>
		/// Photos of an order: none at first, one taken from the verification's options and one
		/// from the packing's options, then browsed and the second one deleted.
		/// </summary>
		[Fact]
		public async Task OrderPhotos()
		{
			var store = await Store();
			var orders = await Orders();
			await TheApp.Tap(orders.VerifyOderCommand);
			await CloseHelp();
			var verify = await TheApp.Shown<VerifyOrderViewModel>();
			await TheApp.Ui(() => verify.OrderId = "TRACK1006");
			await TheApp.Tap(verify.OpenOrderCommand, null, verify);

			// No photos yet: browsing says so.
			Assert.True(await TheApp.Key("F3"));
			var verifyOptions = await TheApp.Shown<VerifyOrderOptionsViewModel>();
			await TheApp.Tap(verifyOptions.GetPhotoCommand);
			var info = await TheApp.Shown<InformationMessageViewModel>();
			Assert.Equal(await TheApp.Ui(() => verify.LabelNoPhotos), await TheApp.Ui(() => info.Message));
			await TheApp.Tap(info.CancelCommand);

			// A photo from the verification's options, then one from the packing's options.
			await TheApp.Tap(verify.MoreOptionsCommand);
			verifyOptions = await TheApp.Shown<VerifyOrderOptionsViewModel>();
			await TakePhoto(verifyOptions.TakePhotoCommand);
			// Each photo sent adds one image of order 1006 on the server.
			await Server(store, () => store.Images.Count(i => i.OrderSn == 1006) == 1);
			await TheApp.Until(() => verify.IsNotBusy);

			// The verification ends; its print names the order's number.
			await TheApp.Ui(() => { verify.ProductCount = "5"; verify.ProductId = "5901234120142"; });
			await TheApp.Tap(verify.ChangeProductCommand);
			await TheApp.Until(() => verify.IsVerificationInfoVisible && verify.IsNotBusy);
			lock (store)
			{
				Assert.Contains(store.PrintJobs, j => j.Item?.objectNumber == "1006" && j.Item.printScenarioAction == "verify_order");
			}
			await TheApp.Ui(() => TheApp.Shell.Detail.Navigation.PopAsync());
			await TheApp.Tap(orders.PackOrderCommand);
			await CloseHelp();
			var pack = await TheApp.Shown<PackageOrderViewModel>();
			await TheApp.Ui(() => pack.OrderId = "TRACK1006");
			await TheApp.Tap(pack.OpenOrderCommand, null, pack);
			await TheApp.Tap(pack.MoreOptionsCommand);
			var packOptions = await TheApp.Shown<PackageOrderOptionsViewModel>();
			await TakePhoto(packOptions.TakePhotoCommand);
			await Server(store, () => store.Images.Count(i => i.OrderSn == 1006) == 2);
			lock (store)
			{
				// Every stored image of the order carries picture data, not an empty string.
				Assert.All(store.Images.Where(i => i.OrderSn == 1006), i => Assert.False(string.IsNullOrEmpty(i.Base64)));
			}

			// Browsed from the packing's options; the second photo is deleted.
			await TheApp.Until(() => pack.IsNotBusy);
			await TheApp.Tap(pack.MoreOptionsCommand);
			packOptions = await TheApp.Shown<PackageOrderOptionsViewModel>();
			await TheApp.Tap(packOptions.GetPhotoCommand);
			var carousel = await TheApp.Shown<ImageCarouselViewModelCached>();
			Assert.Equal(2, await TheApp.Ui(() => carousel.ImageList.Count));
			// The first photo is loaded on opening.
			await TheApp.Until(() => carousel.ImageList[0].IsLoaded && carousel.IsNotBusy);
			// Swiped to the second photo.
			await TheApp.Ui(() => TheApp.Descendants<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>(TheApp.Top).Single().Position = 1);
			// The second photo is loaded only after the swipe; waiting for it makes its Name
			// readable.
			await TheApp.Until(() => carousel.ImageList[1].IsLoaded && carousel.IsNotBusy);
			var shown = await TheApp.Ui(() => carousel.ImageList[1].Name);
			int second;
			lock (store)
			{
				// The second photo is the one with the highest Id; its stored name must match the
				// one the carousel shows.
				second = store.Images.Where(i => i.OrderSn == 1006).Max(i => i.Id);
				Assert.Equal(store.Images.Single(i => i.Id == second).Name, shown);
			}
			// Delete asks first; after Yes the server keeps one image, not the deleted Id, and the
			// carousel drops to one.
			await TheApp.Tap(carousel.DeleteCommand);
			await Yes();
			await Server(store, () => store.Images.Count(i => i.OrderSn == 1006) == 1 && !store.Images.Any(i => i.Id == second));
			await TheApp.Until(() => carousel.ImageList.Count == 1);
		}
	}
}
