// Stand-in for Rg.Plugins.Popup's PopupNavigation: a real stack of popup pages of its own, apart from
// Navigation.ModalStack, shown over the current page, which stays shown. As the package does, a popup's
// parent is the main page while it is shown, so that its Appearing, Disappearing and alerts reach the app.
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

            Page MainPage => Application.Current?.MainPage
                ?? throw new InvalidOperationException("No main page to show the popup on");

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                if (page == null)
                    throw new ArgumentNullException(nameof(page));
                if (stack.Contains(page))
                    throw new InvalidOperationException("The page is already on the popup stack");
                page.Parent = MainPage;
                stack.Add(page);
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                if (stack.Count == 0)
                    throw new IndexOutOfRangeException("No page in the popup stack");
                return RemovePageAsync(stack.Last(), animate);
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                if (page == null)
                    throw new ArgumentNullException(nameof(page));
                if (!stack.Remove(page))
                    throw new InvalidOperationException("The page is not on the popup stack");
                page.SendDisappearing();
                page.Parent = null;
                return Task.CompletedTask;
            }
        }
    }
}
