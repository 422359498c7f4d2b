/*
 * Response to adding delivery products: beside whatever BaseResponse carries, it adds results, a
 * list of DeliveryProduct that stays null until assigned or deserialised.
 */
using Fenrorex.Mobile.Common.Services.Models;
using System.Collections.Generic;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner.Common;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class AddDeliveryProductsResponse : BaseResponse
    {
        #region results
        
        private List<DeliveryProduct> _results;
        public List<DeliveryProduct> results
        {
            get => _results;
            set => SetProperty(ref _results, value);
        }

        #endregion
    }
}
