// Stand-in for the shop's admin panel, for tests and trial runs: order, packing, return and
// order-photo gates.
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Img = Fenrorex.Mobile.Common.Services.Models.OrdersImages;

namespace PanelServer
{
	public partial class Gates
	{
		object GetOrderProducts(string body)
		{
			var code = Read<GetOrderProductsRequest>(body).@params?.order_code;
			var o = store.FindOrder(code);
			if (o == null)
			{
				return Fail<GetOrderProductsResponse>(3, $"Order {code} not found");
			}
			return new GetOrderProductsResponse
			{
				errors = Ok(),
				result = new GetOrderProductsResult
				{
					order_sn = o.Sn.ToString(),
					stock_id = o.StockId.ToString(),
					status = o.Status,
					products = o.Lines.Select(l =>
					{
						var p = store.Products.First(x => x.Id == l.Product);
						return new GetOrderProduct
						{
							id = l.Product,
							name = p.Name,
							size_id = l.Size,
							stock_id = o.StockId.ToString(),
							quantity = l.Quantity,
							aside = l.Aside,
							unit_fraction = p.UnitFraction,
							codes = Codes(p, l.Size),
							serial_number_config = p.Serials,
							serial_numbers = l.Serials.ToList()
						};
					}).ToList()
				}
			};
		}

		/// <summary>Every code a line can be scanned by: "{id}-{size}", barcodes, extern and producer code.</summary>
		static List<string> Codes(Product p, string size)
		{
			var sku = p.Sizes.First(s => string.Equals(s.Size, size, StringComparison.OrdinalIgnoreCase));
			return new[] { $"{p.Id}-{sku.Size}".ToLowerInvariant() }.Concat(sku.Barcodes).Concat(new[] { sku.CodeExtern, sku.CodeProducer })
				.Where(c => !string.IsNullOrWhiteSpace(c)).Distinct().ToList();
		}

		Line FindLine(List<Line> lines, int product, string size) =>
			lines?.FirstOrDefault(l => l.Product == product && string.Equals(l.Size, size, StringComparison.OrdinalIgnoreCase));

		object SetOrderVerification(string body, User user)
		{
			var p = Read<SetOrderVerificationRequest>(body).@params;
			var o = store.FindOrder(p?.eventCode);
			if (o == null)
			{
				return Fail<SetOrderVerificationResponse>(3, $"Order {p?.eventCode} not found");
			}
			o.VerifyType = p.verifyType;
			o.VerifiedBy = user.Login;
			o.VerifiedAt = DateTime.Now;
			return new SetOrderVerificationResponse { errors = Ok() };
		}

		/// <summary>
		/// Unforced and already in that status: nothing changes and that status comes back.
		/// Otherwise the status is set and the one before comes back.
		/// </summary>
		object SetOrderStatus(string body, User user)
		{
			var p = Read<SetOrderStatusRequest>(body).@params;
			var orders = new Dictionary<string, SetOrderStatusResponseOrder>();
			foreach (var item in p?.orders ?? new List<SetOrderStatusOrder>())
			{
				var o = store.FindOrder(item.order_code);
				if (o == null)
				{
					orders[item.order_code ?? ""] = new SetOrderStatusResponseOrder { faultCode = 3, faultString = $"Order {item.order_code} not found" };
					continue;
				}
				var before = o.Status;
				if (item.order_status_forced || o.Status != item.order_status)
				{
					o.Status = item.order_status;
					o.StatusUser = user.Login;
					o.StatusDate = DateTime.Now;
				}
				orders[item.order_code] = new SetOrderStatusResponseOrder
				{
					faultCode = 0,
					faultString = "",
					order_sn = o.Sn.ToString(),
					order_status = before,
					orderData = new SetOrderStatusOrderData
					{
						clientDeliveryAddress = o.Address,
						packages = o.Packages.Where(k => !string.IsNullOrEmpty(k.Number)).Select(k => k.Number).ToList(),
						courierName = new List<string> { o.Courier ?? "" },
						clientLogin = o.ClientLogin,
						clientEmail = o.ClientEmail
					}
				};
			}
			if (orders.Count == 0)
			{
				return Fail<SetOrderStatusResponse>(3, "No order given");
			}
			return new SetOrderStatusResponse { errors = Ok(), result = new SetOrderStatusResult { orders = orders } };
		}

