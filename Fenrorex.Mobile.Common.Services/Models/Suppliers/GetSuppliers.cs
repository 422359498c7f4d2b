/*
 * Describes one supplier entry: an int id, a name and an optional productsCount.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Common.Services.Models.Suppliers
{
    public class GetSuppliers : Observable
    {
        #region | Members |

        private int _id;
        private string _name;
        /// <summary>
        /// Nullable, so an entry deserialized without productsCount keeps null instead of 0, which
        /// tells a missing count apart from a real zero.
        /// </summary>
        private int? _productsCount;

        #endregion

        #region | Presentation Properties |

        public int id
		{
			get { return _id; }
			set { SetProperty(ref _id, value); }
		}

		public string name
		{
			get { return _name; }
			set { SetProperty(ref _name, value); }
		}

		public int? productsCount
		{
			get { return _productsCount; }
			set { SetProperty(ref _productsCount, value); }
		}

        #endregion
    }
}
