/*
 * Keeps a local SQLite copy of a panel's product catalogue and finds products in it by scanned
 * code. A sync first removes products the server reports as deleted since the last
 * synchronization, or wipes the panel's rows if no sync has happened yet. It then downloads
 * changed products page by page, saving each page in one transaction, and advances the stored sync
 * date only after the last page. Both loops share the page counters, the last response and the
 * abort flag, and report progress through an optional callback. Lookups are limited to the
 * configured panel and to the code families enabled in the shop's search settings, and single
 * codes can be refreshed from the server.
 */
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Dependency(typeof(Fenrorex.Mobile.Scanner.Sql.ProductsSqlHelper))]
namespace Fenrorex.Mobile.Scanner.Sql
{
    public class ProductsSqlHelper : SqlHelper<ProductFull>, IProductsSqlHelper
    {
        /// <summary>
        /// Supplies the credentials, the panel name, the last synchronization date and the shop
        /// search settings that every method reads at call time.
        /// </summary>
        private readonly IConfig config;
        private readonly IEventLogSqlHelper eventHelper;
        /// <summary>
        /// Current page of whichever sync loop is running; it is public so callers can show
        /// progress between callbacks.
        /// </summary>
        public int ProductsPage { get; private set; }
        /// <summary>
        /// Total page count from the latest response, or null when the response or its result is
        /// missing.
        /// </summary>
        public int? ProductsPageAll { get; private set; }

        /// <summary>
        /// Last product page received, or a wrapper holding only the errors when the
        /// deleted-products step fails.
        /// </summary>
        public GetAllProductsResponse ProductsResponse { get; private set; }

        /// <summary>
        /// Checked at the start of every page in both sync loops and cleared once it is honoured,
        /// so a later sync is not stopped at once.
        /// </summary>
        public bool AbortDownloadProductsFromPanel { get; set; }

        /// <summary>
        /// Parameterless constructor for the Xamarin.Forms DependencyService registration declared
        /// above the namespace.
        /// </summary>
        public ProductsSqlHelper() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IDbHelper>(), DependencyService.Get<IEventLogSqlHelper>()) { }

        public ProductsSqlHelper(IConfig conf,IDbHelper dbHelper, IEventLogSqlHelper eventLogSqlHelper) : base(dbHelper)
        {
            this.config = conf;
            this.eventHelper = eventLogSqlHelper;
        }

