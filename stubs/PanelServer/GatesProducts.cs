// Stand-in for the shop's admin panel, for tests and trial runs: product gates (lookup by code,
// catalogue sync, deleted products, product details, product locations).
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.Products;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;

namespace PanelServer
{
	public partial class Gates
	{
		object GetSkuByBarcode(string body)
		{
			var p = Read<GetSKUByBarcodeRequest>(body).@params;
			return new GetSKUByBarcodeResponse
			{
				errors = Ok(),
				results = (p?.productIndices ?? new List<string>()).Select(index => new GetSKUByBarcodeResults
				{
					foundByIndex = index,
					productSkuList = store.Match(index, p.searchOnlyInCodeFenrorex).Select(m => SkuInfo(m.Product, m.Sku)).ToList()
				}).ToList()
			};
		}

		/// <summary>Products deleted since the given date, paged from 0.</summary>
		object GetDeleted(string body)
		{
			var p = Read<GetDeletedRequest>(body).@params;
			var from = p?.productDate?.productDateBegin ?? DateTime.MinValue;
			var r = new GetDeletedResponse { errors = Ok() };
			r.results = Page(store.Products.Where(x => x.DeletedAt >= from).Select(x => new GetDeletedResults { productId = x.Id }).ToList(), p, r, 1000);
			return r;
		}

		/// <summary>One entry per size of the products changed since the given date, paged from 1.</summary>
		object GetAllProducts(string body)
		{
			var p = Read<GetAllProductsRequest>(body).@params;
			var from = p?.fromModificationDate ?? DateTime.MinValue;
			var all = store.Products.Where(x => x.DeletedAt == null && x.Modified >= from)
				.SelectMany(x => x.Sizes.Select(s => new GetAllProduct
				{
					id = x.Id,
					sizeId = s.Size,
					sizeName = s.SizeName ?? s.Size,
					name = x.Name,
					code_fenrorex = $"{x.Id}-{s.Size}",
					code_extern = s.CodeExtern ?? "",
					code_producer = s.CodeProducer ?? "",
					sellByRetail = 1,
					sellByWholesale = 1,
					inWrapper = 1,
					codeProducerBarcodes = Barcodes(s),
					codeExternalBarcodes = new List<GetSKUByBarcodeBarcodeType>(),
					codeFenrorexBarcodes = new List<GetSKUByBarcodeBarcodeType>(),
					iconPath = "",
					productDescriptionsLangData = Descriptions(x),
					stockLocations = StockLocations(s)
				})).ToList();
			var limit = (p?.results_limit ?? 0) > 0 ? p.results_limit.Value : 1000;
			var page = Math.Max(1, p?.results_page ?? 1);
			return new GetAllProductsResponse
			{
				errors = Ok(),
				result = new GetAllProductsResult
				{
					page = page,
					page_all = Math.Max(1, (all.Count + limit - 1) / limit),
					products = all.Skip((page - 1) * limit).Take(limit).ToList()
				}
			};
		}

		/// <summary>Details of each product asked for (by any code, or by id and size); the others go to errorProducts.</summary>
		object GetProductsInfo(string body)
		{
			var p = Read<GetProductsInfoRequest>(body).@params;
			var r = new GetProductsInfoResponse { errors = Ok(), products = new List<GetProductsInfoResponseProduct>(), errorProducts = new List<GetProductsInfoErrorProduct>() };
			foreach (var item in p?.products ?? new List<GetProductsInfoProduct>())
			{
				var matches = item.product_id.HasValue
					? store.Match(string.IsNullOrEmpty(item.product_size_id) ? item.product_id.ToString() : $"{item.product_id}-{item.product_size_id}", true)
					: store.Match(item.product_index);
				if (matches.Count == 0)
				{
					r.errorProducts.Add(new GetProductsInfoErrorProduct
					{
						paramProduct = item,
						error = new Error { faultCode = 2, faultString = $"Product not found: {item.product_index ?? item.product_id?.ToString()}" }
					});
					continue;
				}
				r.products.AddRange(matches.Select(m => new GetProductsInfoResponseProduct
				{
					id = m.Product.Id,
					size_id = m.Sku.Size,
					size_name = m.Sku.SizeName ?? m.Sku.Size,
					code_extern = m.Sku.CodeExtern ?? "",
					code_producer = m.Sku.CodeProducer ?? "",
					product_name = m.Product.Name,
					producer_name = m.Product.Producer,
					retail_price = m.Product.Price,
					wholesale_price = Math.Round(m.Product.Price * 0.7m, 2),
					vat = m.Product.Vat,
					deliverer_name = "",
					annotation = "",
					weight = m.Product.Weight,
					icon_path = "",
					product_description = m.Product.Description,
					quantities = m.Sku.Stocks.Select(s => new GetProductsInfoQuantity { stock_id = s.Key, quantity = s.Value.Quantity, dispositions = s.Value.Disposition }).ToList(),
					location_on_stock = MainLocation(m.Sku, p.stockId)?.Path ?? ""
				}));
			}
			return r;
		}

