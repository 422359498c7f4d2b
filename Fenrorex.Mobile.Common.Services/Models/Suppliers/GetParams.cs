/*
 * Extends PageParams with one optional flag, returnProductsCount; because it is a bool?, it can be
 * left null instead of true or false.
 */
namespace Fenrorex.Mobile.Common.Services.Models.Suppliers
{
    public class GetParams : PageParams
    {
        #region | Presentation Properties |

        private bool? _returnProductsCount;

        public bool? returnProductsCount
		{
			get { return _returnProductsCount; }
			set { SetProperty(ref _returnProductsCount, value); }
		}

        #endregion
    }
}
