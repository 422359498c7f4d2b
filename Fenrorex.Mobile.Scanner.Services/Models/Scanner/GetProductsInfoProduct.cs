/*
 * Identifies one product to look up by index, numeric id and size, each of which may be left null.
 * The same object comes back inside GetProductsInfoErrorProduct when that lookup fails.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetProductsInfoProduct : Observable
    {
        private string _product_index;
        private int? _product_id;
        private string _product_size_id;


        public string product_index
        {
            get => _product_index; set => SetProperty(ref _product_index, value);
        }
        
        public int? product_id
        {
            get => _product_id; set => SetProperty(ref _product_id, value);
        }
        
        public string product_size_id
        {
            get => _product_size_id; set => SetProperty(ref _product_size_id, value);
        }
    }
}
