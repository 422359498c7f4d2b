/*
 * Paged response model that extends PageResponse with a suppliers list of GetSuppliers entries;
 * the list is null when the key is missing.
 */
using System.Collections.Generic;

namespace Fenrorex.Mobile.Common.Services.Models.Suppliers
{
    public class GetResponse : PageResponse
    {
        #region | Presentation Properties |

        private List<GetSuppliers> _suppliers;

        public List<GetSuppliers> suppliers
		{
			get { return _suppliers; }
			set { SetProperty(ref _suppliers, value); }
		}

        #endregion
    }
}
