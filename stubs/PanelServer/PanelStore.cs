// Stand-in for the shop's admin panel, for tests and trial runs: the in-memory data it serves,
// loaded from seed.json. Tests may read and change it (lock the store while doing so).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenrorex.Mobile.Common.Services.Models.Currencies;
using Fenrorex.Mobile.Common.Services.Models.EventLog;
using Fenrorex.Mobile.Common.Services.Models.Fiskalizator;
using Fenrorex.Mobile.Common.Services.Models.OrdersImages;
using Fenrorex.Mobile.Common.Services.Models.Printer;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Common.Services.Models.Suppliers;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;
using Newtonsoft.Json;

namespace PanelServer
{
	public class PanelStore
	{
		public List<User> Users { get; set; } = new List<User>();
		public List<Stock> Stocks { get; set; } = new List<Stock>();
		public string Language { get; set; } = "pol";
		public GetShopDataPanelSettings PanelSettings { get; set; }
		public List<GetShopDataPanelPrinter> Printers { get; set; } = new List<GetShopDataPanelPrinter>();
		public List<GetShopDataPanelPrinter> FiscalPrinters { get; set; } = new List<GetShopDataPanelPrinter>();
		public Dictionary<string, GetPanelPrintersInstancePrinter> PrinterInstances { get; set; } = new Dictionary<string, GetPanelPrintersInstancePrinter>();
		public List<Location> Locations { get; set; } = new List<Location>();
		public List<Product> Products { get; set; } = new List<Product>();
		public List<Order> Orders { get; set; } = new List<Order>();
		public List<Return> Returns { get; set; } = new List<Return>();
		public List<Document> Documents { get; set; } = new List<Document>();
		public List<GetCurrencies> Currencies { get; set; } = new List<GetCurrencies>();
		public List<GetSuppliers> Suppliers { get; set; } = new List<GetSuppliers>();
		public List<Stocktaking> Stocktakings { get; set; } = new List<Stocktaking>();
		public List<OrderImage> Images { get; set; } = new List<OrderImage>();
		public List<AddEventsEvent> Events { get; set; } = new List<AddEventsEvent>();
		public HashSet<string> EventPackages { get; set; } = new HashSet<string>();
		public List<PrintJob> PrintJobs { get; set; } = new List<PrintJob>();
		public int LastDocumentId { get; set; }
		public int LastImageId { get; set; }

		/// <summary>
		/// Reads the seed; "{printPort}" in it becomes the print stand-in's port.
		/// </summary>
		public static PanelStore Load(string seedPath, int printPort)
		{
			var text = File.ReadAllText(seedPath).Replace("{printPort}", printPort.ToString());
			var store = JsonConvert.DeserializeObject<PanelStore>(text);
			var now = DateTime.Now;
			foreach (var p in store.Products)
			{
				p.Modified = now.AddDays(-1);
			}
			foreach (var d in store.Documents)
			{
				d.OpenDate = now;
				d.OpenUser = d.OpenUser ?? "admin";
			}
			store.LastDocumentId = store.Documents.Select(d => d.Id).DefaultIfEmpty().Max();
			foreach (var o in store.Orders)
			{
				o.Id = o.Id ?? o.Sn.ToString();
			}
			return store;
		}

		public Product FindProduct(int id) => Products.FirstOrDefault(p => p.Id == id && p.DeletedAt == null);

		public Sku FindSku(int product, string size) =>
			FindProduct(product)?.Sizes.FirstOrDefault(s => string.Equals(s.Size, size, StringComparison.OrdinalIgnoreCase));

		/// <summary>
		/// Changes a product and marks it modified, so the next product sync sends it again.
		/// </summary>
		public void UpdateProduct(int id, Action<Product> change)
		{
			lock (this)
			{
				var product = Products.First(p => p.Id == id);
				change(product);
				product.Modified = DateTime.Now;
			}
		}

		/// <summary>
		/// Deletes a product; products/get then lists it among the deleted ones.
		/// </summary>
		public void DeleteProduct(int id)
		{
			lock (this)
			{
				var product = Products.First(p => p.Id == id);
				product.DeletedAt = DateTime.Now;
				product.Modified = product.DeletedAt.Value;
			}
		}

