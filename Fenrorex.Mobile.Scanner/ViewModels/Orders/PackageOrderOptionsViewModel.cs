/*
 * Backs a popup of order packing options with five actions, each reachable through a bound command
 * or a function key from F1 to F5, and each label shows its localized text followed by that key.
 * Every action goes through ActionOnPressButton, which raises IsBusy, closes the popup and then
 * passes the chosen PackageOrderOptionsCallBackTypes value to CallBack, so the caller decides what
 * each choice does. The appearing command stores the page and moves focus to the entry named "Ok".
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Plugin.Media;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Plugin.SimpleAudioPlayer.Abstractions;
using Plugin.SimpleAudioPlayer;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Rg.Plugins.Popup.Pages;
using Fenrorex.Mobile.Common.Events;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    public class PackageOrderOptionsViewModel : BaseScannerViewModel

    {
        /// <summary>
        /// Set by whoever opens the popup and called after the popup has closed; if it is left
        /// null, any choice only closes the popup.
        /// </summary>
        public Func<PackageOrderOptionsCallBackTypes, Task> CallBack;

        /// <summary>
        /// Each label names the key that OnKeyPress maps to the same action, for example F5 for
        /// taking a photo, so changing a key here needs the matching change there.
        /// </summary>
        public string LabelTakePhoto =>
           Loc.ByKeyDefault("ZrobZdjecieSpakowanychTowarow", "Zrób zdjęcie spakowanych towarów")
           + FunctionKey(Keys.F5);
        public string LabelGetPhoto =>
            Loc.ByKeyDefault("PrzejrzyjWykonaneZdjecia", "Przejrzyj wykonane zdjęcia")
            + FunctionKey(Keys.F4);

        public string LabelMarkOrderAsPacked =>
            Loc.ByKeyDefault("OznaczCaleZamowienieJakoSpakowane", "Oznacz całe zamówienie jako spakowane")
            + FunctionKey(Keys.F3);

        public string LabelMarkOrderAsUnpacked =>
           Loc.ByKeyDefault("OznaczCaleZamowienieJakoNiespakowane", "Oznacz całe zamówienie jako niespakowane")
           + FunctionKey(Keys.F2);

        public string LabelClose =>
            Loc.ByKeyDefault("WrocDoDokumentu", "Wróć do dokumentu")
            + FunctionKey(Keys.F1);

        #region Commands

        /// <summary>
        /// Each command is created on first read and cached in its backing field, so bindings
        /// always get the same instance.
        /// </summary>
        private CommandAsync<PopupPage> appearingCommand;
        public ICommand AppearingCommand =>
            appearingCommand ??
            (appearingCommand = new CommandAsync<PopupPage>(AppearingProc, (o) => base.CanExecute(o)));

        private CommandAsync takePhotoCommand;
        /// <summary>
        /// Take photo has its own predicate, so the button is disabled when the media plugin
        /// reports no camera.
        /// </summary>
        public ICommand TakePhotoCommand =>
            takePhotoCommand ??
            (takePhotoCommand = new CommandAsync(TakePhotoProc, CanExecuteTakePhoto));

        private CommandAsync markAsPackedCommand;
        public ICommand MarkAsPackedCommand =>
            markAsPackedCommand ??
            (markAsPackedCommand = new CommandAsync(MarkAsPackedProc, CanExecute));

        private CommandAsync markAsUnpackedCommand;
        public ICommand MarkAsUnpackedCommand =>
            markAsUnpackedCommand ??
            (markAsUnpackedCommand = new CommandAsync(MarkAsUnpackedProc, CanExecute));


        private CommandAsync getPhotoCommand;
        public ICommand GetPhotoCommand =>
            getPhotoCommand ??
            (getPhotoCommand = new CommandAsync(GetPhotoProc, CanExecute));

        private CommandAsync closeCommand;
        public ICommand CloseCommand =>
            closeCommand ??
            (closeCommand = new CommandAsync(CloseProc, CanExecute));

        #endregion

        bool CanExecuteTakePhoto()
        {
            // True only when no work is in progress and a camera is available.
            return IsNotBusy && Plugin.Media.CrossMedia.Current.IsCameraAvailable;
        }

        public async Task ActionOnPressButton(PackageOrderOptionsCallBackTypes callbackType)
        {
            if (!CanExecute()) return;
            // IsBusy is raised before the popup is closed and the callback runs, so the busy check
            // in CanExecuteTakePhoto rejects a second take-photo press until both have finished.
            IsBusy = true;
            // The popup closes first, so the callback runs after the options popup is gone.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(Settings.WithAnimatePage);
            if (CallBack != null)
                await CallBack(callbackType);
            IsBusy = false;
        }

        public async Task TakePhotoProc()
        {
            // Checked again because pressing F5 calls this method directly and skips the command's
            // CanExecute predicate.
            if (!CanExecuteTakePhoto()) return;
            await ActionOnPressButton(PackageOrderOptionsCallBackTypes.TakePhoto);

        }

        public async Task MarkAsPackedProc()
        {
            await ActionOnPressButton(PackageOrderOptionsCallBackTypes.MarkAsPacked);
        }

        public async Task MarkAsUnpackedProc()
        {
            await ActionOnPressButton(PackageOrderOptionsCallBackTypes.MarkAsUnpacked);
        }

        public async Task GetPhotoProc()
        {
            await ActionOnPressButton(PackageOrderOptionsCallBackTypes.GetPhoto);
        }

        protected async Task CloseProc()
        {
            await ActionOnPressButton(PackageOrderOptionsCallBackTypes.Close);
        }

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // When function keys are disabled, no action runs, but the key still reaches the base
            // handler.
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                {
                    await CloseProc();
                }
                else if (e.Key == Keys.F2)
                {
                    await MarkAsUnpackedProc();
                }
                else if (e.Key == Keys.F3)
                {
                    await MarkAsPackedProc();
                }
                else if (e.Key == Keys.F4)
                {
                    await GetPhotoProc();
                }
                else if (e.Key == Keys.F5)
                {
                    await TakePhotoProc();
                }
            }

            // Every key reaches the base handler, including F1 to F5 after their action has
            // finished.
            await base.OnKeyPress(e);
        }

        private async Task AppearingProc(ContentPage page)
        {
            Page = page;
            // Page is assigned even when it is null; focusing happens only for a non-null page.
            if (Page == null) return;
            await EntryFocus("Ok");
        }
    }
}