        /// <summary>
        /// Runs the full sync and calls back with Next after each non-final page, and with Finish,
        /// Error or Abort when it ends.
        /// </summary>
        public async Task GetAllProductsFromPanel(Func<ProductCallBackTypes, Task> callBack = null)
        {
            // A false result means the deletion step aborted or failed, so no products are
            // downloaded and the sync date stays unchanged.
            if (!await RemoveProductsDeletetInPanel(callBack))
                return;

            this.ProductsResponse = null;
            this.ProductsPage = 1;
            // Products requested per page.
            int resultsLimit = 1000;
            string panelName = this.config.PanelName;

            var session = new Session(this.config.User, this.config.Password, panelName);
            var scannerApi = new ScannerApi(session);
            // The server time is taken before downloading, so changes made on the server during
            // the download fall after the new sync date and are fetched again next time.
            var maxDateSynchronization = await session.GetServerTime();

            do
            {
                List<ProductFull> productList;
                if (this.AbortDownloadProductsFromPanel)
                {
                    this.AbortDownloadProductsFromPanel = false;
                    if (callBack != null)
                        await callBack(ProductCallBackTypes.Abort);
                    break;
                }

                GetAllProductsRequest askForUpDatesRequest = new GetAllProductsRequest
                {
                    @params = new GetAllProductsParams
                    {
                        results_page = this.ProductsPage,
                        results_limit = resultsLimit,
                    }
                };
                // Only products modified since the last completed sync are requested; after a wipe
                // this is the default date.
                askForUpDatesRequest.@params.fromModificationDate = this.config.LastProductSynchronization;
                this.ProductsResponse = await scannerApi.GetAllProducts(askForUpDatesRequest);
                this.ProductsPageAll = this.ProductsResponse?.result?.page_all;

                // A non-zero fault code or a missing product list stops the loop without saving
                // anything more; pages saved earlier stay in the database.
                if (this.ProductsResponse.errors?.faultCode != 0  || this.ProductsResponse.result?.products == null)
                {
                    if (callBack != null)
                        await callBack(ProductCallBackTypes.Error);
                    break;
                }
               
                productList = new List<ProductFull>();
                this.ProductsResponse.result.products.ForEach(x =>
                {
                    // Each API product is tagged with the panel name, so several panels can share
                    // the table.
                    productList.Add(new ProductFull(x, panelName));
                });

                // Saving the page in one transaction means a failure leaves none of that page's
                // rows written; each product is matched by panel, product ID and size.
                await this.Database.RunInTransactionAsync((connection) =>
                {
                    foreach (var product in productList)
                    {
                        this.SaveItemAsync(connection,product, x => x.PanelName == panelName && x.ProductID == product.ProductID && x.SizeID == product.SizeID);
                    }
                });

                // Example: with page_all 3, pages 1 and 2 send Next and move on, and page 3 takes
                // the else branch.
                if (this.ProductsResponse.result.page < this.ProductsResponse.result.page_all)
                {
                    if (callBack != null)
                        await callBack(ProductCallBackTypes.Next);
                    this.ProductsPage++;
                }
                else
                {
                    // Set only on a complete run, so an abort or error restarts the next sync from
                    // the old date.
                    this.config.LastProductSynchronization = maxDateSynchronization;
                    if (callBack != null)
                        await callBack(ProductCallBackTypes.Finish);
                    break;
                }

            } while (true);

        }

      

        /// <summary>
        /// Returns true when the caller may go on to download products, and false after an abort or
        /// an API error.
        /// </summary>
        private async Task<bool> RemoveProductsDeletetInPanel(Func<ProductCallBackTypes, Task> callBack = null)
        {
            string panelName = this.config.PanelName;
            // A date at or below the default DateTime means no sync has ever completed, so all of
            // the panel's rows are deleted and the deleted-products query is skipped.
            if (this.config.LastProductSynchronization <= new DateTime())
            {
                await this.Database.ExecuteScalarAsync<int>(@$"Delete From [{nameof(ProductFull)}] where PanelName = ?", panelName);
                return true;
            }

            // Deleted-product paging starts at 0, while product paging starts at 1.
            this.ProductsPage = 0;
            int resultsLimit = 1000;
            var session = new Session(this.config.User, this.config.Password, panelName);
            var productsApi = new ProductsApi(session);
            do
            {
                if (this.AbortDownloadProductsFromPanel)
                {
                    this.AbortDownloadProductsFromPanel = false;
                    if (callBack != null)
                        await callBack(ProductCallBackTypes.Abort);
                    return false;
                }

                var request = new Fenrorex.Mobile.Common.Services.Models.Products.GetDeletedRequest
                {
                    @params = new Fenrorex.Mobile.Common.Services.Models.Products.GetDeletedParams
                    {
                        resultsPage = this.ProductsPage,
                        resultsLimit = resultsLimit
                    }
                };

                // Only products deleted since the last completed sync are requested.
                request.@params.productDate.productDateBegin = this.config.LastProductSynchronization;
                var response = await productsApi.GetDeleted(request);
                this.ProductsPageAll = response?.resultsNumberPage;

                if (response.errors?.faultCode != 0 || response.results == null)
                {
                    // Putting the errors into ProductsResponse lets callers read the cause through
                    // the same property as for download errors.
                    this.ProductsResponse = new GetAllProductsResponse() { errors = response.errors };
                    if (callBack != null)
                        await callBack(ProductCallBackTypes.Error);
                    return false;
                }

                await this.Database.RunInTransactionAsync((connection) =>
                {
                    foreach (var product in response.results)
                    {
                        // Deletes the product ID within this panel, which removes every size
                        // stored for it.
                        connection.ExecuteScalar<Int32>(@$"Delete From [{nameof(ProductFull)}] where PanelName = ? and ProductID = ?", panelName, product.productId);
                    }
                });

                if (response.resultsPage < response.resultsNumberPage)
                {
                    if (callBack != null)
                        await callBack(ProductCallBackTypes.Next);
                    this.ProductsPage++;
                }
                else
                {
                    // The last page also reports Next, since the product download still follows.
                    if (callBack != null)
                        await callBack(ProductCallBackTypes.Next);
                    break;
                }

            } while (true);

            return true;
        }

