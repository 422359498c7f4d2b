/*
 * Handler signature that asynchronously returns a sequence of items for given event arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Common.Controls
{
    public delegate Task<IEnumerable<object>> EventHandlerAsyncItemsSource<TEventArgs>(object sender, TEventArgs e);
}
