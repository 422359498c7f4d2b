/*
 * Configures the Xamarin.Forms app at construction, covering culture, message boxes, media, the
 * main page and HTTP client settings, and reports each resume to the auto-logout handler.
 */
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            // Runs first so the current culture is set before the main page is built.
            Loc.Initialize(DependencyService.Get<ILocale>().GetCurrentCultureInfo());
            InitializeComponent();
            MessageBox.Init(this);
            Plugin.Media.CrossMedia.Current.Initialize();
            MainPage = new MainPage();
            // The lambda reads the config on each call, not once here.
            FenrorexHttpClient.GetPanelClientId = () => DependencyService.Get<IConfig>().PanelClientId;
            FenrorexHttpClient.IsProxy = false;
        }

        protected override void OnStart() { }

        protected override void OnSleep() { }

        /// <summary>
        /// Resuming counts as user interaction.
        /// </summary>
        protected override void OnResume() => AutoLogoutProc.Value.UserInteraction();
    }
}
