/*
 * Response for SetStocktakingProducts: BaseResponse plus a results list of StocktakingProduct, the
 * same line type the request sends.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public class SetStocktakingProductsResponse : BaseResponse
	{
		#region Public properties

		private List<StocktakingProduct> _results;
		public List<StocktakingProduct> results { get { return _results; } set { SetProperty(ref _results, value); } }

		#endregion
	}
}
