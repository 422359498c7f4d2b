/*
 * Wraps scanner operations as typed async calls: each public method takes one request model, hands
 * it to the inherited PostAsync with an integer and an operation name, and returns the awaited
 * response model. The class holds no state of its own. The Session given to the constructor goes
 * to BasePanelApi together with the literal "scanner", so every call shares whatever that base
 * keeps. No method checks or changes the request before passing it on, and any exception thrown by
 * PostAsync reaches the caller through the await.
 */
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services;
using System.Threading.Tasks;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;

namespace Fenrorex.Mobile.Scanner.Services.Api
{
	/// <summary>
	/// Adds no fields. Its only behaviour is the fixed pairing of each method with an operation
	/// string and an integer, as shown in each body.
	/// </summary>
	public class ScannerApi : BasePanelApi
	{
		#region Constructor

		/// <summary>
		/// The literal "scanner" appears only here. Each method below passes just its own operation
		/// name and integer.
		/// </summary>
		public ScannerApi(Session session) : base(session, "scanner")
		{
		}

		#endregion
		#region Public methods

		/// <summary>
		/// Every method follows this shape: PostAsync typed with its own request and response, an
		/// integer, and an operation name equal to the method name with a lower-case first letter.
		/// </summary>
		public async Task<AddDeliveryProductsResponse> AddDeliveryProducts(AddDeliveryProductsRequest request)
		{
			// Most methods pass 85. The exceptions are getAllProducts and setProductLocation
			// (124), getOrdersPacked and setOrderStatus (96), getShopData (94) and
			// setOrderVerification (105). Changing one value affects only that call.
			return await PostAsync<AddDeliveryProductsRequest, AddDeliveryProductsResponse>(85, "addDeliveryProducts", request);
		}

		public async Task<CreateStocktakingResponse> CreateStocktaking(CreateStocktakingRequest request)
		{
			return await PostAsync<CreateStocktakingRequest, CreateStocktakingResponse>(85, "createStocktaking", request);
		}

		public async Task<EditPackagesResponse> EditPackages(EditPackagesRequest request)
		{
			return await PostAsync<EditPackagesRequest, EditPackagesResponse>(85, "editPackages", request);
		}

		public async Task<GetAllProductsResponse> GetAllProducts(GetAllProductsRequest request)
		{
			// Passes 124 instead of the common 85, the same value as SetProductLocation.
			return await PostAsync<GetAllProductsRequest, GetAllProductsResponse>(124, "getAllProducts", request);
		}

		public async Task<GetOrderProductsResponse> GetOrderProducts(GetOrderProductsRequest request)
		{
			return await PostAsync<GetOrderProductsRequest, GetOrderProductsResponse>(85, "getOrderProducts", request);
		}

		public async Task<GetOrdersPackedResponse> GetOrdersPacked(GetOrdersPackedRequest request)
		{
			// Passes 96, a value shared only with SetOrderStatus.
			return await PostAsync<GetOrdersPackedRequest, GetOrdersPackedResponse>(96, "getOrdersPacked", request);
		}

		public async Task<GetPackagesResponse> GetPackages(GetPackagesRequest request)
		{
			return await PostAsync<GetPackagesRequest, GetPackagesResponse>(85, "getPackages", request);
		}

		public async Task<GetProductsInfoResponse> GetProductsInfo(GetProductsInfoRequest request)
		{
			return await PostAsync<GetProductsInfoRequest, GetProductsInfoResponse>(85, "getProductsInfo", request);
		}

		public async Task<GetReturnProductsResponse> GetReturnProducts(GetReturnProductsRequest request)
		{
			return await PostAsync<GetReturnProductsRequest, GetReturnProductsResponse>(85, "getReturnProducts", request);
		}

		public async Task<GetShopDataResponse> GetShopData(GetShopDataRequest request)
		{
			// Passes 94, which no other method here uses.
			return await PostAsync<GetShopDataRequest, GetShopDataResponse>(94, "getShopData", request);
		}

		public async Task<GetStatusStockDocumentsResponse> GetStatusStockDocuments(GetStatusStockDocumentsRequest request)
		{
			return await PostAsync<GetStatusStockDocumentsRequest, GetStatusStockDocumentsResponse>(85, "getStatusStockDocuments", request);
		}

