// Stand-in for the shop's admin panel, for tests and trial runs: stock-document and stocktaking
// gates.
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;

namespace PanelServer
{
	public partial class Gates
	{
		static bool IsClosed(Document d) => d.Status != GetDocumentsResponseStatuses.open && d.Status != GetDocumentsResponseStatuses.on_the_way;

		Document FindDocument(int? id, StockDocumentTypes? type) => store.Documents.FirstOrDefault(d => d.Id == id && (type == null || d.Type == type));

		/// <summary>Open documents (or on the way) of a type and stock, paged from 0.</summary>
		object GetOpenedDocuments(string body)
		{
			var p = Read<GetOpenedDocumentsRequest>(body).@params;
			var status = p?.status;
			var documents = store.Documents
				.Where(d => (p?.type == null || d.Type == p.type) && (p?.stockId == null || d.StockId == p.stockId) && (p?.stockSourceId == null || d.StockSourceId == p.stockSourceId))
				.Where(d => status == StockDocumentStatuses.open ? d.Status == GetDocumentsResponseStatuses.open
					: status == StockDocumentStatuses.on_the_way ? d.Status == GetDocumentsResponseStatuses.on_the_way
					: status == StockDocumentStatuses.close ? IsClosed(d)
					: !IsClosed(d))
				.Select(d => new GetOpenedDocumentsDocument
				{
					id = d.Id,
					number = d.Number ?? "",
					note = d.Note,
					stockId = d.StockId,
					stockSourceId = d.StockSourceId,
					openUser = d.OpenUser,
					openDate = d.OpenDate,
					modificationUser = d.ModificationUser,
					modificationDate = d.ModificationDate,
					stockDocumentStatus = d.Status == GetDocumentsResponseStatuses.on_the_way || d.DeliveryOnTheWay ? StockDocumentStatuses.on_the_way
						: d.Status == GetDocumentsResponseStatuses.open ? StockDocumentStatuses.open : StockDocumentStatuses.close,
					deliveryOnTheWay = d.DeliveryOnTheWay,
					deliveryOnTheWayPlannedDeliveryDate = d.PlannedDeliveryDate,
					delivererId = d.DelivererId,
					delivererName = store.Suppliers.FirstOrDefault(x => x.id == d.DelivererId)?.name,
					purchaseDocument = d.PurchaseDocument,
					priceType = d.PriceType,
					saleDocumentCreationDate = d.SaleDate,
					productsInPreorder = d.ProductsInPreorder ?? StockDocumentProductsInPreorder.n,
					currencyForPurchasePrice = d.Currency,
					currencyForPurchasePriceRate = store.Currencies.FirstOrDefault(c => c.id == d.Currency)?.rate,
					currencyForPurchasePriceRateType = StockDocumentCurrencyRateTypes.currentDay,
					queueType = d.QueueType ?? StockDocumentQueueType.fifo,
					verificationUser = d.VerificationUser,
					verificationDate = d.VerificationDate
				}).ToList();
			var r = new GetOpenedDocumentsResponse { errors = Ok() };
			r.documents = Page(documents, p, r, 100);
			return r;
		}

		/// <summary>The lines of a document, paged from 0.</summary>
		object GetProductsFromDocument(string body)
		{
			var p = Read<GetProductsFromDocumentRequest>(body).@params;
			var d = FindDocument(p?.id, p?.type);
			if (d == null)
			{
				return Fail<GetProductsFromDocumentResponse>(3, $"Document {p?.id} not found");
			}
			var page = Math.Max(0, p.results_page ?? 0);
			var limit = (p.results_limit ?? 0) > 0 ? p.results_limit.Value : 500;
			var pages = (d.Lines.Count + limit - 1) / limit;
			return new GetProductsFromDocumentResponse
			{
				errors = Ok(),
				results_page = page,
				results_limit = limit,
				results_number_all = d.Lines.Count,
				results_number_page = pages,
				products = d.Lines.Skip(page * limit).Take(limit).Select(l =>
				{
					var product = store.Products.First(x => x.Id == l.Product);
					var sku = product.Sizes.First(x => string.Equals(x.Size, l.Size, StringComparison.OrdinalIgnoreCase));
					var location = store.Locations.FirstOrDefault(x => x.Id == l.LocationId);
					var gross = d.PriceType == StockDocumentPriceType.brutto;
					return new GetProductsFromDocumentProducts
					{
						product = l.Product,
						size = sku.Size,
						name = product.Name,
						sizeName = sku.SizeName ?? sku.Size,
						quantity = l.Quantity,
						productPurchasePriceNet = l.Price == null ? null : gross ? Math.Round(l.Price.Value * 100 / (100 + product.Vat), 2) : l.Price,
						productPurchasePriceGross = l.Price == null ? null : gross ? l.Price : Math.Round(l.Price.Value * (100 + product.Vat) / 100, 2),
						productVat = product.Vat,
						currencyId = d.Currency ?? "PLN",
						sizeCodeExternal = sku.CodeExtern ?? "",
						sizeCodeProducer = sku.CodeProducer ?? "",
						typeOnDocument = GetProductsFromDocumentTypeOnDocument.existingProduct,
						locationId = location?.Id,
						locationCode = location?.Code,
						locationPath = location?.Path
					};
				}).ToList()
			};
		}

