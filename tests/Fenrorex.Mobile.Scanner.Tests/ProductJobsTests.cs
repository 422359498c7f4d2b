using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.ViewModels.Products;
using Fenrorex.Mobile.Scanner.ViewModels.Stocks;
using Fenrorex.Mobile.Scanner.Views.Products;
using Fenrorex.Mobile.Scanner.Views.Stocks;
using Xamarin.Forms;
using Xunit;

namespace Fenrorex.Mobile.Scanner.Tests
{
	/// <summary>The jobs on products: details, check a location, assign a location, products in a location.</summary>
	public class ProductJobsTests
	{
		/// <summary>Start → Towary, then a choice of its menu, then the help closed as the user does.</summary>
		static async Task<T> Products<T>(Func<ProductViewModel, System.Windows.Input.ICommand> choice) where T : class
		{
			await TheApp.SignIn();
			await TheApp.Open(new ProductPage());
			var menu = await TheApp.Shown<ProductViewModel>();
			await TheApp.Tap(choice(menu));
			await TheApp.Tap((await TheApp.Shown<HelpMessageViewModel>()).CancelCommand);
			return await TheApp.Shown<T>();
		}

		/// <summary>A product missing from the device's catalogue: the app asks to check on-line, and the user says yes.</summary>
		static async Task YesIfAsked(Func<bool> done)
		{
			await TheApp.Until(() => done() || TheApp.Top.BindingContext is QuestionMessageViewModel);
			if (await TheApp.Ui(() => TheApp.Top.BindingContext is QuestionMessageViewModel))
			{
				await TheApp.Tap((await TheApp.Shown<QuestionMessageViewModel>()).YesCommand);
			}
		}

		static async Task<string> Error()
		{
			var error = await TheApp.Shown<ErrorMessageViewModel>();
			var text = await TheApp.Ui(() => error.Title + " " + error.Message);
			await TheApp.Tap(error.CancelCommand);
			return text;
		}

		/// <summary>The texts that the page or popup on top shows: its visible labels, list rows included.</summary>
		static Task<List<string>> Shows() => TheApp.Ui(() => Texts(TheApp.Top).ToList());

		static IEnumerable<string> Texts(Element element)
		{
			if (element is VisualElement visual && !visual.IsVisible)
			{
				yield break;
			}
			var text = element is Label label ? label.FormattedText == null ? label.Text : string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : null;
			if (text != null)
			{
				yield return text;
			}
			var children = element is ListView list ? ((ITemplatedItemsView<Cell>)list).TemplatedItems.Cast<Element>()
				: element is ViewCell cell ? new Element[] { cell.View }
				: ((IElementController)element).LogicalChildren;
			foreach (var child in children.SelectMany(Texts))
			{
				yield return child;
			}
		}

		static string N(decimal d) => d.ToString("0.###", CultureInfo.InvariantCulture);

		/// <summary>The product's row in the device's catalogue, found as the app finds it.</summary>
		static Task<ProductFull> Local(string code) => TheApp.Ui(() => DependencyService.Get<IProductsSqlHelper>().GetProductFirst(code)).Unwrap();

