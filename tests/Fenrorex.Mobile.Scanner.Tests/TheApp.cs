using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Host.Platform;
using Fenrorex.Mobile.Scanner.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Fenrorex.Mobile.Scanner.Tests
{
    /// <summary>
    /// The app as the head runs it, once for the whole run: on the headless platform of stubs/Host, against the
    /// panel server stand-in, with its SQLite data in a folder of its own.
    /// </summary>
    static class TheApp
    {
        static Task started;

        public static MainThread Main { get; private set; }

        /// <summary>Starts the app once, and again (same device, same data) when it was closed.</summary>
        public static Task Start() => started != null && Main?.HasExited != true ? started : (started = StartApp());

        static async Task StartApp()
        {
            await Panel.Host;
            if (Main == null)
            {
                var data = Directory.CreateTempSubdirectory("scanner-tests").FullName;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
                Environment.SetEnvironmentVariable("SCANNER_DOCUMENTS", Path.Combine(data, "Documents"));
            }
            else
            {
                // On the device a closed app's process ends; here the closed app would still answer the title's "?".
                MessagingCenter.Unsubscribe<object, string>(Application.Current, Fenrorex.Mobile.Common.Controls.Title.HelpMessageName);
            }
            Main = HeadlessPlatform.Init();
            await Ui(() => HeadlessPlatform.LoadApplication(new App()));
        }

        public static IConfig Config => DependencyService.Get<IConfig>();

        public static MasterDetailPage Shell => (MasterDetailPage)Application.Current.MainPage;

        public static MainViewModel ShellViewModel => (MainViewModel)Shell.BindingContext;

        public static Task Ui(Action action) => Main.InvokeAsync(() => { action(); return Task.CompletedTask; });

        public static Task Ui(Func<Task> func) => Main.InvokeAsync(func);

        public static Task<T> Ui<T>(Func<T> func) => Main.InvokeAsync(() => Task.FromResult(func()));

        /// <summary>What the user sees on top: the top popup, else the top modal page, else the page of the detail.</summary>
        public static Page Top => (Page)PopupNavigation.Instance.PopupStack.LastOrDefault()
            ?? Shell.Navigation.ModalStack.LastOrDefault()
            ?? (Shell.Detail as NavigationPage)?.CurrentPage ?? Shell.Detail;

        /// <summary>Waits until the condition, checked on the main thread, holds.</summary>
        public static async Task Until(Func<bool> condition, int seconds = 20)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!await Ui(condition))
            {
                if (DateTime.Now > until)
                {
                    throw new TimeoutException($"Still waiting; on top: {await Ui(() => Describe(Top))}");
                }
                await Task.Delay(50);
            }
        }

        /// <summary>Waits until a page or popup whose binding context is T is on top, and gives that context.</summary>
        public static async Task<T> Shown<T>(int seconds = 20) where T : class
        {
            await Until(() => Top?.BindingContext is T, seconds);
            return await Ui(() => (T)Top.BindingContext);
        }

        /// <summary>Runs a bound command as a tap does, and waits until its view model is no longer busy.</summary>
        public static async Task Tap(ICommand command, object parameter = null, BaseViewModel busy = null)
        {
            await Ui(() => command.Execute(parameter));
            if (busy != null)
            {
                await Until(() => busy.IsNotBusy);
            }
        }

        /// <summary>A key of the scanner, sent as the head sends it: for the page shown in the detail.</summary>
        public static Task<bool> Key(string key) => Ui(() => BaseViewModel.SendKeyPress((Shell.Detail as NavigationPage)?.CurrentPage ?? Shell.Detail, key));

        /// <summary>Opens a page over the current one, as the app's own navigation does.</summary>
        public static Task Open(Page page) => Ui(() => Shell.Detail.Navigation.PushAsync(page));

        /// <summary>
        /// Closes every page and popup, then stands where the app is after both logins: the panel login and the
        /// user's login saved as the login forms save them, and the panel's data fetched as the settings page does.
        /// </summary>
        public static async Task SignIn(string user = "jan", string password = "jan123", int stock = 1)
        {
            await Start();
            var host = await Panel.Host;
            await Ui(() => Fenrorex.Mobile.Common.Settings.CloseAllPage());
            await Ui(() =>
            {
                Config.PanelName = host.PanelName;
                Config.PanelUser = "admin";
                Config.PanelPassword = "admin123";
                Config.User = user;
                Config.Password = password;
                Config.StockId = stock;
            });
            var settings = await Ui(() => new SettingsViewModel());
            await Ui(() => settings.ShopDataProc());
            await Ui(() => Fenrorex.Mobile.Common.Settings.CloseAllPage());
        }

        /// <summary>
        /// Runs the steps with the panel out of reach (a closed port on this machine): they end at the connection error
        /// that the app shows, which is closed; then the app points at the panel again.
        /// </summary>
        public static async Task Unreachable(Func<Task> steps)
        {
            var panel = await Ui(() => Config.PanelName);
            await Ui(() => Config.PanelName = "localhost:1");
            try
            {
                await steps();
                await Until(() => Top?.BindingContext is BaseMessageViewModel && !(Top.BindingContext is QuestionMessageViewModel));
                var error = await Ui(() => (BaseMessageViewModel)Top.BindingContext);
                Xunit.Assert.Equal(await Ui(() => ShellViewModel.LabelConnectionError), error.Title);
                await Tap(error.CancelCommand, null, error);
            }
            finally
            {
                await Ui(() => Config.PanelName = panel);
            }
        }

        /// <summary>The text of the labels that the page on top shows.</summary>
        public static Task<string> Shows() => Ui(() => string.Join("\n", Descendants<Label>(Top, true).Select(l => l.FormattedText?.ToString() ?? l.Text)));

        /// <summary>The elements of type T in the element and below it, with the title view of a page (only those shown, when visibleOnly).</summary>
        public static IEnumerable<T> Descendants<T>(Element element, bool visibleOnly = false) where T : Element
        {
            if (visibleOnly && element is VisualElement v && !v.IsVisible)
            {
                return Enumerable.Empty<T>();
            }
            var own = element is T t ? new[] { t } : new T[0];
            var title = element is Page page ? NavigationPage.GetTitleView(page) : null;
            return own.Concat(((IElementController)element).LogicalChildren.Concat(title == null ? new Element[0] : new[] { title }).SelectMany(c => Descendants<T>(c, visibleOnly)));
        }

        static string Describe(Page page) => page == null ? "nothing" : $"{page.GetType().Name} ({page.BindingContext?.GetType().Name})";
    }
}