		/// <summary>
		/// SKUs a scanned code stands for: "{id}-{size}" ("-uniw" optional), the product id alone
		/// (all sizes), and unless onlyFenrorex the extern and producer codes and the barcodes.
		/// </summary>
		public List<(Product Product, Sku Sku)> Match(string code, bool onlyFenrorex = false)
		{
			var found = new List<(Product, Sku)>();
			if (string.IsNullOrWhiteSpace(code))
			{
				return found;
			}
			code = code.Trim();
			foreach (var p in Products.Where(x => x.DeletedAt == null))
			{
				foreach (var s in p.Sizes)
				{
					var fenrorex = $"{p.Id}-{s.Size}";
					var hit = Same(code, fenrorex) || code == p.Id.ToString()
						|| (s.Size == "uniw" && Same(code + "-uniw", fenrorex));
					if (!hit && !onlyFenrorex)
					{
						hit = Same(code, s.CodeExtern) || Same(code, s.CodeProducer) || s.Barcodes.Any(b => Same(code, b));
					}
					if (hit)
					{
						found.Add((p, s));
					}
				}
			}
			return found;
		}

		static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// An order by serial number, order id or one of its parcel numbers.
		/// </summary>
		public Order FindOrder(string code)
		{
			if (string.IsNullOrWhiteSpace(code))
			{
				return null;
			}
			code = code.Trim();
			return Orders.FirstOrDefault(o => o.Sn.ToString() == code || Same(o.Id, code)
				|| o.Packages.Any(p => !string.IsNullOrEmpty(p.Number) && Same(p.Number, code)));
		}

		public Return FindReturn(string code) =>
			string.IsNullOrWhiteSpace(code) ? null : Returns.FirstOrDefault(r => r.Id.ToString() == code.Trim() || r.Codes.Any(c => Same(c, code.Trim())));

		/// <summary>
		/// A location by its text id "M{stock}\path"; created when the path is new.
		/// </summary>
		public Location LocationByTextId(string textId, int stockId, bool create)
		{
			var path = textId;
			if (path.StartsWith("M") && path.Contains("\\") && int.TryParse(path.Substring(1, path.IndexOf('\\') - 1), out var stock))
			{
				stockId = stock;
				path = path.Substring(path.IndexOf('\\') + 1);
			}
			var location = Locations.FirstOrDefault(l => l.StockId == stockId && l.Path == path);
			if (location == null && create && path.Length > 0 && Stocks.Any(s => s.Id == stockId))
			{
				var name = path.Substring(path.LastIndexOf('\\') + 1);
				location = new Location { Id = Locations.Max(l => l.Id) + 1, StockId = stockId, Name = name, Path = path, Code = name.ToUpperInvariant() };
				Locations.Add(location);
			}
			return location;
		}

		public static int? StockOfTextId(string textId) =>
			textId != null && textId.StartsWith("M") && textId.Contains("\\") && int.TryParse(textId.Substring(1, textId.IndexOf('\\') - 1), out var stock) ? stock : (int?)null;
	}

	public class User
	{
		public string Login { get; set; }
		public string Name { get; set; }
		public string Password { get; set; }
		public bool Panel { get; set; }
		public List<int> Stocks { get; set; } = new List<int>();
		public int? DocumentPrinter { get; set; }
		public int? FiscalPrinter { get; set; }
		public int? FiscalInvoicePrinter { get; set; }
		public int? LabelsPrinter { get; set; }
	}