		/// <summary>The parcels of the orders that have no parcel number yet.</summary>
		object GetPackages(string body)
		{
			var p = Read<GetPackagesRequest>(body).@params;
			var packages = new List<GetPackagesPackages>();
			foreach (var code in (p?.system_items ?? new List<GetPackagesSystemItem>()).SelectMany(i => i.id ?? new List<string>()))
			{
				var o = store.FindOrder(code);
				if (o == null)
				{
					return Fail<GetPackagesResponse>(3, $"Order {code} not found");
				}
				packages.AddRange(o.Packages.Where(k => string.IsNullOrEmpty(k.Number)).Select(k => new GetPackagesPackages
				{
					error = Ok(),
					package_id = k.Id,
					delivery_id = k.DeliveryId,
					permission_to_edit = true,
					system_item_id = o.Sn
				}));
			}
			return new GetPackagesResponse { errors = Ok(), packages = packages };
		}

		object EditPackages(string body)
		{
			var p = Read<EditPackagesRequest>(body).@params;
			var result = new List<EditPackagesResponseParamsOrderPackages>();
			foreach (var op in p?.order_packages ?? new List<EditPackagesRequestParamsOrderPackages>())
			{
				var o = store.FindOrder(op.order_id);
				if (o == null)
				{
					return Fail<EditPackagesResponse>(3, $"Order {op.order_id} not found");
				}
				var done = new List<EditPackagesResponseParamsPackages>();
				foreach (var k in op.packages ?? new List<EditPackagesRequestParamsPackages>())
				{
					var package = o.Packages.FirstOrDefault(x => x.Id == k.package_id);
					var taken = store.Orders.SelectMany(x => x.Packages).Any(x => x != package && x.Number == k.package_number);
					var error = package == null ? new Error { faultCode = 3, faultString = $"Package {k.package_id} is not in order {op.order_id}" }
						: string.IsNullOrWhiteSpace(k.package_number) ? new Error { faultCode = 3, faultString = "Empty package number" }
						: taken ? new Error { faultCode = 3, faultString = $"Package number {k.package_number} is already used" }
						: Ok();
					if (error.faultCode == 0)
					{
						package.Number = k.package_number.Trim();
					}
					done.Add(new EditPackagesResponseParamsPackages { package_id = k.package_id, errors = error });
				}
				result.Add(new EditPackagesResponseParamsOrderPackages { order_id = op.order_id, packages = done });
			}
			return new EditPackagesResponse { errors = Ok(), order_packages = result };
		}

		/// <summary>Adds serial numbers to order lines; one result (with its own fault) per product.</summary>
		object SetSerialNumbers(string body)
		{
			var p = Read<SetSerialNumbersRequest>(body).@params;
			var results = new List<SetSerialNumbersResult>();
			foreach (var so in p?.orders ?? new List<SetSerialNumbersOrder>())
			{
				foreach (var sp in so.products ?? new List<SetSerialNumbersProduct>())
				{
					var o = store.FindOrder(so.order_number.ToString());
					var line = FindLine(o?.Lines, sp.product_id, sp.size_id);
					var serials = sp.serial_numbers ?? new List<string>();
					var fault = o == null ? $"Order {so.order_number} not found"
						: line == null ? $"Product {sp.product_id}-{sp.size_id} is not in order {so.order_number}"
						: serials.Count == 0 || serials.Any(string.IsNullOrWhiteSpace) ? "Empty serial number"
						: serials.Distinct().Count() < serials.Count || serials.Any(s => store.Orders.Any(x => x.Lines.Any(l => l.Serials.Contains(s)))) ? "Serial number already assigned"
						: line.Serials.Count + serials.Count > line.Quantity ? "More serial numbers than units"
						: null;
					if (fault == null)
					{
						line.Serials.AddRange(serials);
					}
					results.Add(new SetSerialNumbersResult
					{
						order_number = so.order_number,
						product_id = sp.product_id,
						size_id = sp.size_id,
						serial_numbers = serials,
						fault_code = fault == null ? 0 : 3,
						fault_string = fault ?? ""
					});
				}
			}
			var json = JObject.FromObject(new SetSerialNumbersResponse { results = results }, JsonSerializer.Create(Settings));
			json["errors"] = Errors(0, "");
			return json;
		}

