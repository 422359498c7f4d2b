/*
 * Shows a captured image, read from a file path, in a popup and lets the user send or reject it.
 * When the popup appears, the file at ImgPath is copied into a memory stream that backs the
 * displayed ImageSource, so ImgPath must be set first. Accepting closes the popup, passes the
 * file's bytes to CallbackOnAccept, and then deletes the file and releases the stream. Declining
 * deletes and releases first and then closes. F1 and F2 trigger decline and accept unless function
 * keys are disabled in the config.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    public class CameraPopupViewModel : BaseScannerViewModel, IDisposable
    {
        #region Prywatne
        private ImageSource imgSource;
        /// <summary>
        /// Kept for the popup's lifetime because the ImageSource factory returns this same stream;
        /// it is closed in Dispose.
        /// </summary>
        private MemoryStream fileMemoryStream = null;
        private CommandAsync appearingCommand;
        private CommandAsync acceptCommand;
        private CommandAsync declineCommand;
        #endregion

        #region Nazwy przycisków
        public string LabelDeclined => Loc.ByKeyDefault("Odrzuc", "Odrzuć") + FunctionKey(Keys.F1);
        public string LabelSend => Loc.ByKeyDefault("Wyslij", "Wyślij") + FunctionKey(Keys.F2);
        #endregion

        #region Właściwości
        public ImageSource ImgSource
        {
            get => imgSource;
            set => this.SetProperty(ref imgSource, value);
        }

        public string ImgPath { get; set; }

        /// <summary>
        /// Receives the whole image file as a byte array when the user accepts.
        /// </summary>
        public Func<Byte[], Task> CallbackOnAccept { get; set; }
        #endregion

        #region Pola komend

        #region AppearingCommand
        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync(AppearingProc, CanExecute));
        private async Task AppearingProc()
        {
            using FileStream fileImageStream = File.Open(ImgPath, FileMode.Open);
            fileMemoryStream = new MemoryStream();
            await fileImageStream.CopyToAsync(fileMemoryStream);
            // CopyToAsync leaves the position at the end, so the stream is rewound for the image
            // reader to start at the first byte.
            fileMemoryStream.Position = 0;

            // The factory returns the same stream instance on every call rather than reopening the
            // file.
            ImgSource = ImageSource.FromStream(() => fileMemoryStream);
        }
        #endregion


        #region AcceptCommand
        public ICommand AcceptCommand => acceptCommand ?? (acceptCommand = new CommandAsync(AcceptProc, CanExecute));
        private async Task AcceptProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;

            // The popup is closed before the callback is awaited, so the callback runs with the
            // popup already gone.
            await PopupNavigation.Instance.PopAsync(Settings.WithAnimatePage);
            if (CallbackOnAccept != null)
            {
                // Reads from the file on disk rather than the memory stream, so it must run before
                // Dispose deletes the file.
                await CallbackOnAccept(File.ReadAllBytes(ImgPath));
            }

            Dispose();
            IsBusy = false;
        }
        #endregion

        #region DeclineCommand
        public ICommand DeclineCommand => declineCommand ?? (declineCommand = new CommandAsync(DeclineProc, CanExecute));
        private async Task DeclineProc()
        {
            if (!CanExecute())
            {
                return;
            }
            
            // On decline, the file is deleted before the popup closes.
            Dispose();
            await PopupNavigation.Instance.PopAsync(Settings.WithAnimatePage);
        }
        #endregion

        #endregion

        /// <summary>
        /// Kasowanie pliku wraz z ViewModelem
        /// </summary>
        public void Dispose()
        {
            if (File.Exists(ImgPath))
            {
                File.Delete(ImgPath);
            }

            fileMemoryStream.Close();
            fileMemoryStream.Dispose();
        }

        /// <summary>
        /// F1 declines and F2 accepts; any other key, or every key when function keys are disabled,
        /// does nothing here.
        /// </summary>
        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                {
                    await DeclineProc();
                    return;
                }
                else if (e.Key == Keys.F2)
                {
                    await AcceptProc();
                    return;
                }
            }
        }
    }
}
