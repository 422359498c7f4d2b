/*
 * View model for a popup that asks how to finish a stock document: leave it open for editing,
 * close it, or delete or withdraw it. The document type and operation type passed to the
 * constructor decide the label texts and whether the save option shows. Each choice, whether from
 * a bound command or from F1, F2, F3 or Esc, goes through Close, which pops the popup and then
 * passes the chosen value to CallBack. The caller sets CallBack before the user picks; if it is
 * null the popup simply closes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Settings = Fenrorex.Mobile.Common.Settings;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public class SaveDocumentOptionsViewModel : BaseScannerViewModel
    {
        /// <summary>
        /// Set once in the constructor; all label and visibility properties read them, so the
        /// popup's texts stay fixed while it is shown.
        /// </summary>
        private readonly StockDocumentTypes documentType;
        private readonly DocumentOperationTypes documentOperationType;

        /// <summary>
        /// The option labels append the function key text for the key that OnKeyPress maps to the
        /// same action.
        /// </summary>
        public string LabelTitle => Loc.ByKeyDefault("ZsynchronizujDokumentZPanelemIOznaczGoJako", "Zsynchronizuj dokument z panelem i oznacz go jako") + ":";
        public string LabelSave => Loc.ByKeyDefault("DokumentOtwartyZMozliwosciaDalszejJegoEdycji", "Dokument otwarty z możliwością dalszej jego edycji") + FunctionKey(Keys.F3);
        /// <summary>
        /// In verify-acceptance mode, or for any type other than MM, closing means
        /// received at the target warehouse; only MM outside verification closes as in
        /// transit.
        /// </summary>
        public string LabelCloseDoc => documentOperationType == DocumentOperationTypes.VerifyAcceptance || documentType != StockDocumentTypes.mm
                ? Loc.ByKeyDefault("DokumentZamknietyZeStatusemPrzyjetyDoMagazynuDocelowego", "Dokument zamknięty ze statusem przyjęty do magazynu docelowego") + FunctionKey(Keys.F2)
                : Loc.ByKeyDefault("DokumentZamknietyZeStatusemWDrodzeDoMagazynuDocelowego", "Dokument zamknięty ze statusem w drodze do magazynu docelowego") + FunctionKey(Keys.F2);
        /// <summary>
        /// Both branches send DeleteDoc to the callback; only the wording differs, reading as a
        /// withdrawal to the source warehouse in verify-acceptance mode.
        /// </summary>
        public string LabelDeleteDoc => documentOperationType == DocumentOperationTypes.VerifyAcceptance
                ? Loc.ByKeyDefault("DokumentZamknietyZeStatusemWycofanyDoMagazynuXrodlowego", "Dokument zamknięty ze statusem wycofany do magazynu źródłowego") + FunctionKey(Keys.F1)
                : Loc.ByKeyDefault("DokumentUsuniety", "Dokument usunięty") + FunctionKey(Keys.F1);

        /// <summary>
        /// The save option is shown only for verify-acceptance and edit operations; close and
        /// delete are always shown.
        /// </summary>
        public bool IsVisibleSavDoc => documentOperationType == DocumentOperationTypes.VerifyAcceptance || documentOperationType == DocumentOperationTypes.Edit;
        public bool IsVisibleCloseDoc => true;
        public bool IsVisibleDeleteDoc => true;

        /// <summary>
        /// Public field assigned by whoever opens the popup; it is awaited after the popup has been
        /// popped.
        /// </summary>
        public Func<SaveDocumentOptionsCallBackTypes, Task> CallBack;

        private CommandAsync<PopupPage> appearingCommand;
        /// <summary>
        /// Each command is created on first access and then cached, and all of them share the
        /// CanExecute guard.
        /// </summary>
        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync<PopupPage>(AppearingProc, CanExecute));

        private CommandAsync saveCommand;
        public ICommand SaveCommand => saveCommand ?? (saveCommand = new CommandAsync(SeveProc, CanExecute));

        private CommandAsync closeDocCommand;
        public ICommand CloseDocCommand => closeDocCommand ?? (closeDocCommand = new CommandAsync(CloseDocProc, CanExecute));

        private CommandAsync deleteDocCommand;
        public ICommand DeleteDocCommand => deleteDocCommand ?? (deleteDocCommand = new CommandAsync(DeleteDocProc, CanExecute));

        private CommandAsync backCommand;
        public ICommand BackCommand => backCommand ?? (backCommand = new CommandAsync(BackProc, CanExecute));

        public SaveDocumentOptionsViewModel(StockDocumentTypes stockDocumentType, DocumentOperationTypes operationType)
        {
            documentType = stockDocumentType;
            documentOperationType = operationType;
        }

        private async Task SeveProc() => await Close(SaveDocumentOptionsCallBackTypes.SaveDoc);
        private async Task CloseDocProc() => await Close(SaveDocumentOptionsCallBackTypes.CloseDoc);
        private async Task DeleteDocProc() => await Close(SaveDocumentOptionsCallBackTypes.DeleteDoc);
        private async Task BackProc() => await Close(SaveDocumentOptionsCallBackTypes.Back);

        /// <summary>
        /// Returns early when CanExecute reports false. IsBusy stays true while the popup is popped
        /// and the callback runs, so the callback runs after the popup is gone from the navigation
        /// stack.
        /// </summary>
        private async Task Close(SaveDocumentOptionsCallBackTypes value)
        {
            if (!CanExecute())
                return;

            IsBusy = true;

            await PopupNavigation.Instance.PopAsync(Settings.WithAnimatePage);
            if (CallBack != null)
                await CallBack(value);

            IsBusy = false;
        }

        /// <summary>
        /// Each mapped key does nothing when Config.DisabledFunctionKeys is set; the base handler
        /// runs afterwards for every key, mapped or not.
        /// </summary>
        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            switch (e.Key)
            {
                case Keys.Esc:
                    if (!Config.DisabledFunctionKeys)
                        await BackProc();
                    break;

                case Keys.F1:
                    if (!Config.DisabledFunctionKeys)
                        await DeleteDocProc();
                    break;

                case Keys.F2:
                    if (!Config.DisabledFunctionKeys)
                        await CloseDocProc();
                    break;

                case Keys.F3:
                    if (!Config.DisabledFunctionKeys)
                        await SeveProc();
                    break;
            }

            await base.OnKeyPress(e);
        }

        /// <summary>
        /// Stores the page, then moves focus to the element named Cancel on the UI thread; any
        /// exception from focusing is swallowed so that appearing still completes.
        /// </summary>
        private async Task AppearingProc(ContentPage page)
        {
            Page = page;

            if (Page == null)
                return;

            var button = page.FindByName<Button>("Cancel");
            if (button == null)
                return;

            try
            {
                await RunOnUIThread(() =>
                {
                    button.Focus();
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