		/// <summary>Adds packed quantities to order lines (up to the line quantity); reset sets them to 0.</summary>
		object IncrementAside(string body)
		{
			var products = Read<IncrementAsideRequest>(body).products ?? new List<IncrementAsideProduct>();
			var lines = new List<(Line Line, IncrementAsideProduct Item)>();
			foreach (var a in products)
			{
				var line = FindLine(store.FindOrder(a.order_id)?.Lines, a.product_id, a.size_id);
				if (line == null)
				{
					return Fail<IncrementAsideResponse>(3, $"Product {a.product_id}-{a.size_id} not found in order {a.order_id}");
				}
				lines.Add((line, a));
			}
			foreach (var (line, a) in lines)
			{
				line.Aside = a.reset ? 0 : Math.Max(0, Math.Min(line.Quantity, line.Aside + a.aside));
			}
			return new IncrementAsideResponse { errors = Ok() };
		}

		/// <summary>Orders in a packed status, of one stock or one serial number, paged from 0.</summary>
		object GetOrdersPacked(string body)
		{
			var p = Read<GetOrdersPackedRequest>(body);
			var all = store.Orders
				.Where(o => (o.Status == SetOrderStatuses.packed || o.Status == SetOrderStatuses.packed_ready)
					&& (p.stock_id == null || o.StockId == p.stock_id) && (p.order_sn == null || o.Sn == p.order_sn))
				.Select(o => new GetOrdersPackedResult { id = o.Id, order_number = o.Sn, @operator = o.StatusUser ?? "", person_packing = o.PersonPacking })
				.ToList();
			var page = Math.Max(0, p.results_page ?? 0);
			var limit = (p.results_limit ?? 0) > 0 ? p.results_limit.Value : 100;
			return new GetOrdersPackedResponse
			{
				errors = Ok(),
				results_page = page,
				results_limit = limit,
				results_number_all = all.Count,
				results_number_page = (all.Count + limit - 1) / limit,
				result = all.Skip(page * limit).Take(limit).ToList()
			};
		}

		/// <summary>Stores who packs the order (the sender when no name is given).</summary>
		object SetPersonPacking(string body, User user)
		{
			var p = Read<SetPersonPackingRequest>(body).@params;
			var o = store.FindOrder(p?.order_sn);
			if (o == null)
			{
				return Fail<SetPersonPackingResponse>(3, $"Order {p?.order_sn} not found");
			}
			o.PersonPacking = string.IsNullOrEmpty(p.person_packing) ? user.Login : p.person_packing;
			return new SetPersonPackingResponse { errors = Ok(), person_packing = o.PersonPacking, order_sn = o.Sn.ToString() };
		}

		object GetReturnProducts(string body)
		{
			var code = Read<GetReturnProductsRequest>(body).@params?.return_code;
			var r = store.FindReturn(code);
			if (r == null)
			{
				return Fail<GetReturnProductsResponse>(3, $"Return {code} not found");
			}
			return new GetReturnProductsResponse
			{
				errors = Ok(),
				result = new GetReturnProductsResult
				{
					return_id = r.Id,
					stock_id = r.StockId.ToString(),
					products = r.Lines.Select(l =>
					{
						var p = store.Products.First(x => x.Id == l.Product);
						return new GetReturnProduct
						{
							id = l.Product,
							name = p.Name,
							size_id = l.Size,
							quantity = l.Quantity,
							unit_fraction = p.UnitFraction,
							codes = Codes(p, l.Size),
							serial_number_config = p.Serials,
							serial_numbers = l.Serials.ToList()
						};
					}).ToList()
				}
			};
		}

		object SetReturnStatus(string body, User user)
		{
			var p = Read<SetReturnStatusRequest>(body).@params;
			var r = store.FindReturn(p?.return_code);
			if (r == null)
			{
				return Fail<SetReturnStatusResponse>(3, $"Return {p?.return_code} not found");
			}
			r.Status = p.operation;
			r.StatusUser = user.Login;
			return new SetReturnStatusResponse { errors = Ok() };
		}

