/*
 * The name and description of a product in one language, labelled by a text language id.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.Products
{
    public class GetSKUByBarcodeProductDescriptionsLangData : Observable
    {
        private string _langId;

        private string _name;

        private string _description;

        public string langId
        {
            get { return _langId; }
            set { SetProperty(ref _langId, value); }
        }

        public string name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public string description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }
    }
}
