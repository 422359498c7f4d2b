/*
 * One printer entry from shop data, used for both the printers and fiscal_printers lists of
 * GetShopDataResult. id is nullable, the same type as the four default printer fields on
 * GetShopDataUser.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetShopDataPanelPrinter : Observable
    {
        private int? _id;
        private string _name;
        private string _address;
        private string _key;

        public int? id
        {
            get => _id; set => SetProperty(ref _id, value);
        }
        public string name
        {
            get => _name; set => SetProperty(ref _name, value);
        }
        public string address
        {
            get => _address; set => SetProperty(ref _address, value);
        }
        public string key
        {
            get => _key; set => SetProperty(ref _key, value);
        }
    }
}