		/// <summary>A new open document; its id comes back.</summary>
		object CreateDocument(string body, User user)
		{
			var p = Read<CreateDocumentRequest>(body).@params;
			if (p?.type == null)
			{
				return Fail<CreateDocumentResponse>(3, "Document type is missing");
			}
			var stockOk = store.Stocks.Any(s => s.Id == p.stockId);
			if (!stockOk || (p.type == StockDocumentTypes.mm && (!store.Stocks.Any(s => s.Id == p.stockSourceId) || p.stockSourceId == p.stockId)))
			{
				return Fail<CreateDocumentResponse>(3, $"Wrong stock: {p.stockId} (source {p.stockSourceId})");
			}
			var d = new Document
			{
				Id = ++store.LastDocumentId,
				Type = p.type.Value,
				Status = GetDocumentsResponseStatuses.open,
				Note = p.note,
				StockId = p.stockId,
				StockSourceId = p.type == StockDocumentTypes.mm ? p.stockSourceId : null,
				DelivererId = p.delivererId > 0 ? p.delivererId : null,
				PurchaseDocument = p.wnt != null || p.stockDocumentNumber != null ? new StockDocumentPurchaseDocument { type = p.wnt, number = p.stockDocumentNumber } : null,
				SaleDate = p.saleDocumentCreationDate,
				PlannedDeliveryDate = p.deliveryOnTheWayPlannedDeliveryDate,
				DeliveryOnTheWay = p.confirmed == StockDocumentStatuses.on_the_way,
				ProductsInPreorder = p.productsInPreorder,
				Currency = p.currencyForPurchasePrice,
				PriceType = p.priceType,
				QueueType = p.queueType,
				OpenUser = user.Login,
				OpenDate = DateTime.Now
			};
			store.Documents.Add(d);
			return new CreateDocumentResponse { errors = Ok(), id = d.Id };
		}

		/// <summary>Sets the listed lines (absolute quantity, price, location) of an open document.</summary>
		object SetProductsInDocument(string body, User user)
		{
			var p = Read<SetProductsInDocumentRequest>(body).@params;
			var d = FindDocument(p?.id, p?.type);
			if (d == null || d.Status != GetDocumentsResponseStatuses.open)
			{
				return Fail<SetProductsInDocumentResponse>(3, d == null ? $"Document {p?.id} not found" : $"Document {d.Id} is not open");
			}
			var items = p.products ?? new List<SetProductsInDocumentProducts>();
			var missing = items.FirstOrDefault(i => store.FindSku(i.product, i.size) == null);
			if (missing != null)
			{
				return Fail<SetProductsInDocumentResponse>(3, $"Product {missing.product}-{missing.size} not found");
			}
			var stockId = d.Type == StockDocumentTypes.mm ? d.StockSourceId ?? 0 : d.StockId ?? 0;
			var unknown = items.FirstOrDefault(i => !string.IsNullOrEmpty(i.locationTextId) && store.LocationByTextId(i.locationTextId, stockId, false) == null);
			if (unknown != null)
			{
				return Fail<SetProductsInDocumentResponse>(3, $"Location not found: {unknown.locationTextId}");
			}
			foreach (var i in items)
			{
				var line = d.Lines.FirstOrDefault(l => l.Product == i.product && string.Equals(l.Size, i.size, StringComparison.OrdinalIgnoreCase));
				if (line == null)
				{
					d.Lines.Add(line = new DocumentLine { Product = i.product, Size = store.FindSku(i.product, i.size).Size });
				}
				line.Quantity = i.quantity;
				line.Price = i.productPurchasePrice ?? line.Price;
				if (!string.IsNullOrEmpty(i.locationTextId))
				{
					line.LocationId = store.LocationByTextId(i.locationTextId, stockId, false).Id;
				}
				else if (i.locationId != null)
				{
					line.LocationId = i.locationId > 0 ? i.locationId : null;
				}
			}
			d.ModificationUser = user.Login;
			d.ModificationDate = DateTime.Now;
			return new SetProductsInDocumentResponse { errors = Ok() };
		}

