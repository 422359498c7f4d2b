/*
 * Backs the about screen with localized captions, a short app description, the device id and OS
 * version, and a command that opens the panel's website in the system browser. Every property is
 * computed on each read, so a caption reflects the language in effect when the view reads it.
 */
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// App version, supported systems and the facts of this device.
    /// </summary>
    public class AboutViewModel : BaseScannerViewModel
    {
        #region Labels
        public string LabelTitle => Loc.ByKeyDefault("OAplikacji", "O aplikacji");
        public string LabelAppTitle => Loc.ByKeyDefault("Aplikacja", "Aplikacja");
        public string LabelAppName => Loc.ByKeyDefault("GarveRelScanner", "GarveRel Scanner");
        public string LabelAppVersion => Loc.ByKeyDefault("Wersja", "Wersja");
        public string LabelCopyright => Loc.ByKeyDefault("Copyright", "Copyright ©");
        public string LabelAppAuthor => Loc.ByKeyDefault("GarveRel", "GarveRel");
        public string LabelSeeWebsite => Loc.ByKeyDefault("ZobaczStroneInternetowa", "Zobacz stronę internetową");
        public string LabelSystemTitle => Loc.ByKeyDefault("ObslugiwaneSystemy", "Obsługiwane systemy");
        public string LabelMicrosoftOS => "Windows";
        /// <summary>
        /// Windows and iOS share the same localized value. Android's minimum version below is a
        /// fixed string that never goes through Loc.
        /// </summary>
        public string LabelMicrosoftOSValue => Loc.ByKeyDefault("Niewspierany", "Niewspierany");
        public string LabelGoogleOS => "Android";
        public string LabelGoogleOSValue => "5.0+";
        public string LabelAppleOS => "iOS";
        public string LabelAppleOSValue => Loc.ByKeyDefault("Niewspierany", "Niewspierany");
        public string LabelDeviceTitle => Loc.ByKeyDefault("Urzadzenie", "Urządzenie");
        public string LabelDeviceId => Loc.ByKeyDefault("IdentyfikatorUrzadzenia", "Identyfikator urządzenia");
        public string LabelSystemVersion => Loc.ByKeyDefault("WersjaSystemu", "Wersja systemu");
        public string LabelCompilation => Loc.ByKeyDefault("Kompilacja", "Kompilacja");
        public string LabelThanks => Loc.ByKeyDefault("Podziekowania", "Podziękowania");
        #endregion Labels

        public string Description => Loc.ByKeyDefault("OpisAplikacji", "Aplikacja do obsługi magazynu sklepu GarveRel Shop.");

        public string DeviceId => Fenrorex.Mobile.Common.Device.Id;

        /// <summary>
        /// Only the major component of the parsed OS version. SystemVersion below is the platform's
        /// full version text.
        /// </summary>
        public string MajorSystemVersion => DeviceInfo.Version.Major.ToString();

        public string SystemVersion => DeviceInfo.VersionString;

        private CommandAsync openWebCommand;
        /// <summary>
        /// Created on first read and reused after that; the base CanExecute decides whether it may
        /// run.
        /// </summary>
        public ICommand OpenWebCommand => openWebCommand ?? (openWebCommand = new CommandAsync(OpenWebProc, CanExecute));

        private async Task OpenWebProc()
        {
            // The panel name from Config becomes the host of an https address, which Launcher
            // hands to the device's browser.
            await Launcher.OpenAsync(new Uri($"https://{Config.PanelName}"));
        }
    }
}
