/*
 * Drives a popup listing extra actions for a stock document: settings, note, item correction,
 * closing, deleting and going back. Labels and visibility depend only on the document type and
 * operation type given to the constructor. Each button command and each function key F1 to F6 ends
 * in Close, which dismisses the popup and then passes the chosen option to CallBack, so the page
 * that opened the popup decides what the option does. When the popup appears, focus goes to its
 * Cancel button.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Commands = Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Scanner.Common;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public class DocumentOptionsViewModel : BaseScannerViewModel
    {
        private readonly StockDocumentTypes documentType;
        private readonly DocumentOperationTypes documentOperationType;

        /// <summary>
        /// Set by the opener before the popup is shown; it receives the chosen option after the
        /// popup has been popped. When null, choosing an option only closes the popup.
        /// </summary>
        public Func<DocumentOptionsCallBackTypes, Task> CallBack;

        public string LabelTitle
        {
            get
            {
                return Loc.ByKeyDefault("OpcjeDodatkowe", "Opcje dodatkowe");
            }
        }

        public string LabelSettings
        {
            get
            {
                // Each label ends with the hint for the function key that OnKeyPress maps to the
                // same action: F6 for settings, F5 for note, F4 for correction, F3 for close and
                // F2 for delete.
                return Loc.ByKeyDefault("UstawieniaDokumentu", "Ustawienia dokumentu") + FunctionKey(Keys.F6);
            }
        }

        public string LabelNote
        {
            get
            {
                return Loc.ByKeyDefault("NotatkaDoDokumentu", "Notatka do dokumentu") + FunctionKey(Keys.F5);
            }
        }

        public string LabelCorrect
        {
            get
            {
                return Loc.ByKeyDefault("KorygujDaneTowaru", "Koryguj dane towaru") + FunctionKey(Keys.F4);
            }
        }

        public string LabelCloseDoc
        {
            get
            {
                // VerifyAcceptance is tested first, so it wins over an MM document type.
                // VerifyIssuance or any MM document gets the in-transit wording.
                if (documentOperationType == DocumentOperationTypes.VerifyAcceptance)
                {
                    return Loc.ByKeyDefault("ZamknijDokumentZeStatusemPrzyjetyDoMagazynuDocelowego", "Zamknij dokument ze statusem przyjęty do magazynu docelowego") + FunctionKey(Keys.F3);
                }
                else if (documentOperationType == DocumentOperationTypes.VerifyIssuance || documentType == StockDocumentTypes.mm)
                {
                    return Loc.ByKeyDefault("ZamknijDokumentZeStatusemWDrodzeDoMagazynuDocelowego", "Zamknij dokument ze statusem w drodze do magazynu docelowego") + FunctionKey(Keys.F3);
                }
                else
                {
                    return Loc.ByKeyDefault("ZamknijDokument", "Zamknij dokument") + FunctionKey(Keys.F3);
                }
            }
        }

        public string LabelDeleteDoc
        {
            get
            {
                // Under VerifyAcceptance the F2 option is worded as a withdrawal to the source
                // warehouse, yet it still reports DeleteDoc to CallBack, so the opener must tell
                // the cases apart by operation type.
                if (documentOperationType == DocumentOperationTypes.VerifyAcceptance)
                {
                    return Loc.ByKeyDefault("ZamknijDokumentZeStatusemWycofanyDoMagazynuXrodlowego", "Zamknij dokument ze statusem wycofany do magazynu źródłowego") + FunctionKey(Keys.F2);
                }
                else
                {
                    return Loc.ByKeyDefault("UsunDokument", "Usuń dokument") + FunctionKey(Keys.F2);
                }
            }
        }

        public bool IsPriceVisible
        {
            get
            {
                // Shown only for PZ documents when the shop's panel settings enable the flag; this
                // walks Config.ShopData.result.panelSettings, so the shop data must be loaded
                // before the popup binds.
                return documentType == StockDocumentTypes.pz
                    && Config.ShopData.result.panelSettings.isKWSPEnabled;
            }
        }

        public bool IsVisibleSettings
        {
            get
            {
                // Settings are offered only for a new document or while editing, and
                // never for MM documents.
                return (documentOperationType == DocumentOperationTypes.New
                            || documentOperationType == DocumentOperationTypes.Edit)
                    && documentType != StockDocumentTypes.mm;
            }
        }

        public bool IsVisibleNote
        {
            get
            {
                return true;
            }
        }

        public bool IsVisibleCorrect
        {
            get
            {
                // Depends only on the operation being New or Edit; unlike settings, MM documents
                // still get the correction option.
                return documentOperationType == DocumentOperationTypes.New
                    || documentOperationType == DocumentOperationTypes.Edit;
            }
        }

        public bool IsVisibleCloseDoc
        {
            get
            {
                // Close and delete are offered only for an existing document. That is the complement of
                // the condition that shows the correction option.
                return documentOperationType != DocumentOperationTypes.New;
            }
        }

        public bool IsVisibleDeleteDoc
        {
            get
            {
                return documentOperationType != DocumentOperationTypes.New;
            }
        }

        private Commands.CommandAsync<Rg.Plugins.Popup.Pages.PopupPage> appearingCommand;
        /// <summary>
        /// Each command is created on first access and reused; all share CanExecute as their guard.
        /// </summary>
        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new Commands.CommandAsync<Rg.Plugins.Popup.Pages.PopupPage>(AppearingProc, CanExecute));

        private Commands.CommandAsync settingsCommand;
        public ICommand SettingsCommand => settingsCommand ?? (settingsCommand = new Commands.CommandAsync(SettingsProc, CanExecute));

        private Commands.CommandAsync noteCommand;
        public ICommand NoteCommand => noteCommand ?? (noteCommand = new Commands.CommandAsync(NoteProc, CanExecute));

        private Commands.CommandAsync correctCommand;
        public ICommand CorrectCommand => correctCommand ?? (correctCommand = new Commands.CommandAsync(CorrectProc, CanExecute));

        private Commands.CommandAsync closeDocCommand;
        public ICommand CloseDocCommand => closeDocCommand ?? (closeDocCommand = new Commands.CommandAsync(CloseDocProc, CanExecute));

        private Commands.CommandAsync deleteDocCommand;
        public ICommand DeleteDocCommand => deleteDocCommand ?? (deleteDocCommand = new Commands.CommandAsync(DeleteDocProc, CanExecute));

        private Commands.CommandAsync backCommand;
        public ICommand BackCommand => backCommand ?? (backCommand = new Commands.CommandAsync(BackProc, CanExecute));

        #region Constructor

        /// <summary>
        /// Both values are stored read-only, so every label and visibility property stays fixed for
        /// the life of the popup.
        /// </summary>
        public DocumentOptionsViewModel(StockDocumentTypes stockDocumentType, DocumentOperationTypes operationType)
        {
            documentType = stockDocumentType;
            documentOperationType = operationType;
        }

        #endregion

        #region Methods

        private async Task SettingsProc()
        {
            await Close(DocumentOptionsCallBackTypes.Settings);
        }

        private async Task NoteProc()
        {
            await Close(DocumentOptionsCallBackTypes.Note);
        }

        private async Task CorrectProc()
        {
            await Close(DocumentOptionsCallBackTypes.Correct);
        }

        private async Task CloseDocProc()
        {
            await Close(DocumentOptionsCallBackTypes.CloseDoc);
        }

        private async Task DeleteDocProc()
        {
            await Close(DocumentOptionsCallBackTypes.DeleteDoc);
        }

        private async Task BackProc()
        {
            await Close(DocumentOptionsCallBackTypes.Back);
        }

        private async Task Close(DocumentOptionsCallBackTypes value)
        {
            // Checked here because key presses call the Proc methods directly and skip the
            // command's own CanExecute check.
            if (!CanExecute())
            {
                return;
            }
            // IsBusy stays raised across the pop and the callback and is lowered only after
            // CallBack finishes.
            IsBusy = true;
            // The popup is removed first, so CallBack runs after this popup has left the
            // navigation stack.
            await PopupNavigation.Instance.PopAsync(Settings.WithAnimatePage);
            if (CallBack != null)
            {
                await CallBack(value);
            }
            IsBusy = false;
        }

        #endregion

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // With DisabledFunctionKeys set, no key is mapped here; either way the base handler
            // still receives every key afterwards. F1 maps to Back, which no label hints at.
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                {
                    await BackProc();
                }
                else if (e.Key == Keys.F2)
                {
                    await DeleteDocProc();
                }
                else if (e.Key == Keys.F3)
                {
                    await CloseDocProc();
                }
                else if (e.Key == Keys.F4)
                {
                    await CorrectProc();
                }
                else if (e.Key == Keys.F5)
                {
                    await NoteProc();
                }
                else if (e.Key == Keys.F6)
                {
                    await SettingsProc();
                }
            }
            await base.OnKeyPress(e);
        }

        private async Task AppearingProc(ContentPage page)
        {
            // The page is stored even when null, then the element named Cancel is looked up; a
            // missing page or button just skips focusing.
            Page = page;
            if (Page == null)
            {
                return;
            }
            Button button = page.FindByName<Button>("Cancel");
            if (button == null)
            {
                return;
            }

            // Focus is set on the UI thread, and any exception from it is swallowed so a failed
            // focus does not disturb the popup's appearing.
            try
            {
                await RunOnUIThread(() => { button.Focus(); });
            }
            catch (Exception)
            { }
        }
    }
}