		/// <summary>Changes the header fields given (note, stocks, deliverer, verification ...).</summary>
		object UpdateDocument(string body, User user)
		{
			var p = Read<UpdateDocumentRequest>(body).@params;
			var d = FindDocument(p?.stockDocumentId, p?.stockDocumentType);
			if (d == null || IsClosed(d))
			{
				return Fail<UpdateDocumentResponse>(3, d == null ? $"Document {p?.stockDocumentId} not found" : $"Document {d.Id} is closed");
			}
			if (p.stockDocumentNumber != null || p.wnt != null)
			{
				d.PurchaseDocument = d.PurchaseDocument ?? new StockDocumentPurchaseDocument();
				d.PurchaseDocument.number = p.stockDocumentNumber ?? d.PurchaseDocument.number;
				d.PurchaseDocument.type = p.wnt ?? d.PurchaseDocument.type;
			}
			d.StockId = p.stockId ?? d.StockId;
			d.StockSourceId = p.stockSourceId ?? d.StockSourceId;
			d.Note = p.note ?? d.Note;
			d.ProductsInPreorder = p.productsInPreorder ?? d.ProductsInPreorder;
			d.DelivererId = p.delivererId ?? d.DelivererId;
			d.SaleDate = p.saleDocumentCreationDate ?? d.SaleDate;
			d.PlannedDeliveryDate = p.deliveryOnTheWayPlannedDeliveryDate ?? d.PlannedDeliveryDate;
			d.DeliveryOnTheWay = p.confirmed == null ? d.DeliveryOnTheWay : p.confirmed == StockDocumentStatuses.on_the_way;
			d.Currency = p.currencyForPurchasePrice ?? d.Currency;
			d.PriceType = p.priceType ?? d.PriceType;
			d.QueueType = p.queueType ?? d.QueueType;
			d.VerificationUser = p.verificationUser ?? d.VerificationUser;
			d.VerificationDate = p.verificationDate ?? d.VerificationDate;
			d.ModificationUser = user.Login;
			d.ModificationDate = DateTime.Now;
			return new UpdateDocumentResponse { errors = Ok(), stockDocumentId = d.Id };
		}

		/// <summary>
		/// Closes an open document: it gets its number and moves the goods (PZ, PW, PX in; RW, RX
		/// out; MM out of the source stock and on the way to the target).
		/// </summary>
		object CloseDocument(string body, User user)
		{
			var p = Read<CloseDocumentRequest>(body).@params;
			var d = FindDocument(p?.id, p?.type);
			if (d == null || d.Status != GetDocumentsResponseStatuses.open)
			{
				return Fail<CloseDocumentResponse>(3, d == null ? $"Document {p?.id} not found" : $"Document {d.Id} is not open");
			}
			var now = DateTime.Now;
			d.Number = $"{d.Type.ToString().ToUpperInvariant()}/{d.Id}/{now.Year}";
			switch (d.Type)
			{
				case StockDocumentTypes.mm:
					Move(d, d.StockSourceId, -1);
					d.Status = GetDocumentsResponseStatuses.on_the_way;
					break;
				case StockDocumentTypes.rw:
				case StockDocumentTypes.rx:
					Move(d, d.StockId, -1);
					d.Status = GetDocumentsResponseStatuses.close;
					break;
				default:
					Move(d, d.StockId, 1);
					d.Status = GetDocumentsResponseStatuses.close;
					break;
			}
			d.CloseUser = user.Login;
			d.CloseDate = now;
			return new CloseDocumentResponse { errors = Ok() };
		}

		void Move(Document d, int? stockId, int sign)
		{
			foreach (var line in d.Lines)
			{
				var sku = store.FindSku(line.Product, line.Size);
				if (sku != null)
				{
					sku.In(stockId ?? 0).Quantity += sign * line.Quantity;
				}
			}
		}

