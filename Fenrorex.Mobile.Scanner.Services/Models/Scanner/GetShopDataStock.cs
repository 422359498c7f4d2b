/*
 * One stock from shop data: a nullable numeric id and a display name. The int? id differs from
 * GetProductsInfoQuantity.stock_id, which is a plain int.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetShopDataStock : Observable
    {
        private int? _stock_id;
        private string _stock_name;
        
        public int? stock_id
        {
            get => _stock_id; set => SetProperty(ref _stock_id, value);
        }
        public string stock_name
        {
            get => _stock_name; set => SetProperty(ref _stock_name, value);
        }
    }
}