		[Fact]
		public async Task ProductDetailsByBarcode()
		{
			var store = (await Panel.Host).Store;
			var search = await Products<SearchProductViewModel>(m => m.DetailsProductCommand);

			// Koszulka, size M.
			await TheApp.Ui(() => search.ProductId = "5901234120029");
			await TheApp.Tap(search.ProcessProductCommand);
			var detail = await TheApp.Shown<ProductDetailViewModel>();
			var shown = await Shows();
			Assert.Contains("Koszulka", shown);
			Assert.Contains("M", shown);
			Assert.Contains("ACME-KOS-M", shown);
			Assert.Contains(49.99m.ToString(), shown);
			Assert.Contains(34.99m.ToString(), shown);
			Assert.Contains("A\\A-01", shown);

			// The stock quantities, each stock's quantity and dispositions.
			await TheApp.Tap(detail.QuantitiesCommand);
			await TheApp.Until(() => TheApp.Top is ProductDetailQuantitiesPage);
			var rows = (await Shows()).SkipWhile(t => t != "Dyspozycje").Skip(1).Select(t => N(decimal.Parse(t))).Chunk(3).Select(r => string.Join(" ", r)).ToList();
			lock (store)
			{
				Assert.Equal(store.FindSku(1, "M").Stocks.Select(s => $"{s.Key} {N(s.Value.Quantity)} {N(s.Value.Disposition)}"), rows);
			}
			await TheApp.Tap(detail.CancelCommand);
			await TheApp.Until(() => TheApp.Top is ProductDetailPage);

			// The description.
			await TheApp.Tap(detail.DescriptionCommand);
			var description = await TheApp.Shown<BaseMessageViewModel>();
			Assert.Contains("Bawełniana koszulka", string.Concat(await Shows()));
			await TheApp.Tap(description.CancelCommand);
			await TheApp.Until(() => TheApp.Top is ProductDetailPage);

			// An unknown code: the not-found message, and the field is cleared for the next scan.
			await TheApp.Tap(detail.BackCommand);
			await TheApp.Shown<SearchProductViewModel>();
			await TheApp.Ui(() => search.ProductId = "NO-SUCH-CODE");
			await TheApp.Tap(search.ProcessProductCommand);
			Assert.Contains("Bramka nie zwróciła wyników", await Error());
			await TheApp.Until(() => search.ProductId == "" && search.IsNotBusy);
		}

		[Fact]
		public async Task CheckLocationThenAssignOne()
		{
			var store = (await Panel.Host).Store;
			var check = await Products<CheckLocationViewModel>(m => m.CheckLocationCommand);

			// Koszulka M: main A-01, additional A-02 in stock 1.
			await TheApp.Ui(() => check.ProductId = "5901234120029");
			await TheApp.Tap(check.CheckLocationCommand);
			await YesIfAsked(() => check.IsAssignLocationInfoVisible);
			await TheApp.Until(() => check.IsAssignLocationInfoVisible && check.IsNotBusy);
			var shown = await Shows();
			Assert.Contains("5901234120029", shown);
			Assert.Contains("Magazyn główny", shown);
			Assert.Contains("A\\A-01 (LA01)", shown);
			Assert.Contains("A\\A-02", shown);
			Assert.DoesNotContain("Brak", shown);
			Assert.Equal("", await TheApp.Ui(() => check.ProductId));

			// Notes has none; its button assigns one (by code, as main) and comes back with it shown.
			await TheApp.Ui(() => check.ProductId = "5901234120173");
			await TheApp.Tap(check.CheckLocationCommand);
			await YesIfAsked(() => check.ProductIdSend == "5901234120173");
			await TheApp.Until(() => check.ProductIdSend == "5901234120173" && check.IsNotBusy);
			shown = await Shows();
			Assert.Contains("Brak", shown);
			Assert.DoesNotContain(shown, t => t.Contains("Lokalizacje dodatkowe"));
			await TheApp.Tap(check.ChangeLocationCommand);
			var assign = await TheApp.Shown<AssignLocationViewModel>();
			await TheApp.Until(() => assign.LocationSetOptions != null && assign.IsNotBusy);
			Assert.Equal("5901234120173", await TheApp.Ui(() => assign.ProductId));
			await TheApp.Ui(() => assign.LocationId = "LB01");
			await TheApp.Key("F1");
			await TheApp.Shown<CheckLocationViewModel>();
			lock (store)
			{
				Assert.Equal(12, store.FindSku(13, "uniw").Stocks[1].Location);
			}
			await TheApp.Until(() => check.LocationIdSend == "B\\B-01 (LB01)");

			// An unknown code: not in the device's catalogue, then not in the panel either.
			await TheApp.Ui(() => check.ProductId = "NO-SUCH-CODE");
			await TheApp.Tap(check.CheckLocationCommand);
			await TheApp.Tap((await TheApp.Shown<QuestionMessageViewModel>()).YesCommand);
			Assert.Contains("Zeskanowany kod NO-SUCH-CODE nie został odnaleziony", await Error());
			await TheApp.Until(() => check.ProductId == "" && check.IsNotBusy);
		}