		/// <summary>Documents of a type, by ids, numbers or status, paged from 0.</summary>
		object GetDocuments(string body)
		{
			var p = Read<GetDocumentsRequest>(body).@params;
			var documents = store.Documents
				.Where(d => d.Type == p.stockDocumentType
					&& (p.stockDocumentsIds == null || p.stockDocumentsIds.Count == 0 || p.stockDocumentsIds.Contains(d.Id))
					&& (p.stockDocumentsNumbers == null || p.stockDocumentsNumbers.Count == 0 || p.stockDocumentsNumbers.Contains(d.Number))
					&& (p.stockDocumentStatus == null || (p.stockDocumentStatus == GetDocumentsRequestStatuses.close ? IsClosed(d) : (int)d.Status == (int)p.stockDocumentStatus)))
				.Select(d => new GetDocumentsStockDocument
				{
					stockDocumentId = d.Id,
					stockDocumentNumber = d.Number ?? "",
					stockDocumentType = d.Type,
					stockDocumentStatus = d.Status,
					stockDocumentNote = d.Note,
					stockId = d.StockId ?? 0,
					stockSourceId = d.StockSourceId,
					openDate = d.OpenDate,
					openUser = d.OpenUser,
					closeDate = d.CloseDate,
					closeUser = d.CloseUser,
					modificationDate = d.ModificationDate,
					modificationUser = d.ModificationUser,
					stockOperationDate = d.CloseDate,
					stockOperationUser = d.CloseUser,
					deliveryOnTheWay = d.DeliveryOnTheWay,
					plannedDeliveryDate = d.PlannedDeliveryDate,
					productsInPreorder = d.ProductsInPreorder ?? StockDocumentProductsInPreorder.n,
					delivererId = d.DelivererId,
					purchaseDocument = d.PurchaseDocument
				}).ToList();
			var r = new GetDocumentsResponse { errors = Ok() };
			r.stocksDocuments = Page(documents, p, r, 100);
			return r;
		}

		/// <summary>
		/// An MM on the way is accepted into the target stock, or rejected back into the source.
		/// </summary>
		object AcceptMm(string body, User user, bool accept)
		{
			var id = accept ? Read<AcceptMmDocumentRequest>(body).@params?.id : Read<RejectMmDocumentRequest>(body).@params?.id;
			var d = FindDocument(id, StockDocumentTypes.mm);
			if (d == null || d.Status != GetDocumentsResponseStatuses.on_the_way)
			{
				return Fail<AcceptMmDocumentResponse>(3, d == null ? $"MM document {id} not found" : $"MM document {d.Id} is not on the way");
			}
			Move(d, accept ? d.StockId : d.StockSourceId, 1);
			d.Status = accept ? GetDocumentsResponseStatuses.close_delivered : GetDocumentsResponseStatuses.close_returned;
			d.CloseUser = user.Login;
			d.CloseDate = DateTime.Now;
			return new AcceptMmDocumentResponse { errors = Ok() };
		}

		object RemoveOpenedDocument(string body)
		{
			var p = Read<RemoveOpenedDocumentRequest>(body).@params;
			var d = FindDocument(p?.id, p?.type);
			if (d == null || d.Status != GetDocumentsResponseStatuses.open)
			{
				return Fail<RemoveOpenedDocumentResponse>(3, d == null ? $"Document {p?.id} not found" : $"Document {d.Id} is not open");
			}
			store.Documents.Remove(d);
			return new RemoveOpenedDocumentResponse { errors = Ok() };
		}

		Stock StockOf(string stockId) => store.Stocks.FirstOrDefault(s => s.Id.ToString() == stockId?.Trim());

		/// <summary>The open stocktaking of a stock (id null when there is none).</summary>
		object GetStocktaking(string body)
		{
			var stock = StockOf(Read<GetStocktakingRequest>(body).@params?.stock_id);
			if (stock == null)
			{
				return Fail<GetStocktakingResponse>(3, "Unknown stock");
			}
			return new GetStocktakingResponse
			{
				errors = Ok(),
				result = new GetStocktakingResult
				{
					id = store.Stocktakings.FirstOrDefault(x => x.StockId == stock.Id)?.Id,
					panel_search_settings = new GetStocktakingPanelSearchSettings { code_fenrorex = true, code_extern = true, code_producer = true }
				}
			};
		}

