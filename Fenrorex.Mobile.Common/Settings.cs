using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common
{
    /// <summary>
    /// Navigation settings shared by all pages.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Whether page and popup changes are animated.
        /// </summary>
        public static bool WithAnimatePage { get; set; }

        /// <summary>
        /// Closes every popup, every modal page and the Detail navigation stack down to its root
        /// page, so the start page is on screen.
        /// </summary>
        public static async Task CloseAllPage()
        {
            while (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAsync(WithAnimatePage);
            }

            var mainPage = Application.Current?.MainPage;
            if (mainPage == null)
            {
                return;
            }

            while (mainPage.Navigation.ModalStack.Any())
            {
                await mainPage.Navigation.PopModalAsync(WithAnimatePage);
            }

            var detail = (mainPage as MasterDetailPage)?.Detail ?? mainPage;
            if (detail.Navigation.NavigationStack.Count > 1)
            {
                await detail.Navigation.PopToRootAsync(WithAnimatePage);
            }
        }
    }
}
