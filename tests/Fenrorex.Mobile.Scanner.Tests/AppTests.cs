/*
 * Runs two checks against the running app through the TheApp helpers. The first writes settings to
 * the live config, then reads them back through a fresh AppConfig over a new DbHelper. The second
 * stacks a page, a modal and a popup, each bound to its own KeyViewModel. It presses a key,
 * removes the top layer and presses again, so each layer in turn is on top when a key arrives.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Sql;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Fenrorex.Mobile.Scanner.Tests
{
    /// <summary>What every job rests on in the app: its config and the way keys reach the screen on top.</summary>
    public class AppTests
    {
        /// <summary>
        /// Records every key its OnKeyPress receives, so a test can tell which of several stacked
        /// view models a key reached.
        /// </summary>
        class KeyViewModel : BaseViewModel
        {
            public readonly List<Keys> Pressed = new List<Keys>();

            protected override Task OnKeyPress(KeyFenrorexEventArgs e)
            {
                Pressed.Add(e.Key);
                return Task.CompletedTask;
            }
        }

        [Fact]
        public async Task ConfigSurvivesARestart()
        {
            await TheApp.Start();
            await TheApp.Ui(() =>
            {
                TheApp.Config.AutoLogoutMinutes = 7;
                TheApp.Config.HidePackageList = true;
            });

            // A new AppConfig over a new DbHelper reads from the database rather than from
            // TheApp.Config, so the asserts see only what was stored.
            var restarted = await TheApp.Ui(() => new AppConfig(new DbHelper()));
            Assert.Equal(7, restarted.AutoLogoutMinutes);
            Assert.True(restarted.HidePackageList);
        }

        [Fact]
        public async Task KeyPressReachesOnlyTheViewModelOnTop()
        {
            await TheApp.Start();
            // Closing all pages first keeps pages left by earlier tests from sitting on top of the
            // ones pushed here.
            await TheApp.Ui(() => Fenrorex.Mobile.Common.Settings.CloseAllPage());
            KeyViewModel page = new KeyViewModel(), modal = new KeyViewModel(), popup = new KeyViewModel();
            await TheApp.Open(new ContentPage { BindingContext = page });
            await TheApp.Ui(() => TheApp.Shell.Navigation.PushModalAsync(new ContentPage { BindingContext = modal }));
            await TheApp.Ui(() => PopupNavigation.Instance.PushAsync(new PopupPage { BindingContext = popup }, false));

            // The popup is on top here, so F2 must reach only its view model; the lower-case "f2"
            // is expected to map to Keys.F2.
            Assert.True(await TheApp.Key("f2"));
            await TheApp.Ui(() => PopupNavigation.Instance.PopAsync(false));
            Assert.True(await TheApp.Key("F3"));
            await TheApp.Ui(() => TheApp.Shell.Navigation.PopModalAsync());
            // An unknown key name makes Key return false and reaches no view model, so the page's
            // list ends up holding only Home.
            Assert.False(await TheApp.Key("NoSuchKey"));
            Assert.True(await TheApp.Key("Home"));

            // The page's list is waited on before the lists are compared, so the asserts don't run
            // before its handler has recorded Home.
            await TheApp.Until(() => page.Pressed.Count > 0);
            Assert.Equal(new[] { Keys.F2 }, popup.Pressed);
            Assert.Equal(new[] { Keys.F3 }, modal.Pressed);
            Assert.Equal(new[] { Keys.Home }, page.Pressed);
        }
    }
}