		/// <summary>
		/// Sets, clears or adds locations of the product: main by id, code or text id (a new path
		/// is created), additional ones added or removed; the stock comes from stockId, the text
		/// id's "M{n}\" or stockToClear.
		/// </summary>
		object SetProductLocation(string body)
		{
			var p = Read<SetProductLocationRequest>(body).@params;
			var matches = store.Match(p?.product_index);
			if (matches.Count == 0)
			{
				return Fail<SetProductLocationResponse>(3, $"Product not found: {p?.product_index}");
			}
			var extras = p.stockAdditionalLocations ?? new List<SetProductLocationAdditional>();
			var stockId = p.stockId > 0 ? p.stockId
				: PanelStore.StockOfTextId(p.location_text_id) ?? PanelStore.StockOfTextId(extras.FirstOrDefault()?.stockAdditionalLocationTextId) ?? p.stockToClear ?? 0;
			var mainGiven = p.location_id > 0 || !string.IsNullOrEmpty(p.location_code) || !string.IsNullOrEmpty(p.location_text_id);
			var main = FindLocation(p.location_id, p.location_code, p.location_text_id, stockId);
			if (mainGiven && main == null)
			{
				return Fail<SetProductLocationResponse>(3, $"Location not found in stock {stockId}: {p.location_code ?? p.location_text_id ?? p.location_id?.ToString()}");
			}
			var additional = new List<(bool Add, Location Location)>();
			foreach (var a in extras)
			{
				var location = FindLocation(a.stockAdditionalLocationId, a.stockAdditionalLocationCode, a.stockAdditionalLocationTextId, stockId);
				if (location == null)
				{
					return Fail<SetProductLocationResponse>(3, $"Location not found in stock {stockId}: {a.stockAdditionalLocationCode ?? a.stockAdditionalLocationTextId}");
				}
				additional.Add((a.stockAdditionalLocationSettings != SetProductAdditionalLocationSettings.remove, location));
			}
			if (!mainGiven && additional.Count == 0 && !(p.stockToClear > 0))
			{
				return Fail<SetProductLocationResponse>(3, "No location given");
			}
			foreach (var (product, sku) in matches)
			{
				if (main == null && p.stockToClear > 0)
				{
					sku.In(p.stockToClear.Value).Location = null;
				}
				if (main != null)
				{
					var st = sku.In(main.StockId);
					st.Location = main.Id;
					st.Extra.Remove(main.Id);
				}
				foreach (var (add, location) in additional)
				{
					var st = sku.In(location.StockId);
					st.Extra.Remove(location.Id);
					if (add && st.Location != location.Id)
					{
						st.Extra.Add(location.Id);
					}
				}
				product.Modified = DateTime.Now;
			}
			return new SetProductLocationResponse { errors = Ok() };
		}

		Location FindLocation(int? id, string code, string textId, int stockId)
		{
			if (id > 0)
			{
				return store.Locations.FirstOrDefault(l => l.Id == id);
			}
			if (!string.IsNullOrEmpty(code))
			{
				return store.Locations.FirstOrDefault(l => l.StockId == stockId && l.Code == code.Trim().ToUpperInvariant());
			}
			return string.IsNullOrEmpty(textId) ? null : store.LocationByTextId(textId, stockId, true);
		}