		public async Task<GetStocktakingResponse> GetStocktaking(GetStocktakingRequest request)
		{
			return await PostAsync<GetStocktakingRequest, GetStocktakingResponse>(85, "getStocktaking", request);
		}

		public async Task<GetStocktakingProductsResponse> GetStocktakingProducts(GetStocktakingProductsRequest request)
		{
			return await PostAsync<GetStocktakingProductsRequest, GetStocktakingProductsResponse>(85, "getStocktakingProducts", request);
		}

		public async Task<IncrementAsideResponse> IncrementAside(IncrementAsideRequest request)
		{
			return await PostAsync<IncrementAsideRequest, IncrementAsideResponse>(85, "incrementAside", request);
		}

		public async Task<SetDeliveryBufferResponse> SetDeliveryBuffer(SetDeliveryBufferRequest request)
		{
			return await PostAsync<SetDeliveryBufferRequest, SetDeliveryBufferResponse>(85, "setDeliveryBuffer", request);
		}

		public async Task<SetDeliveryNoteResponse> SetDeliveryNote(SetDeliveryNoteRequest request)
		{
			return await PostAsync<SetDeliveryNoteRequest, SetDeliveryNoteResponse>(85, "setDeliveryNote", request);
		}

		public async Task<SetOrderStatusResponse> SetOrderStatus(SetOrderStatusRequest request)
		{
			// Passes 96, matching GetOrdersPacked.
			return await PostAsync<SetOrderStatusRequest, SetOrderStatusResponse>(96, "setOrderStatus", request);
		}

		public async Task<SetOrderVerificationResponse> SetOrderVerification(SetOrderVerificationRequest request)
		{
			// Passes 105, the only call here with this value.
			return await PostAsync<SetOrderVerificationRequest, SetOrderVerificationResponse>(105, "setOrderVerification", request);
		}

		public async Task<SetPersonPackingResponse> SetPersonPacking(SetPersonPackingRequest request)
		{
			// The request's @params carries only order_id.
			return await PostAsync<SetPersonPackingRequest, SetPersonPackingResponse>(85, "setPersonPacking", request);
		}

		public async Task<SetProductInfoResponse> SetProductInfo(SetProductInfoRequest request)
		{
			return await PostAsync<SetProductInfoRequest, SetProductInfoResponse>(85, "setProductInfo", request);
		}

		public async Task<SetProductLocationResponse> SetProductLocation(SetProductLocationRequest request)
		{
			// Passes 124, matching GetAllProducts.
			return await PostAsync<SetProductLocationRequest, SetProductLocationResponse>(124, "setProductLocation", request);
		}

		public async Task<SetReturnStatusResponse> SetReturnStatus(SetReturnStatusRequest request)
		{
			return await PostAsync<SetReturnStatusRequest, SetReturnStatusResponse>(85, "setReturnStatus", request);
		}

		public async Task<SetReturnVerificationResponse> SetReturnVerification(SetReturnVerificationRequest request)
		{
			return await PostAsync<SetReturnVerificationRequest, SetReturnVerificationResponse>(85, "setReturnVerification", request);
		}

		public async Task<SetSerialNumbersResponse> SetSerialNumbers(SetSerialNumbersRequest request)
		{
			return await PostAsync<SetSerialNumbersRequest, SetSerialNumbersResponse>(85, "setSerialNumbers", request);
		}

		public async Task<SetStockDocumentNoteResponse> SetStockDocumentNote(SetStockDocumentNoteRequest request)
		{
			return await PostAsync<SetStockDocumentNoteRequest, SetStockDocumentNoteResponse>(85, "setStockDocumentNote", request);
		}

		public async Task<SetStocktakingBufferResponse> SetStocktakingBuffer(SetStocktakingBufferRequest request)
		{
			// SetStocktakingBufferResponse adds no members to BaseResponse, so only base fields
			// come back.
			return await PostAsync<SetStocktakingBufferRequest, SetStocktakingBufferResponse>(85, "setStocktakingBuffer", request);
		}

		public async Task<SetStocktakingProductsResponse> SetStocktakingProducts(SetStocktakingProductsRequest request)
		{
			// The results come back as StocktakingProduct objects, the same type the request
			// sends.
			return await PostAsync<SetStocktakingProductsRequest, SetStocktakingProductsResponse>(85, "setStocktakingProducts", request);
		}

		#endregion
	}
}
