using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Fenrorex.Mobile.Common.Extensions
{
    public static class ElementExtensions
    {
        /// <summary>
        /// Finds the element with the given x:Name (or StyleId) anywhere below element, also inside
        /// nested views and templates with their own name scopes; null when there is none.
        /// </summary>
        public static object FindByNameInVisualTree(this Element element, string name)
        {
            if (element == null || string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (element.StyleId == name)
            {
                return element;
            }

            var found = NameScope.GetNameScope(element)?.FindByName(name);
            if (found != null)
            {
                return found;
            }

            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                found = child.FindByNameInVisualTree(name);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