        /// <summary>
        /// Collects matches from every enabled code family, in the order Fenrorex code, external
        /// code, producer code. A product matching more than one query appears more than once.
        /// </summary>
        public async Task<List<ProductFull>> GetProducts(string code)
        {
            // Lower-casing the scanned code makes comparisons match only stored values that are
            // lower case too.
            code = code?.ToLower() ;
            string panelName = this.config.PanelName;
            List<ProductFull> list = new List<ProductFull>() ;
            bool CodeFenrorex = config.ShopData.result.panel_search_settings.code_fenrorex;
            bool CodeExtern = config.ShopData.result.panel_search_settings.code_extern;
            bool CodeProducer = config.ShopData.result.panel_search_settings.code_producer;

            if (CodeFenrorex)
            {
                // The "-uniw" suffix is removed on both sides, so a scanned "abc" matches a stored
                // "abc-uniw" and the reverse.
                list.AddRange(await this.GetItemsAsync(x => x.PanelName == panelName &&
                x.CodeFenrorex.Replace("-uniw","") == code.Replace("-uniw",""), null, true));
                // The pattern :"code" matches a JSON string value equal to the whole code, not a
                // code that only starts or ends with it.
                list.AddRange(await this.GetItemsAsync(x => x.PanelName == panelName && x.CodeFenrorexBarcodesJson.Contains(@$":""{code}"""), null, true));
            }
            if (CodeExtern)
            {
                list.AddRange(await this.GetItemsAsync(x => x.PanelName == panelName && x.CodeExtern == code, null, true));
                list.AddRange(await this.GetItemsAsync(x => x.PanelName == panelName && x.CodeExternBarcodesJson.Contains(@$":""{code}"""), null, true));
            }
            if (CodeProducer)
            {
                list.AddRange(await this.GetItemsAsync(x => x.PanelName == panelName && x.CodeProducer == code, null, true));
                list.AddRange(await this.GetItemsAsync(x => x.PanelName == panelName && x.CodeProducerBarcodesJson.Contains(@$":""{code}"""), null, true));
            }

            return list;
        }
    
