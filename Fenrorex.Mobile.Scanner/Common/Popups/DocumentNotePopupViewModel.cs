/*
 * Backs a popup that shows a document's note and is closed with an OK button or F2. Closing does
 * not navigate by itself. It reports CallBackTypes.Ok to whoever set CallBack, and IsBusy stays
 * true while that callback runs. Every key press is still passed on to the base handler after the
 * F2 check.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.ViewModels;
using Fenrorex.Mobile.Scanner.ViewModels.Stocks;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    public class DocumentNotePopupViewModel : BaseScannerViewModel
    {
        #region Prywatne
        private DocumentModel workDocument = null;
        private ICommand documentNoteCloseCommand = null;
        #endregion

        #region Właściwości
        public string ButtonLabel => Loc.ByKeyDefault("OK", "OK") + FunctionKey(Keys.F2);

        public DocumentModel WorkDocument
        {
            get => workDocument;
            set => SetProperty(ref workDocument, value);
        }

        public ICommand DocumentNoteCloseCommand
        {
            get => documentNoteCloseCommand;
            set => SetProperty(ref documentNoteCloseCommand, value);
        }

        /// <summary>
        /// A public field rather than a property, so assigning it raises no change notification;
        /// the opener sets it to decide what OK does.
        /// </summary>
        public Func<CallBackTypes, Task> CallBack;
        #endregion

        #region Metody
        /// <summary>
        /// Virtual so derived popups can change the close behaviour; it does nothing when
        /// CanExecute is false, and nothing beyond toggling IsBusy when no callback is set.
        /// </summary>
        protected virtual async Task CloseDocumentNoteProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            if (CallBack != null)
            {
                await CallBack(CallBackTypes.Ok);
            }
            IsBusy = false;
        }
        #endregion

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            if (!Config.DisabledFunctionKeys)
            {
                if(e.Key == Keys.F2)
                {
                    await CloseDocumentNoteProc();
                }
            }

            // The base handler runs for every key, including F2 after the close procedure has
            // finished.
            await base.OnKeyPress(e);
        }
    }
}