	public class Stock
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}

	public class Location
	{
		public int Id { get; set; }
		public int StockId { get; set; }
		public int ParentId { get; set; }
		public string Name { get; set; }
		/// <summary>Path without the "M{stock}\" prefix, e.g. A\A-01.</summary>
		public string Path { get; set; }
		public string Code { get; set; }
		public string TextId => $"M{StockId}\\{Path}";
	}

	public class Product
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; } = "";
		public string Producer { get; set; } = "";
		public decimal Price { get; set; }
		public decimal Vat { get; set; } = 23;
		public decimal Weight { get; set; } = 0.5m;
		public SerialNumberStatuses Serials { get; set; } = SerialNumberStatuses.na;
		public bool UnitFraction { get; set; }
		public List<Sku> Sizes { get; set; } = new List<Sku>();
		public DateTime Modified { get; set; }
		public DateTime? DeletedAt { get; set; }
	}

	public class Sku
	{
		public string Size { get; set; } = "uniw";
		public string SizeName { get; set; }
		public string CodeExtern { get; set; } = "";
		public string CodeProducer { get; set; } = "";
		public List<string> Barcodes { get; set; } = new List<string>();
		/// <summary>Per stock id: quantity, disposition, main and additional location ids.</summary>
		public Dictionary<int, SkuStock> Stocks { get; set; } = new Dictionary<int, SkuStock>();

		public SkuStock In(int stockId) => Stocks.TryGetValue(stockId, out var s) ? s : Stocks[stockId] = new SkuStock();
	}

	public class SkuStock
	{
		public decimal Quantity { get; set; }
		public decimal Disposition { get; set; }
		public int? Location { get; set; }
		public List<int> Extra { get; set; } = new List<int>();
	}

	public class Order
	{
		public string Id { get; set; }
		public int Sn { get; set; }
		public int StockId { get; set; }
		public SetOrderStatuses Status { get; set; }
		public string StatusUser { get; set; }
		public DateTime? StatusDate { get; set; }
		public string PersonPacking { get; set; }
		public SetOrderVerificationVerifyTypes? VerifyType { get; set; }
		public string VerifiedBy { get; set; }
		public DateTime? VerifiedAt { get; set; }
		public string Courier { get; set; }
		public string ClientLogin { get; set; } = "";
		public string ClientEmail { get; set; } = "";
		public SetOrderStatusClientDeliveryAddress Address { get; set; } = new SetOrderStatusClientDeliveryAddress();
		public List<Line> Lines { get; set; } = new List<Line>();
		public List<Package> Packages { get; set; } = new List<Package>();
	}

	/// <summary>An order or return line.</summary>
	public class Line
	{
		public int Product { get; set; }
		public string Size { get; set; }
		public decimal Quantity { get; set; }
		public decimal Aside { get; set; }
		public List<string> Serials { get; set; } = new List<string>();
	}

	public class Package
	{
		public int Id { get; set; }
		public int DeliveryId { get; set; }
		public string Number { get; set; }
	}

	public class Return
	{
		public int Id { get; set; }
		public int StockId { get; set; }
		/// <summary>Other codes the return is found by (parcel numbers).</summary>
		public List<string> Codes { get; set; } = new List<string>();
		public List<Line> Lines { get; set; } = new List<Line>();
		public SetReturnStatusOperations? Status { get; set; }
		public string StatusUser { get; set; }
		public string VerifiedBy { get; set; }
		public DateTime? VerifiedAt { get; set; }
	}

	public class Document
	{
		public int Id { get; set; }
		public StockDocumentTypes Type { get; set; }
		public GetDocumentsResponseStatuses Status { get; set; }
		public string Number { get; set; } = "";
		public string Note { get; set; }
		public int? StockId { get; set; }
		public int? StockSourceId { get; set; }
		public int? DelivererId { get; set; }
		public StockDocumentPurchaseDocument PurchaseDocument { get; set; }
		public StockDocumentPriceType? PriceType { get; set; }
		public string Currency { get; set; }
		public StockDocumentProductsInPreorder? ProductsInPreorder { get; set; }
		public StockDocumentQueueType? QueueType { get; set; }
		public DateTime? SaleDate { get; set; }
		public bool DeliveryOnTheWay { get; set; }
		public DateTime? PlannedDeliveryDate { get; set; }
		public string OpenUser { get; set; }
		public DateTime OpenDate { get; set; }
		public string ModificationUser { get; set; }
		public DateTime? ModificationDate { get; set; }
		public string CloseUser { get; set; }
		public DateTime? CloseDate { get; set; }
		public string VerificationUser { get; set; }
		public DateTime? VerificationDate { get; set; }
		public List<DocumentLine> Lines { get; set; } = new List<DocumentLine>();
	}

	public class DocumentLine
	{
		public int Product { get; set; }
		public string Size { get; set; }
		public decimal Quantity { get; set; }
		public decimal? Price { get; set; }
		public int? LocationId { get; set; }
	}

	public class Stocktaking
	{
		public int Id { get; set; }
		public int StockId { get; set; }
		public DateTime Created { get; set; }
		public List<StocktakingPackage> Packages { get; set; } = new List<StocktakingPackage>();
	}

	/// <summary>One upload of counted lines; it stays in the buffer until confirmed or cleared.</summary>
	public class StocktakingPackage
	{
		public int Id { get; set; }
		public string User { get; set; }
		public string Device { get; set; }
		public bool Confirmed { get; set; }
		public List<StocktakingProduct> Products { get; set; } = new List<StocktakingProduct>();
	}

	public class OrderImage
	{
		public int Id { get; set; }
		public int OrderSn { get; set; }
		public OrdersImageTypes Type { get; set; }
		public string Name { get; set; }
		public string Base64 { get; set; }
		public string Operator { get; set; }
		public DateTime Created { get; set; }
	}

	/// <summary>A job the print stand-in received: the form fields and the data read from it.</summary>
	public class PrintJob
	{
		public string Action { get; set; }
		public string Key { get; set; }
		public string Data { get; set; }
		public DateTime Time { get; set; }
		/// <summary>PrintDocumentsFromItem: what to print (order number, scenario).</summary>
		public PrinterGetDocuments Item { get; set; }
		/// <summary>PrintDocument: the test documents.</summary>
		public List<MakePrintDocument> Documents { get; set; }
	}
}
