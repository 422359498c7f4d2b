// Stand-in for the shop's admin panel, for tests and trial runs: the API gates the app calls,
// routed on module/method of "?gate=module/method/nr/json", working on the in-memory store.
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.AppSubscription;
using Fenrorex.Mobile.Common.Services.Models.EventLog;
using Fenrorex.Mobile.Common.Services.Models.Fiskalizator;
using Fenrorex.Mobile.Common.Services.Models.Sessions;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Cur = Fenrorex.Mobile.Common.Services.Models.Currencies;
using Loc = Fenrorex.Mobile.Common.Services.Models.Locations;
using Sup = Fenrorex.Mobile.Common.Services.Models.Suppliers;
using Usr = Fenrorex.Mobile.Common.Services.Models.Users;

namespace PanelServer
{
	public partial class Gates
	{
		/// <summary>Same as the app: null values are left out.</summary>
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

		readonly PanelStore store;

		public Gates(PanelStore store)
		{
			this.store = store;
		}

		/// <summary>
		/// Answers one request with HTTP 200 JSON; refusals and bad requests carry an errors block.
		/// </summary>
		public string Handle(string gate, string body)
		{
			var parts = (gate ?? "").Split('/');
			var name = parts.Length > 1 ? parts[0] + "/" + parts[1] : gate;
			object response;
			try
			{
				var raw = JsonConvert.DeserializeObject<JObject>(string.IsNullOrWhiteSpace(body) ? "{}" : body,
					new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) ?? new JObject();
				lock (store)
				{
					if (name == "session/getServerTime")
					{
						response = new GetServerTimeResponse { serverTime = DateTime.Now };
					}
					else
					{
						var user = Authenticate(raw);
						response = user == null ? Fault(1, "Login failure: invalid login or key") : Dispatch(name, body, user);
					}
				}
			}
			catch (Exception e)
			{
				response = Fault(3, $"Bad request: {e.GetType().Name}: {e.Message}");
			}
			return JsonConvert.SerializeObject(response, Settings);
		}

		object Dispatch(string name, string body, User user)
		{
			switch (name)
			{
				case "session/login": return new JObject();
				case "appsubscription/setActive": return SetActive();
				case "scanner/getShopData": return GetShopData();
				case "users/get": return GetUsers();
				case "fiskalizator/getPanelPrinters": return GetPanelPrinters(Read<GetPanelPrintersRequest>(body));
				case "eventlog/addEvents": return AddEvents(Read<AddEventsRequest>(body));
				case "currencies/get": return new Cur.GetResponse { errors = Ok(), currency_round = 2, currencies = store.Currencies };
				case "suppliers/get": return GetSuppliers(Read<Sup.GetRequest>(body));
				case "locations/get": return GetLocations(Read<Loc.GetRequest>(body));
				case "products/getSKUbyBarcode": return GetSkuByBarcode(body);
				case "products/get": return GetDeleted(body);
				case "scanner/getAllProducts": return GetAllProducts(body);
				case "scanner/getProductsInfo": return GetProductsInfo(body);
				case "scanner/setProductLocation": return SetProductLocation(body);
				case "scanner/getOrderProducts": return GetOrderProducts(body);
				case "scanner/setOrderVerification": return SetOrderVerification(body, user);
				case "scanner/setOrderStatus": return SetOrderStatus(body, user);
				case "scanner/getPackages": return GetPackages(body);
				case "scanner/editPackages": return EditPackages(body);
				case "scanner/setSerialNumbers": return SetSerialNumbers(body);
				case "scanner/incrementAside": return IncrementAside(body);
				case "scanner/getOrdersPacked": return GetOrdersPacked(body);
				case "scanner/setPersonPacking": return SetPersonPacking(body, user);
				case "scanner/getReturnProducts": return GetReturnProducts(body);
				case "scanner/setReturnStatus": return SetReturnStatus(body, user);
				case "scanner/setReturnVerification": return SetReturnVerification(body, user);
				case "ordersimages/insert": return InsertImages(body, user);
				case "ordersimages/getIds": return GetImageIds(body);
				case "ordersimages/get": return GetImage(body);
				case "ordersimages/delete": return DeleteImages(body);
				case "stocksdocuments/getOpenedDocumentsList": return GetOpenedDocuments(body);
				case "stocksdocuments/getProductsFromDocument": return GetProductsFromDocument(body);
				case "stocksdocuments/create": return CreateDocument(body, user);
				case "stocksdocuments/setProductsInDocument": return SetProductsInDocument(body, user);
				case "stocksdocuments/update": return UpdateDocument(body, user);
				case "stocksdocuments/closeDocument": return CloseDocument(body, user);
				case "stocksdocuments/get": return GetDocuments(body);
				case "stocksdocuments/acceptMmDocument": return AcceptMm(body, user, true);
				case "stocksdocuments/rejectMmDocument": return AcceptMm(body, user, false);
				case "stocksdocuments/removeOpenedDocument": return RemoveOpenedDocument(body);
				case "scanner/getStocktaking": return GetStocktaking(body);
				case "scanner/createStocktaking": return CreateStocktaking(body);
				case "scanner/setStocktakingProducts": return SetStocktakingProducts(body, user);
				case "scanner/setStocktakingBuffer": return SetStocktakingBuffer(body, user);
				case "scanner/getStocktakingProducts": return GetStocktakingProducts(body);
				default: return Fault(3, $"Gate {name} is not served");
			}
		}

