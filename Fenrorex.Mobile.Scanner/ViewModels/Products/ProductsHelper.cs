using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Products
{
    /// <summary>
    /// Looks a product up in the panel by one of its codes, for the product detail screen. The found
    /// product or the panel's error stays here until the next lookup or CleanProduct.
    /// </summary>
    public class ProductsHelper
    {
        private readonly string code;
        private readonly IConfig config;

        public GetProductsInfoResponseProduct Product { get; private set; }

        public Error ErrorProduct { get; private set; }

        public ProductsHelper() : this(null)
        {
        }

        public ProductsHelper(string code)
        {
            this.code = code;
            config = DependencyService.Get<IConfig>();
        }

        /// <summary>
        /// Looks up the code given to the constructor.
        /// </summary>
        public Task<ProductOperations> Init()
        {
            return GetProductsInfo(code);
        }

        public async Task<ProductOperations> GetProductsInfo(string code)
        {
            CleanProduct();

            var api = new ScannerApi(new Session(config.User, config.Password, config.PanelName, 60));
            var response = await api.GetProductsInfo(new GetProductsInfoRequest
            {
                @params = new GetProductsInfoParams
                {
                    products = new List<GetProductsInfoProduct> { new GetProductsInfoProduct { product_index = code } },
                    stockId = config.StockId
                }
            });

            // A fault of the whole call is an API error; a code that the panel lists in
            // errorProducts, or does not answer at all, is unknown.
            if (response.errors?.faultCode > 0)
            {
                ErrorProduct = response.errors;
                return ProductOperations.ProductApiError;
            }

            Product = response.products?.FirstOrDefault();
            if (Product != null)
                return ProductOperations.ProductsFound;

            ErrorProduct = response.errorProducts?.FirstOrDefault()?.error;
            return ProductOperations.ProductNotFound;
        }

        public void CleanProduct()
        {
            Product = null;
            ErrorProduct = null;
        }
    }
}