		Location MainLocation(Sku sku, int? stockId)
		{
			var id = sku.Stocks.Where(s => stockId == null || s.Key == stockId).Select(s => s.Value.Location).FirstOrDefault(l => l != null);
			return store.Locations.FirstOrDefault(l => l.Id == id);
		}

		GetSKUByBarcodeProductSku SkuInfo(Product p, Sku s) => new GetSKUByBarcodeProductSku
		{
			productId = p.Id,
			productName = p.Name,
			sizeId = s.Size,
			sizeName = s.SizeName ?? s.Size,
			codeFenrorex = $"{p.Id}-{s.Size}",
			codeExternal = s.CodeExtern ?? "",
			codeProducer = s.CodeProducer ?? "",
			weight = p.Weight,
			quantities = s.Stocks.Select(st => new GetSKUByBarcodeQuantities { stockId = st.Key, quantity = st.Value.Quantity, disposition = st.Value.Disposition }).ToList(),
			stockLocations = StockLocations(s),
			sellByWholesale = 1,
			sellByRetail = 1,
			inWrapper = 1,
			producerName = p.Producer,
			productIcon = new GetSKUByBarcodeStockProductIcon { productIconExists = false, productIconLargeUrl = "", productIconSmallUrl = "", productIconHash = "" },
			productVat = p.Vat,
			productVatFree = false,
			delivererName = "",
			productNote = "",
			productType = GetSKUByBarcodeStockProductTypes.product_item,
			productPrices = new List<GetSKUByBarcodeProductPrices>
			{
				new GetSKUByBarcodeProductPrices { shopId = 1, productRetailPrice = p.Price, productWholesalePrice = Math.Round(p.Price * 0.7m, 2), currencyId = "PLN" }
			},
			productDescriptionsLangData = Descriptions(p),
			codeProducerBarcodes = Barcodes(s),
			codeExternalBarcodes = new List<GetSKUByBarcodeBarcodeType>(),
			codeFenrorexBarcodes = new List<GetSKUByBarcodeBarcodeType>()
		};

		List<GetSKUByBarcodeProductDescriptionsLangData> Descriptions(Product p) => new List<GetSKUByBarcodeProductDescriptionsLangData>
		{
			new GetSKUByBarcodeProductDescriptionsLangData { langId = store.Language, name = p.Name, description = p.Description }
		};

		/// <summary>13 digits is an EAN-13, anything else Code 39.</summary>
		static List<GetSKUByBarcodeBarcodeType> Barcodes(Sku s) => s.Barcodes.Select(b => new GetSKUByBarcodeBarcodeType
		{
			barcodeType = b.Length == 13 && b.All(char.IsDigit) ? GetSKUByBarcodeBarcodeTypes.ean13 : GetSKUByBarcodeBarcodeTypes.Code39,
			value = b
		}).ToList();

		/// <summary>Main and additional locations per stock, as text ids "M{stock}\path".</summary>
		List<GetSKUByBarcodeStockLocations> StockLocations(Sku s) => s.Stocks
			.Where(st => st.Value.Location != null || st.Value.Extra.Count > 0)
			.Select(st =>
			{
				var main = store.Locations.FirstOrDefault(l => l.Id == st.Value.Location);
				return new GetSKUByBarcodeStockLocations
				{
					stockId = st.Key,
					stockLocationId = main?.Id,
					stockLocationTextId = main?.TextId,
					stockLocationCode = main?.Code,
					stockAdditionalLocations = st.Value.Extra.Select(id => store.Locations.First(l => l.Id == id)).Select(l => new GetSKUByBarcodeStockLocationsAdditional
					{
						stockAdditionalLocationId = l.Id,
						stockAdditionalLocationTextId = l.TextId,
						stockAdditionalLocationCode = l.Code
					}).ToList()
				};
			}).ToList();
	}
}
