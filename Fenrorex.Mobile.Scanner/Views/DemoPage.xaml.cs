/*
 * Handles the page's autocomplete search by trimming and upper-casing the submitted text, loading
 * products for the configured panel through DependencyService lookups, and returning up to 100
 * name matches sorted by name as GetOrderProductExtend entries.
 */
using System.Collections.Generic;
using System.Linq;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.ViewModels.Orders;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DemoPage : TabbedPage
    {
        #region public fields

        public static List<ProductFull> cachedProducts;

        #endregion

        #region public & protected constructor

        public DemoPage()
        {
            InitializeComponent();
        }

        #endregion

        #region private methods

        private async Task<IEnumerable<object>> AutoCompleteSearch_QuerySubmitted(object sender, QuerySubmittedEventArgs e)
        {
            // An empty or whitespace query stays empty, and Contains("") is true for any string,
            // so it returns the first 100 named products in name order.
            var queryText = string.Empty;
            if (!string.IsNullOrWhiteSpace(e.QueryText))
            {
                // Both this text and NameLanguage are upper-cased with current-culture rules,
                // which makes the match case-insensitive.
                queryText = e.QueryText.Trim().ToUpper();
            }

            var config = DependencyService.Get<IConfig>();
            // GlobalInstance makes every search share one helper instance.
            var productsSqlHelper = DependencyService.Get<IProductsSqlHelper>(DependencyFetchTarget.GlobalInstance);
            var panelName = config.PanelName;

            // Static cache shared by every DemoPage instance: the first search loads the catalogue
            // for the current PanelName and later searches reuse it, so a PanelName change or new
            // product data is not seen until cachedProducts is set back to null.
            if (cachedProducts == null)
                cachedProducts = await productsSqlHelper.GetItemsAsync(x => x.PanelName == panelName);

            // Products with a blank NameLanguage are dropped; for example, " mil " becomes "MIL",
            // which matches "Milk" through "MILK". Take(100) runs after OrderBy, so the cap keeps
            // the alphabetically first matches.
            var items = cachedProducts.Where(x => !string.IsNullOrWhiteSpace(x.NameLanguage) && x.NameLanguage.ToUpper().Contains(queryText)).OrderBy(x => x.NameLanguage).Take(100);
            var responseItem = new List<GetOrderProductExtend>();
            foreach (var item in items)
            {
                // Each suggestion starts at one unit in both quantity fields.
                responseItem.Add(new GetOrderProductExtend()
                {
                    id = item.ProductID,
                    size_id = item.SizeID,
                    name = item.NameLanguage,
                    Description = item.DescriptionLanguage,
                    quantity = 1,
                    QuantityReal = 1,
                    SizeName = item.SizeName,
                    IconPath = item.IconPath,
                    CodeFenrorex = item.CodeFenrorex,
                    CodeProducer = item.CodeProducer,
                    CodeExtern = item.CodeExtern
                });
            }
            return responseItem;
        }

        #endregion

        private void AutoCompleteSearch_Canceled(object sender, System.EventArgs e)
        {

        }

        private void AutoCompleteSearch_SuggestionChosen(object sender, SuggestionChosenEventArgs e)
        {

        }
    }
}
