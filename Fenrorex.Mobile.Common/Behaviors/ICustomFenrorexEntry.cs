/*
 * Lets a composite control hand its inner Entry to FocusOnReturnBehavior.
 */
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Behaviors
{
    public interface ICustomFenrorexEntry
    {
        Entry GetEntry();
    }
}
