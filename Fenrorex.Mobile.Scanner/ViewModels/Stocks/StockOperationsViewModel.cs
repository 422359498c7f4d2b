/*
 * Backs a stock-operations menu for one document type chosen at construction. It exposes localized
 * labels carrying their function key, and commands for new, edit and verify, plus separate
 * issuance and acceptance verification for MM. Whether started by a command or by F1–F4, each
 * action first checks CanExecute and sets IsBusy. It then shows a help message through
 * MessageBox.Help, passing a callback. The callback builds the view model for the next page,
 * pushes that page onto detailPage's navigation stack, and clears IsBusy. The document type
 * selects the help identifiers and decides what F3 and F4 do.
 */
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Scanner.Views.Stocks;
using Xamarin.Essentials;
using static Fenrorex.Mobile.Common.Settings;
using Xamarin.Forms;
using Fenrorex.Mobile.Common.Localize;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    /// <summary>
    /// View Model operacji magazynowych
    /// </summary>
    public partial class StockOperationsViewModel : BaseScannerViewModel
    {
        private const string _ExceptionMsg = "Unknown document type: ";
        /// <summary>
        /// Fixed for the life of the view model; it drives the help ids, IsMm and function-key
        /// routing.
        /// </summary>
        private readonly StockDocumentTypes documentType;
        /// <summary>
        /// Each command is created on first access and then reused, so bindings always see the same
        /// instance.
        /// </summary>
        private CommandAsync newDocumentCommand;
        private CommandAsync editDocumentCommand;
        private CommandAsync verifyDocumentCommand;
        private CommandAsync verifyIssuanceCommand;
        private CommandAsync verifyAcceptanceCommand;

        /// <summary>
        /// Nowy dokument
        /// </summary>
        public string LabelNewDocument { get => Loc.ByKeyDefault("NowyDokument", "Nowy dokument") + FunctionKey(Keys.F1); }

        /// <summary>
        /// Edycja dokumentu
        /// </summary>
        public string LabelEditDocument { get => Loc.ByKeyDefault("EdycjaDokumentu", "Edycja dokumentu") + FunctionKey(Keys.F2); }

        /// <summary>
        /// Weryfikacja dokumentu
        /// </summary>
        public string LabelVerifyDocument { get => Loc.ByKeyDefault("WeryfikacjaDokumentu", "Weryfikacja dokumentu") + FunctionKey(Keys.F3); }

        /// <summary>
        /// Weryfikacja wydania
        /// </summary>
        public string LabelVerifyIssuance { get => Loc.ByKeyDefault("WeryfikacjaWydania", "Weryfikacja wydania") + FunctionKey(Keys.F3); }

        /// <summary>
        /// Weryfikacja przyjęcia
        /// </summary>
        public string LabelVerifyAcceptance { get => Loc.ByKeyDefault("WeryfikacjaPrzyjecia", "Weryfikacja przyjęcia") + FunctionKey(Keys.F4); }

        /// <summary>
        /// Czy jest ustawione MM?
        /// </summary>
        public bool IsMm { get => documentType == StockDocumentTypes.mm; }

        /// <summary>
        /// Recomputed on each read; for a type outside the six mapped ones these are empty strings.
        /// </summary>
        private string NewHelp { get => GetHelpMessageIdentForNew(documentType); }
        private string EditHelp { get => GetHelpMessageIdentForEdit(documentType); }
        private string VerifyHelp { get => GetHelpMessageIdentForVerify(documentType); }

        /// <summary>
        /// Nowy dokument
        /// </summary>
        public ICommand NewDocumentCommand { get => newDocumentCommand ?? (newDocumentCommand = new CommandAsync(NewDocumentProc, CanExecute)); }

        /// <summary>
        /// Edycja dokumentu
        /// </summary>
        public ICommand EditDocumentCommand { get => editDocumentCommand ?? (editDocumentCommand = new CommandAsync(EditDocumentProc, CanExecute)); }

        /// <summary>
        /// Weryfikacja dokumentu
        /// </summary>
        public ICommand VerifyDocumentCommand { get => verifyDocumentCommand ?? (verifyDocumentCommand = new CommandAsync(VerifyDocumentProc, CanExecute)); }

        /// <summary>
        /// Weryfikacja wydania
        /// </summary>
        public ICommand VerifyIssuanceCommand { get => verifyIssuanceCommand ?? (verifyIssuanceCommand = new CommandAsync(VerifyIssuanceProc, CanExecute)); }

        /// <summary>
        /// Weryfikacja przyjęcia
        /// </summary>
        public ICommand VerifyAcceptanceCommand { get => verifyAcceptanceCommand ?? (verifyAcceptanceCommand = new CommandAsync(VerifyAcceptanceProc, CanExecute)); }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="stockDocumentType">Typ dokumentu</param>
        public StockOperationsViewModel(StockDocumentTypes stockDocumentType) : this(stockDocumentType, DependencyService.Get<IConfig>())
        {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="stockDocumentType">Typ dokumentu</param>
        /// <param name="config">Konfiguracja</param>
        public StockOperationsViewModel(StockDocumentTypes stockDocumentType, IConfig config)
        {
            // Config is read by OnKeyPress to decide whether function keys act at all; the
            // one-argument constructor supplies it from DependencyService.
            Config = config;
            documentType = stockDocumentType;
        }

        /// <summary>
        /// Zwraca identyfikator pomocy dla operacji na dokumencie: Nowy dokument
        /// </summary>
        /// <param name="documentType">Typ dokumentu</param>
        /// <returns>Identyfikator pomocy</returns>
        public static string GetHelpMessageIdentForNew(StockDocumentTypes documentType)
        {
            // Six types map to their own help id; any other value falls to the default and gets an
            // empty string.
            switch (documentType)
            {
                case StockDocumentTypes.mm:
                    return HelpMessageIdents.MMNew;

                case StockDocumentTypes.pw:
                    return HelpMessageIdents.PWNew;

                case StockDocumentTypes.px:
                    return HelpMessageIdents.PXNew;

                case StockDocumentTypes.pz:
                    return HelpMessageIdents.PZNew;

                case StockDocumentTypes.rw:
                    return HelpMessageIdents.RWNew;

                case StockDocumentTypes.rx:
                    return HelpMessageIdents.RXNew;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Zwraca identyfikator pomocy dla operacji na dokumencie: Edycja dokumentu
        /// </summary>
        /// <param name="documentType">Typ dokumentu</param>
        /// <returns>Identyfikator pomocy</returns>
        public static string GetHelpMessageIdentForEdit(StockDocumentTypes documentType)
        {
            // Same six-way mapping as for new documents, using the edit ids.
            switch (documentType)
            {
                case StockDocumentTypes.mm:
                    return HelpMessageIdents.MMEdit;

                case StockDocumentTypes.pw:
                    return HelpMessageIdents.PWEdit;

                case StockDocumentTypes.px:
                    return HelpMessageIdents.PXEdit;

                case StockDocumentTypes.pz:
                    return HelpMessageIdents.PZEdit;

                case StockDocumentTypes.rw:
                    return HelpMessageIdents.RWEdit;

                case StockDocumentTypes.rx:
                    return HelpMessageIdents.RXEdit;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Zwraca identyfikator pomocy dla operacji na dokumencie: Weryfikacja dokumentu
        /// </summary>
        /// <param name="documentType">Typ dokumentu</param>
        /// <returns>Identyfikator pomocy</returns>
        public static string GetHelpMessageIdentForVerify(StockDocumentTypes documentType)
        {
            // For MM, plain verification uses the issuance help id, matching F3, which starts
            // issuance verification for MM.
            switch (documentType)
            {
                case StockDocumentTypes.mm:
                    return HelpMessageIdents.MMVerifyIssuance;

                case StockDocumentTypes.pw:
                    return HelpMessageIdents.PWVerify;

                case StockDocumentTypes.px:
                    return HelpMessageIdents.PXVerify;

                case StockDocumentTypes.pz:
                    return HelpMessageIdents.PZVerify;

                case StockDocumentTypes.rw:
                    return HelpMessageIdents.RWVerify;

                case StockDocumentTypes.rx:
                    return HelpMessageIdents.RXVerify;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Nowy dokument
        /// </summary>
        public async Task NewDocumentProc()
        {
            // Checked again here because OnKeyPress calls this method directly, bypassing the
            // command's own CanExecute.
            if (!CanExecute())
                return;

            // Stays true until the callback has pushed the next page, so a second action cannot
            // start while the help is open.
            IsBusy = true;

            // Navigation happens only in the callback, after the help message is dealt with.
            await Common.MessageBox.Help(NewHelp, NewDocumentCallBack);
        }

        /// <summary>
        /// Edycja dokumentu
        /// </summary>
        public async Task EditDocumentProc()
        {
            // Repeated check for the key path, as in NewDocumentProc.
            if (!CanExecute())
                return;

            IsBusy = true;

            await Common.MessageBox.Help(EditHelp, EditDocumentCallBack);
        }

        /// <summary>
        /// Weryfikacja dokumentu
        /// </summary>
        public async Task VerifyDocumentProc()
        {
            if (!CanExecute())
                return;

            // Cleared by VerifyDocumentCallBack once the verification page is pushed.
            IsBusy = true;

            await Common.MessageBox.Help(VerifyHelp, VerifyDocumentCallBack);
        }

        /// <summary>
        /// Weryfikacja wydania
        /// </summary>
        public async Task VerifyIssuanceProc()
        {
            if (!CanExecute())
                return;

            IsBusy = true;

            // Uses the fixed MM issuance id whatever documentType is, since this action only
            // exists for MM.
            await Common.MessageBox.Help(HelpMessageIdents.MMVerifyIssuance, VerifyIssuanceCallBack);
        }

        /// <summary>
        /// Weryfikacja przyjęcia
        /// </summary>
        public async Task VerifyAcceptanceProc()
        {
            if (!CanExecute())
                return;

            IsBusy = true;

            // Fixed MM acceptance id, paired with VerifyAcceptanceCallBack.
            await Common.MessageBox.Help(HelpMessageIdents.MMVerifyAcceptance, VerifyAcceptanceCallBack);
        }

        private async Task NewDocumentCallBack(CallBackTypes callBack)
        {
            // The created view model carries the same help id that was shown before navigating.
            var viewModel = CreateViewModel(NewHelp);
            viewModel.DocumentOperationType = DocumentOperationTypes.New;

            // IsBusy is cleared only after the push completes, so a failing push leaves it set.
            await detailPage.Navigation.PushAsync(new AddEditStockDocumentsPage()
            {
                BindingContext = viewModel
            }, WithAnimatePage);

            IsBusy = false;
        }

        private async Task EditDocumentCallBack(CallBackTypes callBack)
        {
            var viewModel = CreateViewModel(EditHelp);
            // Unlike the new-document path, the edit page starts with its document list open.
            viewModel.IsDocumentListOpen = true;
            viewModel.DocumentOperationType = DocumentOperationTypes.Edit;

            await detailPage.Navigation.PushAsync(new AddEditStockDocumentsPage()
            {
                BindingContext = viewModel
            }, WithAnimatePage);

            IsBusy = false;
        }

        private async Task VerifyDocumentCallBack(CallBackTypes callBack)
        {
            // Uses the menu's own document type and no DocumentWay, unlike the two MM variants
            // below.
            var viewModel = new VerifyStockDocumentsViewModel()
            {
                HelpId = VerifyHelp,
                DocumentTypeSet = documentType,
                DocumentOperationType = DocumentOperationTypes.Verify
            };

            await detailPage.Navigation.PushAsync(new VerifyStockDocumentsPage()
            {
                BindingContext = viewModel
            }, WithAnimatePage);

            IsBusy = false;
        }

        private async Task VerifyIssuanceCallBack(CallBackTypes callBack)
        {
            // Document type is forced to MM with the issuance direction, independent of the menu's
            // type.
            var viewModel = new VerifyStockDocumentsViewModel()
            {
                HelpId = HelpMessageIdents.MMVerifyIssuance,
                DocumentTypeSet = StockDocumentTypes.mm,
                DocumentWay = StockDocumentWay.Issuance,
                DocumentOperationType = DocumentOperationTypes.VerifyIssuance
            };

            await detailPage.Navigation.PushAsync(new VerifyStockDocumentsPage()
            {
                BindingContext = viewModel
            }, WithAnimatePage);

            IsBusy = false;
        }

        private async Task VerifyAcceptanceCallBack(CallBackTypes callBack)
        {
            // Same as issuance verification but with the acceptance direction and help id.
            var viewModel = new VerifyStockDocumentsViewModel()
            {
                HelpId = HelpMessageIdents.MMVerifyAcceptance,
                DocumentTypeSet = StockDocumentTypes.mm,
                DocumentWay = StockDocumentWay.Acceptance,
                DocumentOperationType = DocumentOperationTypes.VerifyAcceptance
            };

            await detailPage.Navigation.PushAsync(new VerifyStockDocumentsPage()
            {
                BindingContext = viewModel
            }, WithAnimatePage);

            IsBusy = false;
        }

        /// <inheritdoc/>
        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // When function keys are disabled in the config, no key starts an action, but the base
            // handler still runs.
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1) await NewDocumentProc();
                else if (e.Key == Keys.F2) await EditDocumentProc();
                else if (e.Key == Keys.F3)
                {
                    // For MM, F3 means issuance verification; for other types it is plain
                    // verification. F4 acts only for MM and is ignored otherwise.
                    if (documentType == StockDocumentTypes.mm) await VerifyIssuanceProc();
                    else await VerifyDocumentProc();
                }
                else if (e.Key == Keys.F4 && documentType == StockDocumentTypes.mm) await VerifyAcceptanceProc();
            }

            // The base handler runs after every key, including those handled above.
            await base.OnKeyPress(e);
        }
    }
}
