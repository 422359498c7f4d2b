/*
 * Backs a popup that offers three choices: take a photo, browse photos already taken, or close and
 * go back. Each choice, whether from a command or a function key, goes through
 * ActionOnPressButton, which closes the popup first and then hands the choice to the CallBack set
 * by the caller. Unless function keys are disabled in Config, F1 closes, F2 browses and F3 takes a
 * photo.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using Keys = Fenrorex.Mobile.Common.Events.Keys;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    public class VerifyOrderOptionsViewModel : BaseScannerViewModel
    {
        #region Public fields

        /// <summary>
        /// Set by the opener to receive the chosen option after the popup has closed; when it is
        /// null, any choice only closes the popup.
        /// </summary>
        public Func<VerifyOrderOptionsCallBackTypes, Task> CallBack;

        #endregion

        #region Commands

        private CommandAsync<Rg.Plugins.Popup.Pages.PopupPage> appearingCommand;
        private CommandAsync takePhotoCommand;
        private CommandAsync getPhotoCommand;
        private CommandAsync closeCommand;

        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync<Rg.Plugins.Popup.Pages.PopupPage>(AppearingProc, CanExecute));

        public ICommand TakePhotoCommand => takePhotoCommand ?? (takePhotoCommand = new CommandAsync(TakePhotoProc, CanExecuteTakePhoto));

        public ICommand GetPhotoCommand => getPhotoCommand ?? (getPhotoCommand = new CommandAsync(GetPhotoProc, CanExecute));

        public ICommand CloseCommand => closeCommand ?? (closeCommand = new CommandAsync(CloseProc, CanExecute));

        #endregion

        #region Labels

        public string LabelTakePhoto => $"{Loc.ByKeyDefault("ZrobZdjecieZweryfikowanychTowarow", "Zrób zdjęcie zweryfikowanych towarów")}{FunctionKey(Keys.F3)}";
        public string LabelGetPhoto => $"{Loc.ByKeyDefault("PrzejrzyjWykonaneZdjecia", "Przejrzyj wykonane zdjęcia")}{FunctionKey(Keys.F2)}";
        public string LabelClose => $"{Loc.ByKeyDefault("WrocDoDokumentu", "Wróć do dokumentu")}{FunctionKey(Keys.F1)}";

        #endregion

        #region Methods

        private bool CanExecuteTakePhoto()
        {
            // Besides the view model not being busy, the photo option needs a camera reported by
            // the media plugin.
            return IsNotBusy && CrossMedia.Current.IsCameraAvailable;
        }

        #endregion

        #region Action and call backs

        public async Task ActionOnPressButton(VerifyOrderOptionsCallBackTypes callbackType)
        {
            if (!CanExecute())
                return;

            // IsBusy is raised across both the popup close and the callback, and it is cleared
            // only after the callback returns.
            IsBusy = true;

            await PopupNavigation.Instance.PopAsync(Fenrorex.Mobile.Common.Settings.WithAnimatePage);
            if (CallBack != null)
                await CallBack(callbackType);

            IsBusy = false;
        }

        public async Task TakePhotoProc()
        {
            // Checked here as well because the F3 key calls this method directly rather than
            // through the command.
            if (!CanExecuteTakePhoto())
                return;

            await ActionOnPressButton(VerifyOrderOptionsCallBackTypes.TakePhoto);
        }

        public async Task GetPhotoProc()
        {
            await ActionOnPressButton(VerifyOrderOptionsCallBackTypes.GetPhoto);
        }

        protected async Task CloseProc()
        {
            await ActionOnPressButton(VerifyOrderOptionsCallBackTypes.Close);
        }
        #endregion

        #region On

        protected override async Task OnKeyPress(Fenrorex.Mobile.Common.Events.KeyFenrorexEventArgs e)
        {
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                    await CloseProc();
                else if (e.Key == Keys.F2)
                    await GetPhotoProc();
                else if (e.Key == Keys.F3)
                    await TakePhotoProc();
            }
            // The base handler still gets every key, including F1 to F3 after they were handled
            // above.
            await base.OnKeyPress(e);
        }

        async Task AppearingProc(ContentPage page)
        {
            Page = page;
            if (Page == null)
                return;

            // Focuses the element named Ok when the popup appears; with no page, nothing is
            // focused.
            await EntryFocus("Ok");
        }
        #endregion
    }
}