		object SetReturnVerification(string body, User user)
		{
			var code = Read<SetReturnVerificationRequest>(body).@params?.eventCode;
			var r = store.FindReturn(code);
			if (r == null)
			{
				return Fail<SetReturnVerificationResponse>(3, $"Return {code} not found");
			}
			r.VerifiedBy = user.Login;
			r.VerifiedAt = DateTime.Now;
			return new SetReturnVerificationResponse { errors = Ok() };
		}

		Order OrderOf(int serialNumber, string orderId) =>
			store.Orders.FirstOrDefault(o => (serialNumber != 0 && o.Sn == serialNumber) || (!string.IsNullOrEmpty(orderId) && o.Id == orderId));

		object InsertImages(string body, User user)
		{
			var p = Read<Img.InsertRequest>(body).@params;
			var o = OrderOf(p?.order?.orderSerialNumber ?? 0, p?.order?.orderId);
			if (o == null)
			{
				return Fail<Img.InsertResponse>(3, $"Order {p?.order?.orderSerialNumber} not found");
			}
			var results = new List<Img.InsertImagesResult>();
			foreach (var i in p.images ?? new List<Img.InsertImages>())
			{
				if (string.IsNullOrEmpty(i.source))
				{
					results.Add(new Img.InsertImagesResult { errors = new Error { faultCode = 3, faultString = "Empty image" } });
					continue;
				}
				var image = new OrderImage { Id = ++store.LastImageId, OrderSn = o.Sn, Type = i.type, Name = i.name, Base64 = i.source, Operator = p.userName ?? user.Name, Created = DateTime.Now };
				store.Images.Add(image);
				results.Add(new Img.InsertImagesResult { id = image.Id, errors = Ok() });
			}
			return new Img.InsertResponse { errors = Ok(), results = new Img.InsertResults { images = results } };
		}

		object GetImageIds(string body)
		{
			var sn = Read<Img.GetIdsRequest>(body).@params?.orderSerialNumber ?? 0;
			if (OrderOf(sn, null) == null)
			{
				return Fail<Img.GetIdsResponse>(3, $"Order {sn} not found");
			}
			return new Img.GetIdsResponse
			{
				errors = Ok(),
				result = new Img.GetIdsResult { images = store.Images.Where(i => i.OrderSn == sn).Select(i => new Img.GetImageId { id = i.Id }).ToList() }
			};
		}

		object GetImage(string body)
		{
			var p = Read<Img.GetRequest>(body).@params;
			var image = store.Images.FirstOrDefault(i => i.Id == p?.imageId && (p.orderSerialNumber == 0 || i.OrderSn == p.orderSerialNumber));
			if (image == null)
			{
				return Fail<Img.GetResponse>(3, $"Image {p?.imageId} not found");
			}
			return new Img.GetResponse
			{
				errors = Ok(),
				result = new Img.GetResult
				{
					image = new Img.GetImage { id = image.Id, type = image.Type, createDate = image.Created, @operator = image.Operator, base64 = image.Base64, name = image.Name }
				}
			};
		}

		object DeleteImages(string body)
		{
			var p = Read<Img.DeleteRequest>(body).@params;
			var o = OrderOf(p?.order?.orderSerialNumber ?? 0, p?.order?.orderId);
			if (o == null)
			{
				return Fail<Img.DeleteResponse>(3, $"Order {p?.order?.orderSerialNumber} not found");
			}
			var results = new List<Img.DeleteImagesResult>();
			foreach (var i in p.images ?? new List<Img.DeleteImages>())
			{
				var image = store.Images.FirstOrDefault(x => x.Id == i.id && x.OrderSn == o.Sn);
				if (image != null)
				{
					store.Images.Remove(image);
				}
				results.Add(new Img.DeleteImagesResult { id = i.id, errors = image != null ? Ok() : new Error { faultCode = 3, faultString = $"Image {i.id} not found in order {o.Sn}" } });
			}
			return new Img.DeleteResponse { errors = Ok(), results = new Img.DeleteResults { images = results } };
		}
	}
}
