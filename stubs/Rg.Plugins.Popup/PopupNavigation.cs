// Stand-in for Rg.Plugins.Popup's PopupNavigation: a real stack of popup pages, each shown as a
// modal page of the application's main page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();

        class PopupNavigationImpl : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => stack.ToList();

            INavigation Navigation => Application.Current?.MainPage?.Navigation
                ?? throw new InvalidOperationException("No main page to show the popup on");

            public async Task PushAsync(PopupPage page, bool animate = true)
            {
                if (page == null)
                    throw new ArgumentNullException(nameof(page));
                if (stack.Contains(page))
                    throw new InvalidOperationException("The page is already on the popup stack");
                stack.Add(page);
                await Navigation.PushModalAsync(page, animate);
            }

            public Task PopAsync(bool animate = true)
            {
                if (stack.Count == 0)
                    throw new IndexOutOfRangeException("No page in the popup stack");
                return RemovePageAsync(stack.Last(), animate);
            }

            public async Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                if (page == null)
                    throw new ArgumentNullException(nameof(page));
                if (!stack.Remove(page))
                    throw new InvalidOperationException("The page is not on the popup stack");
                if (Navigation.ModalStack.LastOrDefault() == page)
                    await Navigation.PopModalAsync(animate);
            }
        }
    }
}
