/*
 * Exposes the "stocksdocuments" section as one typed method per remote action. Every method is a
 * single forward to the inherited PostAsync with a leading number, a remote method name, the
 * request, and the same pair of flags, true and false. Two leading numbers appear: 124 for the
 * product and editing actions, and 88 for listing, accepting, rejecting and removing. The class
 * holds no state beyond the Session given to the base class and enforces no call order. Any
 * sequencing, such as creating a document before adding products to it, is left to the caller.
 */
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public class StocksDocumentsApi : BasePanelApi
    {
        public StocksDocumentsApi(Session session) : base(session, "stocksdocuments")
        {
        }

        /// <summary>
        /// Remote name addProductsToDocument. It is distinct from setProductsInDocument below, so
        /// the two methods send different actions.
        /// </summary>
        public async Task<AddProductsToDocumentResponse> AddProductsToDocument(AddProductsToDocumentRequest request)
        {
            return await PostAsync<AddProductsToDocumentRequest, AddProductsToDocumentResponse>(
                124,
                "addProductsToDocument", request, true, false);
        }

        public async Task<CreateDocumentResponse> CreateDocument(CreateDocumentRequest request)
        {
            return await PostAsync<CreateDocumentRequest, CreateDocumentResponse>(
                124,
                "create", request, true, false);
        }

        /// <summary>
        /// Reads a document's lines through getProductsFromDocument with the 124 number.
        /// </summary>
        public async Task<GetProductsFromDocumentResponse> GetProductsFromDocument(GetProductsFromDocumentRequest request)
        {
            return await PostAsync<GetProductsFromDocumentRequest, GetProductsFromDocumentResponse>(
                124,
                "getProductsFromDocument", request, true, false);
        }

        /// <summary>
        /// The remote name getOpenedDocumentsList differs from the C# method name. Search for it
        /// when matching server logs.
        /// </summary>
        public async Task<GetOpenedDocumentsResponse> GetOpenedDocuments(GetOpenedDocumentsRequest request)
        {
            return await PostAsync<GetOpenedDocumentsRequest, GetOpenedDocumentsResponse>(
                124,
                "getOpenedDocumentsList", request, true, false);
        }

        /// <summary>
        /// Uses the generic remote name "get" with 88. The other 88 calls are the accept, reject
        /// and remove actions.
        /// </summary>
        public async Task<GetDocumentsResponse> GetDocuments(GetDocumentsRequest request)
        {
            return await PostAsync<GetDocumentsRequest, GetDocumentsResponse>(
                88,
                "get", request, true, false);
        }

        /// <summary>
        /// Accept and reject are separate remote actions that share the 88 number.
        /// </summary>
        public async Task<AcceptMmDocumentResponse> AcceptMmDocument(AcceptMmDocumentRequest request)
        {
            return await PostAsync<AcceptMmDocumentRequest, AcceptMmDocumentResponse>(
                88,
                "acceptMmDocument", request, true, false);
        }

        public async Task<RejectMmDocumentResponse> RejectMmDocument(RejectMmDocumentRequest request)
        {
            return await PostAsync<RejectMmDocumentRequest, RejectMmDocumentResponse>(
                88,
                "rejectMmDocument", request, true, false);
        }

        /// <summary>
        /// Remote name setProductsInDocument, sent with 124.
        /// </summary>
        public async Task<SetProductsInDocumentResponse> SetProductsInDocument(SetProductsInDocumentRequest request)
        {
            return await PostAsync<SetProductsInDocumentRequest, SetProductsInDocumentResponse>(
                124,
                "setProductsInDocument", request, true, false);
        }

        public async Task<CloseDocumentResponse> CloseDocument(CloseDocumentRequest request)
        {
            return await PostAsync<CloseDocumentRequest, CloseDocumentResponse>(
                124,
                "closeDocument", request, true, false);
        }

        public async Task<UpdateDocumentResponse> UpdateDocument(UpdateDocumentRequest request)
        {
            return await PostAsync<UpdateDocumentRequest, UpdateDocumentResponse>(
                124,
                "update", request, true, false);
        }

        /// <summary>
        /// The C# name says Open while the request type and the remote name removeOpenedDocument
        /// say Opened.
        /// </summary>
        public async Task<RemoveOpenedDocumentResponse> RemoveOpenDocument(RemoveOpenedDocumentRequest request)
        {
            return await PostAsync<RemoveOpenedDocumentRequest, RemoveOpenedDocumentResponse>(
                88,
                "removeOpenedDocument", request, true, false);
        }
    }
}