		/// <summary>
		/// Any of the three authenticate shapes; the key is Session.MakeKey of the user's password
		/// for yesterday, today or tomorrow.
		/// </summary>
		User Authenticate(JObject raw)
		{
			var auth = raw["authenticate"] as JObject;
			var login = (string)(auth?["userLogin"] ?? auth?["system_login"] ?? auth?["systemLogin"]);
			var key = (string)(auth?["authenticateKey"] ?? auth?["system_key"] ?? auth?["systemKey"]);
			var user = store.Users.FirstOrDefault(u => u.Login == login);
			if (user == null || key == null)
			{
				return null;
			}
			var today = DateTime.Now.Date;
			return Enumerable.Range(-1, 3).Any(d => Session.MakeKey(user.Password, today.AddDays(d)) == key) ? user : null;
		}

		static T Read<T>(string body) => JsonConvert.DeserializeObject<T>(body);

		static Error Ok() => new Error { faultCode = 0, faultString = "" };

		static T Fail<T>(int code, string text) where T : BaseResponse, new() => new T { errors = new Error { faultCode = code, faultString = text } };

		/// <summary>An errors block in both spellings, for any gate.</summary>
		static JObject Fault(int code, string text) => new JObject { ["errors"] = Errors(code, text) };

		static JObject Errors(int code, string text) => new JObject { ["faultCode"] = code, ["faultString"] = text, ["fault_code"] = code, ["fault_string"] = text };

		/// <summary>One page (0-based) of items, with the totals set on the response.</summary>
		static List<T> Page<T>(List<T> items, PageParams p, PageResponse r, int defaultLimit)
		{
			var page = Math.Max(0, p?.resultsPage ?? 0);
			var limit = (p?.resultsLimit ?? 0) > 0 ? p.resultsLimit.Value : defaultLimit;
			r.resultsPage = page;
			r.resultsLimit = limit;
			r.resultsNumberAll = items.Count;
			r.resultsNumberPage = (items.Count + limit - 1) / limit;
			return items.Skip(page * limit).Take(limit).ToList();
		}

		/// <summary>
		/// The licence server's stand-in: it always refuses.
		/// </summary>
		static object SetActive() => Fail<SetActiveResponse>(5,
			"This device has no active subscription of the scanner application. Subscriptions are bought in the panel under Applications.");

		object GetShopData() => new GetShopDataResponse
		{
			errors = Ok(),
			result = new GetShopDataResult
			{
				users = store.Users.Select(u => new GetShopDataUser
				{
					login = u.Login,
					name = u.Name,
					default_document_printer = u.DocumentPrinter,
					default_fiscal_printer = u.FiscalPrinter,
					default_fiscal_invoice_printer = u.FiscalInvoicePrinter,
					default_labels_printer = u.LabelsPrinter
				}).ToList(),
				stocks = store.Stocks.Select(s => new GetShopDataStock { stock_id = s.Id, stock_name = s.Name }).ToList(),
				panel_search_settings = new GetShopDataPanelSearchSettings { code_fenrorex = true, code_extern = true, code_producer = true },
				panel_language = store.Language,
				panelLanguageDefault = store.Language,
				printers = store.Printers,
				fiscal_printers = store.FiscalPrinters,
				panelSettings = store.PanelSettings
			}
		};

		object GetUsers() => new Usr.GetResponse
		{
			errors = Ok(),
			users = store.Users.Select(u => new Usr.GetUsers
			{
				login = u.Login,
				stocks = store.Stocks.Select(s => new Usr.GetUsersStocks { stock_id = s.Id, stock_rights = u.Stocks.Contains(s.Id) }).ToList(),
				offer_translations = new List<Usr.GetUsersOfferTranslations> { new Usr.GetUsersOfferTranslations { language_id = store.Language, stock_riglanguage_rightshts = true } }
			}).ToList()
		};

		object GetPanelPrinters(GetPanelPrintersRequest request)
		{
			var key = request.@params?.instanceAccessKey;
			return new GetPanelPrintersResponse
			{
				errors = Ok(),
				results = new GetPanelPrintersResults
				{
					instancePrinters = store.PrinterInstances.Where(i => string.IsNullOrEmpty(key) || i.Value.accessKey == key).ToDictionary(i => i.Key, i => i.Value)
				}
			};
		}

		/// <summary>Keeps the events; a package sent again (same idPackage) is kept once.</summary>
		object AddEvents(AddEventsRequest request)
		{
			var id = request.@params?.idPackage;
			if (id == null || store.EventPackages.Add(id))
			{
				store.Events.AddRange(request.@params?.events ?? new List<AddEventsEvent>());
			}
			return new AddEventsResponse { errors = Ok() };
		}

		object GetSuppliers(Sup.GetRequest request)
		{
			var r = new Sup.GetResponse { errors = Ok() };
			r.suppliers = Page(store.Suppliers, request.@params, r, 100);
			return r;
		}

		object GetLocations(Loc.GetRequest request)
		{
			var p = request.@params;
			var locations = store.Locations
				.Where(l => (p?.stockId == null || l.StockId == p.stockId) && (p?.locationId == null || l.Id == p.locationId))
				.Select(l => new Loc.GetLocations
				{
					locationId = l.Id,
					parentId = l.ParentId,
					locationName = l.Name,
					locationPath = l.Path,
					locationCode = l.Code,
					stockId = l.StockId,
					products = (from product in store.Products
								where product.DeletedAt == null
								from sku in product.Sizes
								where sku.Stocks.TryGetValue(l.StockId, out var st) && (st.Location == l.Id || st.Extra.Contains(l.Id))
								select new Loc.GetLocationsProduct { productId = product.Id, sizeId = sku.Size, quantity = sku.Stocks[l.StockId].Quantity }).ToList()
				}).ToList();
			var r = new Loc.GetResponse { errors = Ok() };
			r.results = Page(locations, p, r, 100);
			return r;
		}
	}
}