		/// <summary>Scans the product on the assign location page, fills the location as the chosen way asks and sends it; a null type leaves the save mode as the page sets it.</summary>
		static async Task Assign(AssignLocationViewModel page, string product, string how, string type, Func<Task> location)
		{
			await TheApp.Ui(() => page.ProductId = product);
			await TheApp.Tap(page.ProductReturnCommand);
			await YesIfAsked(() => page.IsLocationOpen);
			await TheApp.Until(() => page.IsLocationOpen && page.IsNotBusy);
			await TheApp.Ui(() => { page.LocationSetOption = TheApp.Config.MapLocationSetOptionName(how == "code" ? Common.LocationSetOption.SetByCode : how == "name" ? Common.LocationSetOption.SetByName : Common.LocationSetOption.SetFromList); if (type != null) page.LocationType = type; });
			await location();
			await TheApp.Tap(page.AssignLocationCommand);
		}

		[Fact]
		public async Task AssignLocationByCodeByNameAndFromTheList()
		{
			var store = (await Panel.Host).Store;
			var page = await Products<AssignLocationViewModel>(m => m.AssignLocationCommand);
			await TheApp.Until(() => page.LocationSetOptions != null && page.IsNotBusy);
			string main = null, additional = null;
			await TheApp.Ui(() => { main = page.LabelLocationSetAsMain; additional = page.LabelLocationSetAsAdditional; });

			// Długopis: main by the code A-02.
			await Assign(page, "5901234120142", "code", main, () => TheApp.Ui(() => page.LocationId = "la02"));
			await TheApp.Until(() => page.IsAssignLocationInfoVisible && page.IsNotBusy);
			Assert.Contains("Lokalizacja A\\A-02 (LA02) została poprawnie przypisana do towaru o kodzie 5901234120142.", await Shows());
			lock (store)
			{
				Assert.Equal(11, store.FindSku(10, "uniw").Stocks[1].Location);
			}
			Assert.Equal("A\\A-02 (LA02)", (await Local("10")).LocationWithCodeOnStock);

			// Spodnie 32 (main A-02): B-01 picked from the list as an additional location.
			await Assign(page, "5901234120043", "list", additional, async () =>
			{
				await TheApp.Tap(page.LocationTapCommand);
				var list = await TheApp.Shown<AutoCompleteSearchPopupViewModel>();
				var found = await TheApp.Ui(() => list.QuerySubmittedProc("LB01")).Unwrap();
				await TheApp.Tap(list.SuggestionChosenCommand, found.Single());
				await TheApp.Until(() => page.LocationId == "B\\B-01");
			});
			await TheApp.Until(() => page.IsAssignLocationInfoVisible && page.IsNotBusy);
			Assert.Contains("Lokalizacja B\\B-01 (LB01) została poprawnie przypisana do towaru o kodzie 5901234120043.", await Shows());
			lock (store)
			{
				Assert.Equal(11, store.FindSku(2, "32").Stocks[1].Location);
				Assert.Contains(12, store.FindSku(2, "32").Stocks[1].Extra);
			}
			Assert.Contains("M1\\B\\B-01", (await Local("2-32")).AdditionalLocationsOnStock);

			// Linijka, with no location in stock 1, after that additional one: the save mode can't be changed, and A-01 is saved as its main location.
			await Assign(page, "5901234126101", "code", null, () => TheApp.Ui(() => page.LocationId = "LA01"));
			await TheApp.Until(() => page.IsAssignLocationInfoVisible && page.IsNotBusy);
			lock (store)
			{
				Assert.Equal(10, store.FindSku(61, "uniw").Stocks[1].Location);
				Assert.Empty(store.FindSku(61, "uniw").Stocks[1].Extra);
			}

			// Bluza M: main by the name (path) B\B-01.
			await Assign(page, "5901234120111", "name", main, () => TheApp.Ui(() => page.LocationId = "B\\B-01"));
			await TheApp.Until(() => page.IsAssignLocationInfoVisible && page.IsNotBusy);
			Assert.Contains("Lokalizacja B\\B-01 (LB01) została poprawnie przypisana do towaru o kodzie 5901234120111.", await Shows());
			lock (store)
			{
				Assert.Equal(12, store.FindSku(8, "M").Stocks[1].Location);
			}
			Assert.Equal("B\\B-01 (LB01)", (await Local("8-M")).LocationWithCodeOnStock);

			// An unknown location code: the panel's error, and nothing changes.
			Func<string> locations = () => { lock (store) { var st = store.FindSku(3, "uniw").Stocks[1]; return $"{st.Location} {string.Join(",", st.Extra)} {store.Locations.Count}"; } };
			var before = locations();
			await Assign(page, "5901234120067", "code", main, () => TheApp.Ui(() => page.LocationId = "LX99"));
			Assert.Contains("LX99", await Error());
			Assert.Equal(before, locations());
			await TheApp.Until(() => page.ProductId == "" && !page.IsLocationOpen && page.IsNotBusy);
		}