		/// <summary>Opens a stocktaking for the stock; one already open is returned instead.</summary>
		object CreateStocktaking(string body)
		{
			var p = Read<CreateStocktakingRequest>(body).@params;
			var stock = StockOf(p?.stock_id);
			if (stock == null)
			{
				return Fail<CreateStocktakingResponse>(3, "Unknown stock");
			}
			var stocktaking = store.Stocktakings.FirstOrDefault(x => x.StockId == stock.Id);
			if (stocktaking == null)
			{
				stocktaking = new Stocktaking
				{
					Id = store.Stocktakings.Select(x => x.Id).DefaultIfEmpty().Max() + 1,
					StockId = stock.Id,
					Created = p.creation_date == DateTime.MinValue ? DateTime.Now : p.creation_date
				};
				store.Stocktakings.Add(stocktaking);
			}
			return new CreateStocktakingResponse { errors = Ok(), result = new CreateStocktakingResult { id = stocktaking.Id } };
		}

		/// <summary>
		/// Puts a package of counted lines into the buffer (a package sent again by the same user and
		/// device replaces itself); the lines come back, added = the product is known.
		/// </summary>
		object SetStocktakingProducts(string body, User user)
		{
			var p = Read<SetStocktakingProductsRequest>(body).@params;
			var stocktaking = store.Stocktakings.FirstOrDefault(x => x.Id == p?.stocktaking_id);
			if (stocktaking == null)
			{
				return Fail<SetStocktakingProductsResponse>(3, $"Stocktaking {p?.stocktaking_id} not found");
			}
			var login = p.user_login ?? user.Login;
			var products = p.products ?? new List<StocktakingProduct>();
			foreach (var product in products)
			{
				product.added = product.id != null && store.FindSku(product.id.Value, product.size_id) != null;
				product.creation_date = product.creation_date ?? DateTime.Now;
			}
			stocktaking.Packages.RemoveAll(x => x.Id == p.package_id && x.User == login && x.Device == p.device_id && !x.Confirmed);
			stocktaking.Packages.Add(new StocktakingPackage { Id = p.package_id, User = login, Device = p.device_id, Products = products.Where(x => x.added).ToList() });
			return new SetStocktakingProductsResponse { errors = Ok(), results = products };
		}

		/// <summary>Confirms or clears the buffered packages of the user and device (all of them when none are listed).</summary>
		object SetStocktakingBuffer(string body, User user)
		{
			var p = Read<SetStocktakingBufferRequest>(body).@params;
			var stocktaking = store.Stocktakings.FirstOrDefault(x => x.Id == p?.stocktaking_id);
			if (stocktaking == null)
			{
				return Fail<SetStocktakingBufferResponse>(3, $"Stocktaking {p?.stocktaking_id} not found");
			}
			var login = p.user_login ?? user.Login;
			var ids = p.packages_ids ?? new List<int>();
			var packages = stocktaking.Packages.Where(x => x.User == login && x.Device == p.device_id && !x.Confirmed && (ids.Count == 0 || ids.Contains(x.Id))).ToList();
			foreach (var package in packages)
			{
				if (p.operation == SetStocktakingBufferOperationType.confirm)
				{
					package.Confirmed = true;
				}
				else
				{
					stocktaking.Packages.Remove(package);
				}
			}
			return new SetStocktakingBufferResponse { errors = Ok() };
		}

		/// <summary>The confirmed lines of a stocktaking (of one user when given), paged from 1.</summary>
		object GetStocktakingProducts(string body)
		{
			var p = Read<GetStocktakingProductsRequest>(body).@params;
			var stocktaking = store.Stocktakings.FirstOrDefault(x => x.Id == p?.stocktaking_id);
			if (stocktaking == null)
			{
				return Fail<GetStocktakingProductsResponse>(3, $"Stocktaking {p?.stocktaking_id} not found");
			}
			var all = stocktaking.Packages.Where(x => x.Confirmed && (string.IsNullOrEmpty(p.user_login) || x.User == p.user_login))
				.SelectMany(x => x.Products)
				.Select(x => new GetStocktakingProduct { id = x.id, size_id = x.size_id, quantity = x.quantity, code = x.code, creation_date = x.creation_date ?? DateTime.Now, added = true })
				.ToList();
			var limit = (p.results_limit ?? 0) > 0 ? p.results_limit.Value : 1000;
			var page = Math.Max(1, p.results_page ?? 1);
			return new GetStocktakingProductsResponse
			{
				errors = Ok(),
				result = new GetStocktakingProductsResult { page = page, page_all = Math.Max(1, (all.Count + limit - 1) / limit), products = all.Skip((page - 1) * limit).Take(limit).ToList() }
			};
		}
	}
}
