using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Scanner.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public abstract partial class StockDocumentsViewModel
    {
        /// <summary>
        /// Sends one page of product lines to the document in the panel. On failure the message is
        /// shown, the busy state released and false returned, so the caller stops sending.
        /// </summary>
        async Task<bool> AddDocumentProducts(List<SetProductsInDocumentProducts> products)
        {
            try
            {
                var api = new StocksDocumentsApi(new Session(Config.User, Config.Password, Config.PanelName));

                var response = await api.SetProductsInDocument(new SetProductsInDocumentRequest
                {
                    @params = new SetProductsInDocumentParams
                    {
                        id = int.Parse(DocumentId),
                        type = DocumentType,
                        products = products
                    }
                });

                if (!await IsError(response.errors))
                    return true;
            }
            catch (Exception e)
            {
                await eventHelper.AddEvent(Sql.Models.EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error);
            }

            IsBusy = false;
            return false;
        }

        /// <summary>
        /// A new document is closed only once it exists in the panel: the header is created, the
        /// scanned products are added and the document is closed without asking again.
        /// </summary>
        async Task CreateAndCloseDocCallback(CallBackTypes callBack)
        {
            if (callBack != CallBackTypes.Ok)
                return;

            if (!await CreateNewDocumentProc())
                return;

            await AddAllProducts();
            await CloseDocumentProc(true);
        }

        /// <summary>
        /// Sends the changed header of an edited document to the panel.
        /// </summary>
        async Task EditDocumentProc()
        {
            try
            {
                IsBusy = true;

                var api = new StocksDocumentsApi(new Session(Config.User, Config.Password, Config.PanelName));

                var response = await api.UpdateDocument(new UpdateDocumentRequest
                {
                    @params = CreateUpdateDocumentParams()
                });

                // Once the panel holds the header, the locally saved draft is no longer needed.
                if (!await IsError(response.errors) && saveDocument != null)
                    await DeleteWorkDocumentSave(saveDocument.Id);
            }
            catch (Exception e)
            {
                await eventHelper.AddEvent(Sql.Models.EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Synchronises the document and leaves it open: a new document is created first, an
        /// edited one gets its header updated, then the scanned products are sent.
        /// </summary>
        async Task SendResultCallBack(CallBackTypes callBack)
        {
            if (callBack != CallBackTypes.Ok)
                return;

            if (DocumentOperationType == DocumentOperationTypes.New)
            {
                if (!await CreateNewDocumentProc())
                    return;
            }
            else
            {
                await EditDocumentProc();
            }

            await AddAllProducts();

            DocumentResultMessage = DocumentOperationType == DocumentOperationTypes.New ? LabelDocumentWasCreated(DocumentNumber) : LabelDocumentWasSaved(DocumentNumber);
        }
    }
}
