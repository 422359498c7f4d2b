/*
 * One row of the packed-orders list: a string id, an int order_number, and operator and
 * person_packing strings.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetOrdersPackedResult : Observable
    {
        #region id
        
        private string _id;
        public string id 
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        #endregion
        #region order_number
        
        private int _order_number;
        public int order_number
        {
            get => _order_number;
            set => SetProperty(ref _order_number, value);
        }

        #endregion
        #region operator

        /// <summary>
        /// The @ lets the C# keyword operator serve as the property name, so it matches a JSON key
        /// of the same name.
        /// </summary>
        private string _operator;
        public string @operator
        {
            get => _operator;
            set => SetProperty(ref _operator, value);
        }

        #endregion

        #region operatorStr

        public string operatorStr
        {
            get => _operator;
            set => SetProperty(ref _operator, value);
        }

        #endregion

        #region person_packing

        private string _person_packing;
        public string person_packing
        {
            get => _person_packing;
            set => SetProperty(ref _person_packing, value);
        }

        #endregion
    }
}