        /// <summary>
        /// Returns the first hit in a fixed order: direct Fenrorex, external and producer codes,
        /// then the Fenrorex, external and producer barcode lists. It returns null when nothing
        /// matches.
        /// </summary>
        public async Task<ProductFull> GetProductFirst(string code, bool searchOnlyInCodeFenrorex = false)
        {
            code = code?.ToLower();
            string codeJson = @$":""{code}""";
            // Gives the other form of the code, with or without the suffix: "abc" becomes
            // "abc-uniw" and "abc-uniw" becomes "abc".
            string codeWithOrWithoutUniw = code.Contains("-uniw") ? code.Replace("-uniw", "") : code + "-uniw" ;
            string panelName = this.config.PanelName;
            List<ProductFull> list;
            bool CodeFenrorex = config.ShopData.result.panel_search_settings.code_fenrorex;
            bool CodeExtern = config.ShopData.result.panel_search_settings.code_extern;
            bool CodeProducer = config.ShopData.result.panel_search_settings.code_producer;

            // searchOnlyInCodeFenrorex forces this lookup even when the shop setting disables it.
            if ( CodeFenrorex | searchOnlyInCodeFenrorex )
            {
                list = await this.GetItemsAsync(x => x.PanelName == panelName &&
                (x.CodeFenrorex == code || x.CodeFenrorex == codeWithOrWithoutUniw), null, true);

                // In Fenrorex-only mode the barcode list is tried right away, because the later
                // steps are never reached.
                if (searchOnlyInCodeFenrorex)
                {
                    if (list == null || list.Count <= 0)
                    {
                        list = await this.GetItemsAsync(x => x.PanelName == panelName && x.CodeFenrorexBarcodesJson.Contains(codeJson),null ,true);
                    }
                }

                if (list?.Count > 0)
                {
                    return list[0];
                }
                // Fenrorex-only mode never searches external or producer codes.
                if (searchOnlyInCodeFenrorex)
                {
                    return null;
                }
            }
           
            if (CodeExtern)
            {
                list = await this.GetItemsAsync(x => x.PanelName == panelName && x.CodeExtern == code, null, true);
                if (list?.Count > 0)
                {
                    return list[0];
                }
            }
            if (CodeProducer)
            {
                list = await this.GetItemsAsync(x => x.PanelName == panelName && x.CodeProducer == code, null, true);
                if (list?.Count > 0)
                {
                    return list[0];
                }
            }

            // In normal mode, Fenrorex barcodes are searched only after every direct code has
            // missed.
            if (CodeFenrorex)
            {
                list = await this.GetItemsAsync(x => x.PanelName == panelName && x.CodeFenrorexBarcodesJson.Contains(codeJson), null, true);
                if (list?.Count > 0)
                {
                    return list[0];
                }
            }
           
            if (CodeExtern)
            {
                list = await this.GetItemsAsync(x => x.PanelName == panelName && x.CodeExternBarcodesJson.Contains(codeJson), null, true);
                if (list?.Count > 0)
                {
                    return list[0];
                }
            }
            if (CodeProducer)
            {
                list = await this.GetItemsAsync(x => x.PanelName == panelName && x.CodeProducerBarcodesJson.Contains(codeJson), null, true);
                if (list?.Count > 0)
                {
                    return list[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up one size variant of a product in the current panel and returns null when it is
        /// not stored.
        /// </summary>
        public async Task<ProductFull> GetProduct(int id,string size)
        {
            string panelName = this.config.PanelName;
            return (await this.GetItemsAsync(x => x.PanelName == panelName && x.ProductID == id && x.SizeID == size,null,true)).FirstOrDefault();
        }

        /// <summary>
        /// Asks the server for the SKUs of the given codes and stores each one locally. Failures
        /// are only logged and never thrown, so callers cannot tell them apart from success.
        /// </summary>
        public async Task UpdateProductByCodeFromPanel(List<string> codes, bool searchOnlyInCodeFenrorex = false)
        {
            try
            {
                string panelName = this.config.PanelName;
                var session = new Session(this.config.User, this.config.Password, this.config.PanelName);
                var productsApi = new ProductsApi(session);
                var request = new Fenrorex.Mobile.Common.Services.Models.Products.GetSKUByBarcodeRequest { 
                @params = new Fenrorex.Mobile.Common.Services.Models.Products.GetSKUByBarcodeParams()
                    {
                        productIndices = codes , 
                        searchOnlyInCodeFenrorex = searchOnlyInCodeFenrorex
                    }
                };
                var res = await productsApi.GetSKUByBarcode(request);

                // Only a positive fault code counts as a warning; a response without an errors
                // object goes on to the results.
                if (res.errors?.faultCode > 0)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, res.errors.faultString);
                    return;
                }

                if (res.results != null)
                {
                    foreach (var item in res.results)
                    {
                        if (item.productSkuList != null)
                        {
                            foreach (var product in item.productSkuList)
                            {
                                // Each SKU is saved under the same panel, product and size key
                                // that the full sync uses.
                                await this.SaveItemAsync(new ProductFull(product, panelName), x => x.PanelName == panelName && x.ProductID == product.productId && x.SizeID == product.sizeId);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The inner exception's message is preferred, as it usually holds the underlying
                // cause.
                await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message);
            }
        }
    }

}