		[Fact]
		public async Task ProductsInALocation()
		{
			var store = (await Panel.Host).Store;
			await TheApp.SignIn();
			await TheApp.Open(new StocksPage());
			await TheApp.Shown<StocksViewModel>();
			await TheApp.Key("F8");
			var page = await TheApp.Shown<LocationSkuViewModel>();
			await TheApp.Until(() => page.LocationSetOptions != null && page.IsNotBusy);

			// B-01 typed by its code.
			await TheApp.Ui(() => page.LocationName = "lb01");
			await TheApp.Tap(page.SearchLocationCommand);
			await TheApp.Until(() => page.SelectedLocation != null);
			List<string> expected;
			lock (store)
			{
				expected = store.Products.Where(p => p.DeletedAt == null).SelectMany(p => p.Sizes.Select(s => (p, s)))
					.Where(x => x.s.Stocks.TryGetValue(1, out var st) && (st.Location == 12 || st.Extra.Contains(12)))
					.Select(x => $"{x.p.Id}{(x.s.Size == "uniw" ? "" : "-" + x.s.Size.ToLower())} {x.p.Name} {N(x.s.Stocks[1].Quantity)}").OrderBy(x => x).ToList();
			}
			var shown = await Shows();
			Assert.Contains("B\\B-01 (LB01)", await TheApp.Ui(() => page.LocationName));
			var stats = shown.SkipWhile(t => t != "Statystyki:").Skip(1).Take(6).Select(t => decimal.TryParse(t, out var d) ? N(d) : t);
			Assert.Equal(new[] { "Łączna liczba towarów: ", expected.Select(x => x.Split(' ', '-')[0]).Distinct().Count().ToString(),
				"Łączna liczba rozmiarów: ", expected.Count.ToString(), "Łączna liczba sztuk: ", N(expected.Sum(x => decimal.Parse(x.Split(' ').Last(), CultureInfo.InvariantCulture))) }, stats);

			// The list (F1), with the names from the products of the device's catalogue.
			await TheApp.Key("F1");
			await TheApp.Until(() => page.IsSkuListOpen && page.IsNotBusy);
			var list = await TheApp.Ui(() => page.Helper.SingleStockProducts.Select(x => $"{x.Code} {x.ProductExtensions.Name} {N(x.Quantity)}").OrderBy(x => x).ToList());
			Assert.Equal(expected, list);
			await TheApp.Key("F1");
			await TheApp.Until(() => !page.IsSkuListOpen);

			// A name that no location has: its error, and the field and counts are cleared.
			await TheApp.Ui(() => { page.LocationSetOption = TheApp.Config.MapLocationSetOptionName(Common.LocationSetOption.SetByName); page.LocationName = "Z-99"; });
			await TheApp.Tap(page.SearchLocationCommand);
			Assert.Contains("Z-99", await Error());
			await TheApp.Until(() => page.LocationName == "" && page.SelectedLocation == null && page.LocationSkuCount == 0);
		}
	}
}
