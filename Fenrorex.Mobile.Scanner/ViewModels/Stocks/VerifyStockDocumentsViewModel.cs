/*
 * Drives the screen where a scanner user checks a stock document against its product lines,
 * scanning each product and quantity until the whole document is verified. When the page appears
 * the document list loads. Once a document's products are fetched, a StocksVerifyHelper is built
 * for it, and the user is offered any previously saved progress. Each scan goes through the
 * helper, and its outcome decides whether to ask for the next product, show an error popup, or
 * send the verification to the server. The stop, delete and reject paths keep IsBusy set while a
 * popup is open; the popup's callback clears it.
 */
using System;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.ViewModels.Orders;
using Fenrorex.Mobile.Scanner.Views.Stocks;
using Rg.Plugins.Popup.Extensions;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public class VerifyStockDocumentsViewModel : BaseStockViewModel
    {
        /// <summary>
        /// Written only through DocumentTypeSet and read through DocumentType. Until it is set it
        /// holds the enum's default value, and every label switch below branches on it.
        /// </summary>
        private StockDocumentTypes documentType;

        /// <summary>
        /// Only the mm type gets the transfer title; every other value falls through to the
        /// delivery title.
        /// </summary>
        public string LabelTitle
        {
            get
            {
                switch (DocumentType)
                {
                    case StockDocumentTypes.mm:
                        return LabelTitleTransfer;
                    default:
                        return LabelTitleDelivery;
                }
            }
        }

        public string LabelTitleTransfer => Loc.ByKeyDefault("WeryfikujPrzesuniecie", "Weryfikuj przesunięcie");
        public string LabelTitleDelivery => Loc.ByKeyDefault("WeryfikujDostawe", "Weryfikuj dostawę");

        public string LabelDocumentNumber
        {
            get
            {
                switch (DocumentType)
                {
                    case StockDocumentTypes.mm:
                        // For mm the label also depends on the operation: only VerifyAcceptance
                        // shows the number/identifier label, and any other operation shows the
                        // document-code label used for non-mm types.
                        return DocumentOperationType == DocumentOperationTypes.VerifyAcceptance ? LabelMMIdBig : LabelPZIdBig;
                    default:
                        return LabelPZIdBig;
                }
            }
        }

        public string LabelDocumentIdSmall
        {
            get
            {
               switch (DocumentType)
                {
                    case StockDocumentTypes.mm:
                        return DocumentOperationType == DocumentOperationTypes.VerifyAcceptance ? LabelMMIdSmall : LabelPZIdSmall;
                    default:
                        return LabelPZIdSmall;
                }
            }
        }

        public string LabelMMIdBig => Loc.ByKeyDefault("NumerIdentyfikatorDokumentu", "Numer/Identyfikator dokumentu");
        public string LabelMMIdSmall => Loc.ByKeyDefault("NumerID", "Numer/Id");

        public string LabelPZIdBig => Loc.ByKeyDefault("KodDokumentu", "Kod Dokumentu");
        /// <summary>
        /// The big and small code labels resolve the same key and default, so for non-mm documents
        /// both number labels show identical text.
        /// </summary>
        public string LabelPZIdSmall => Loc.ByKeyDefault("KodDokumentu", "Kod Dokumentu");

        public string LabelDocumentListEmpty
        {
            get
            {
                switch (DocumentType)
                {
                      case StockDocumentTypes.mm:
                        return LabelTransferEmpty;
                    default:
                        return LabelDeliveryEmpty;
                }
            }
        }

        public string LabelTransferEmpty => Loc.ByKeyDefault("BrakOtwartychDokumentowDlaPodanychKryteriow", "Brak otwartych dokumentów dla podanych kryteriów");
        /// <summary>
        /// Both branches of LabelDocumentListEmpty resolve the same key and default, so the message
        /// does not change with the document type.
        /// </summary>
        public string LabelDeliveryEmpty => Loc.ByKeyDefault("BrakOtwartychDokumentowDlaPodanychKryteriow", "Brak otwartych dokumentów dla podanych kryteriów");

        public string LabelQuantityToLess(string productId)
        {
            // The product id fills the {0} placeholder of the localized template, and a period is
            // appended after formatting.
            return Loc.ByKeyDefault("ZostalaPodanaZbytMalaLiczbaSztukDlaTowaruOKodzieX", "Została podana zbyt mała liczba sztuk dla towaru o kodzie {0}", productId) + ".";
        }

        public string LabelQuantityTooLarge(string productId)
        {
            return Loc.ByKeyDefault("PodanaLiczbaPrzekraczaLiczbeTowaruOKodzieXWDokumencieMagazynowym", "Podana liczba przekracza liczbę towaru o kodzie {0} w dokumencie magazynowym", productId) + ".";
        }

        /// <summary>
        /// Two localized sentences, with a question mark after the first and a blank line (two
        /// newlines) between them.
        /// </summary>
        public string LabelStopQuestion => 
            Loc.ByKeyDefault("CzyNaPewnoChceszPrzerwacTeOperacje", "Czy na pewno chcesz przerwać tę operację") + "? " +
            Environment.NewLine + Environment.NewLine +
            Loc.ByKeyDefault("JejDotychczasowyStanZostanieZapisanyIBedzieMoznaGoPrzywrocicBadxUsunacPrzedPonownaEdycjaTegoDokumentu", "Jej dotychczasowy stan zostanie zapisany i będzie można go przywrócić bądź usunąć przed ponowną edycją tego dokumentu") + ".";

        public string LabelRecoverQuestion => Loc.ByKeyDefault("PrzywracanieDokumentu", "Przywracanie dokumentu");
        public string LabelVerifyIsSave => Loc.ByKeyDefault("ZwrocUwageZePoprzedniaWeryfikacjaDokumentuNieZostalaJeszczeUkonczona",
            "Zwróć uwagę, że poprzednia weryfikacja dokumentu nie została jeszcze ukończona") + ".";

        /// <summary>
        /// Starts with two newlines because ChangeDocumentIdCallBack appends it directly after
        /// LabelVerifyIsSave in one message box.
        /// </summary>
        public string LabelAskContinue => Environment.NewLine + Environment.NewLine +
            Loc.ByKeyDefault("CzyChceszPrzywrocicPoprzednioZapisanyStan", "Czy chcesz przywrócić poprzednio zapisany stan") + "?";

        public override StockDocumentTypes DocumentType => documentType;

        /// <summary>
        /// Write-only setter, so the document type can be assigned while the overridden
        /// DocumentType stays read-only.
        /// </summary>
        public StockDocumentTypes DocumentTypeSet
        {
            set => documentType = value;

        }

        /// <summary>
        /// Held as a string because it is edited as text. NextProduct and OpenNextDocument reset it
        /// to "1", and ChangeProductProc parses it only when a scan is submitted.
        /// </summary>
        private string productCount = "1";

        public string ProductCount
        {
            get => productCount;
            set => SetProperty(ref productCount, value);
        }

        /// <summary>
        /// Replaced for each document in GetDocumentProductListEnd and set to null when leaving a
        /// document, which is why several callbacks test it before use.
        /// </summary>
        private StocksVerifyHelper helper;

        public StocksVerifyHelper Helper
        {
            get => helper;
            set => SetProperty(ref helper, value);
        }

        /// <summary>
        /// Gates StopDocumentVerifyCanExecute, and stops AppearingProc from reloading the list
        /// while a document is being verified. NextProduct sets it true and OpenNextDocument sets
        /// it false.
        /// </summary>
        private bool isVerificationOpen;

        public bool IsVerificationOpen
        {
            get => isVerificationOpen;
            set => SetProperty(ref isVerificationOpen, value);
        }

        private CommandAsync<ContentPage> appearingCommand;

        /// <summary>
        /// Each command is created on first read and then cached, so bindings always receive the
        /// same instance.
        /// </summary>
        public ICommand AppearingCommand => appearingCommand ??
                                            (appearingCommand =
                                                new CommandAsync<ContentPage>(AppearingProc, CanExecute));

        private CommandAsync stopDocumentVerifyCommand;
        public ICommand StopDocumentVerifyCommand => stopDocumentVerifyCommand ??
                                                     (stopDocumentVerifyCommand =
                                                         new CommandAsync(StopDocumentVerifyProc, StopDocumentVerifyCanExecute));

        private CommandAsync changeProductCommand;

        public ICommand ChangeProductCommand => changeProductCommand ??
                                                (changeProductCommand =
                                                    new CommandAsync(ChangeProductProc, CanExecute));


        /// <summary>
        /// Moves to the next document in the list after a result is shown, wrapping to the start.
        /// </summary>
        protected override async Task DocumentResultNextProc()
        {
            if (!DocumentResultNextCanExecute())
                return;

            // The index must be taken before DocumentId is cleared below. If the id is not in the
            // list, docIndex is -1.
            var docIndex = DocumentList.IndexOf(DocumentList.FirstOrDefault(doc => doc.id.ToString() == DocumentId));

            Helper = null;
            ProductId = string.Empty;
            DocumentId = string.Empty;
            OriginalDocument = null;
            // The handler is detached before the reference is dropped, so the old document no
            // longer raises changes into this view model.
            if (WorkDocument != null)
                WorkDocument.PropertyChanged -= WorkDocument_PropertyChanged;
            WorkDocument = null;
            IsDocumentListOpen = false;
            IsDocumentResultCloseVisible = true;
            IsResultVisible = false;

            // Wraps around: with three documents and docIndex 2, Count equals 3, so the first one
            // is chosen. A docIndex of -1 picks index 0.
            SelectedDocument = DocumentList.Count == docIndex + 1 ? DocumentList.First() : DocumentList[docIndex + 1];

            await NextProduct();
        }

        /// <summary>
        /// Leaves the result view, returns to document entry and reloads the document list.
        /// </summary>
        protected override async Task DocumentResultBackProc()
        {
            if (!DocumentResultBackCanExecute())
                return;

            Helper = null;

            DocumentId = string.Empty;
            DocumentNumber = string.Empty;
            await OpenNextDocument();
            IsResultVisible = false;
            IsDocumentResultCloseVisible = true;
            await GetDocumentListProc();
        }

        public bool StopDocumentVerifyCanExecute()
        {
            return IsNotBusy && IsVerificationOpen;
        }

        /// <summary>
        /// The page is stored on every appearance. If verification is already open, for example
        /// when coming back from a popup, the list is not reloaded and the scan in progress is
        /// kept.
        /// </summary>
        public async Task AppearingProc(ContentPage page)
        {
            Page = page;

            if (Page == null)
                return;

            if (IsVerificationOpen)
                return;

            IsDocumentListOpen = true;
            await GetDocumentListProc();
        }
        

        /// <summary>
        /// IsBusy is raised before the question is shown. RejectMmDocumentCallBack lowers it
        /// whichever button is pressed.
        /// </summary>
        private async Task RejectMmDocumentProc()
        {
            if (!StopDocumentVerifyCanExecute())
                return;
            IsBusy = true;
            var msg = LabelRejectDocumentQuestion + Environment.NewLine + Environment.NewLine +
                      LabelRejectDocumentQuestionEnd(WorkDocument.StockSourceName);
            await MessageBox.Show(LabelQuestion, msg, MessageBoxTypes.Question, RejectMmDocumentCallBack);
        }

        /// <summary>
        /// Opens a new session from the stored credentials on each call. int.Parse throws if
        /// DocumentId is not numeric, and the caller's catch handles that. Returns true only when
        /// IsError reports no errors.
        /// </summary>
        private async Task<bool> RejectMmDocumentRaw()
        {
            var stocksDocumentsApi = new StocksDocumentsApi(new Fenrorex.Mobile.Common.Services.Session(Config.User,
                Config.Password, Config.PanelName));

            var rejectMmDocumentRequest = new RejectMmDocumentRequest
            {
                @params =
                    new RejectMmDocumentParams {id = int.Parse(DocumentId)}
            };
            var rejectMmDocumentResponse = await stocksDocumentsApi.RejectMmDocument(rejectMmDocumentRequest);
            return !await IsError(rejectMmDocumentResponse.errors);
        }

        private async Task RejectMmDocumentCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
            {
                try
                {
                    IsBusy = true;

                    // Only an mm document in the acceptance direction is rejected on the server.
                    // For any other combination only the local saved progress is discarded. If the
                    // server reports an error, the method returns before showing a result, and
                    // finally still clears IsBusy.
                    if ((DocumentType == StockDocumentTypes.mm) &&
                        (DocumentWay == StockDocumentWay.Acceptance))
                    {
                        var mmRejectResult = await RejectMmDocumentRaw();
                        if (!mmRejectResult)
                            return;
                    }

                    if (Helper != null)
                        await Helper.DeleteVerifySave();

                    SoundHelper.Play(SoundType.Success);
                    IsBusy = false;
                    DocumentResultMessage = LabelDocumentWasRejected(DocumentId, WorkDocument.StockSourceName);
                    // The close button is hidden on the rejection result, leaving only the back
                    // and next actions.
                    IsDocumentResultCloseVisible = false;
                    IsResultVisible = true;
                }
                catch (Exception e)
                {
                    // The inner exception's message is preferred because it usually names the real
                    // cause. It is both logged and shown.
                    await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                    await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error);
                }
                finally
                {
                    IsBusy = false;
                }
            }
            else
                IsBusy = false;
        }

        /// <summary>
        /// The verification date comes from session.ServerTime rather than the device clock, and
        /// the verifying user is stored by short name.
        /// </summary>
        private async Task<bool> SendTransferVerifyRaw()
        {
            var session = new Fenrorex.Mobile.Common.Services.Session(Config.User, Config.Password, Config.PanelName);
            var stocksDocumentsApi = new StocksDocumentsApi(session);
            var updateDocumentRequest = new UpdateDocumentRequest
            {
                @params = new UpdateDocumentParams
                {
                    stockDocumentId = int.Parse(DocumentId),
                    stockDocumentType = DocumentType,
                    verificationDate = await session.ServerTime(),
                    verificationUser = Config.UserShortName
                }
            };
            var updateDocumentResponse = await stocksDocumentsApi.UpdateDocument(updateDocumentRequest);
            return !await IsError(updateDocumentResponse.errors);
        }

        /// <summary>
        /// Reached from Verify on NextOrder, from VerifySaveCallBack when nothing is left to check,
        /// and through the helper's AllProductsProcessingDelegate. With no DocumentId it does
        /// nothing.
        /// </summary>
        private async Task SendTransferVerify()
        {
            if (string.IsNullOrEmpty(DocumentId))
                return;

            try
            {
                IsBusy = true;
                // The server update must succeed before the local save is deleted, so a failed
                // send keeps the progress for a later retry.
                if (!await SendTransferVerifyRaw())
                    return;
                if (Helper != null)
                    await Helper.DeleteVerifySave();
                SoundHelper.Play(SoundType.Success);
                IsBusy = false;
                DocumentResultMessage = LabelDocumentWasVeryfied(DocumentId);
                IsResultVisible = true;

            }
            catch (Exception e)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error);

            }
            finally
            {
                IsBusy = false;
            }
        }


        /// <summary>
        /// Opens the save-options popup. IsBusy stays true until SaveDocumentOptionsCallBack clears
        /// it.
        /// </summary>
        private async Task StopDocumentVerifyProc()
        {
            if (!StopDocumentVerifyCanExecute())
                return;

            IsBusy = true;
            var model = new SaveDocumentOptionsViewModel(DocumentType, DocumentOperationType)
            {
                CallBack = SaveDocumentOptionsCallBack
            };

            var view = new Views.Stocks.SaveDocumentOptionsPage { BindingContext = model };
            await PopupNavigation.Instance.PushAsync(view, Settings.WithAnimatePage);
        }

        /// <summary>
        /// CloseDoc closes the document. DeleteDoc is routed through DocumentOptionsCallBack so the
        /// mm acceptance reject rule applies there too. Any other choice only clears IsBusy.
        /// </summary>
        protected async Task SaveDocumentOptionsCallBack(SaveDocumentOptionsCallBackTypes callBack)
        {
            IsBusy = false;

            if (callBack == SaveDocumentOptionsCallBackTypes.CloseDoc)
                await CloseDocumentProc(false);
            else if (callBack == SaveDocumentOptionsCallBackTypes.DeleteDoc)
                await DocumentOptionsCallBack(DocumentOptionsCallBackTypes.DeleteDoc);

        }


        /// <summary>
        /// On Ok it takes the Cancel branch of ChangeDocumentIdCallBack, which returns to document
        /// entry, and then reloads the list.
        /// </summary>
        private async Task StopDocumentVerifyCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
            {
                await ChangeDocumentIdCallBack(CallBackTypes.Cancel);
                await GetDocumentListProc();
            }
        }

        protected override async Task ChangeProductProc()
        {
            if (!CanExecute())
                return;

            // Text that cannot be parsed as a decimal counts as 0: "3" becomes 3, and "abc"
            // becomes 0, which the helper then judges like any other quantity. Parsing follows the
            // current culture.
            var quantity = decimal.TryParse(ProductCount, out var parsed) ? parsed : 0;
            var result = await Helper.Verify(ProductId, quantity);
            await Verify(result);
        }

        protected override object GetHelper() => Helper;

        /// <summary>
        /// Ok with a saved state asks whether to restore it, and Ok without one goes straight to
        /// scanning. Any other answer drops the helper and returns to document entry. IsBusy is
        /// cleared in every case.
        /// </summary>
        private async Task ChangeDocumentIdCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
            {
                if ((Helper != null) && await Helper.CheckVerifySave())
                {
                    await MessageBox.Show(LabelRecoverQuestion, LabelVerifyIsSave + LabelAskContinue,
                        MessageBoxTypes.Question, VerifySaveCallBack);
                }
                else
                    await NextProduct();
            }
            else
            {
                Helper = null;
                DocumentId = string.Empty;
                DocumentNumber = string.Empty;
                await OpenNextDocument();
            }

            IsBusy = false;
        }

        /// <summary>
        /// Ok restores the saved verification order, and any other answer deletes the save. If the
        /// restored state leaves nothing to verify, the document is sent at once instead of asking
        /// for another product.
        /// </summary>
        private async Task VerifySaveCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
                Helper.RestoreVerifyOrder();
            else
                await Helper.DeleteVerifySave();

            if (Helper.IsSomethingToVerify())
                await NextProduct();
            else
                await SendTransferVerify();

            OnPropertyChanged(nameof(Helper));
        }

        /// <summary>
        /// After an unknown product, only the product field is cleared and focused; the entered
        /// quantity is kept.
        /// </summary>
        private async Task BackToProductCallBack(CallBackTypes callBack)
        {
            ProductId = string.Empty;
            IsVerificationOpen = true;
            await EntryFocus("ProductId");
        }

        /// <summary>
        /// After a quantity error the product stays and focus returns to the quantity field for
        /// correction.
        /// </summary>
        private async Task BackToQuantityCallBack(CallBackTypes callBack)
        {
            IsVerificationOpen = true;
            await EntryFocus("ProductCount");
        }

        /// <summary>
        /// Switches to document selection: it clears the scan fields, closes verification, opens
        /// the list and focuses the document id entry.
        /// </summary>
        private async Task OpenNextDocument()
        {
            ProductId = string.Empty;
            ProductCount = "1";
            IsVerificationOpen = false;
            IsDocumentListOpen = true;
            await EntryFocus("DocumentId");
        }

        /// <summary>
        /// Switches to product scanning: it clears the scan fields, opens verification and focuses
        /// the product entry.
        /// </summary>
        private async Task NextProduct()
        {
            ProductId = string.Empty;
            ProductCount = "1";
            IsVerificationOpen = true;
            IsDocumentListOpen = false;
            await EntryFocus("ProductId");
        }

        /// <summary>
        /// Runs after the document's products are loaded. The helper is initialised before being
        /// wired up, and its delegates let it start sending or move to the next product by itself.
        /// </summary>
        protected override async Task GetDocumentProductListEnd()
        {
            Helper = new StocksVerifyHelper(
                DocumentId,
                ProductDocuments,
                HelpId,
                OrdersHelper.ConvertType(DocumentType, DocumentWay));
            await Helper.Init();
            Helper.OrderHelperChanged += Helper_StocksVerifyHelperChanged;
            Helper.AllProductsProcessingDelegate = SendTransferVerify;
            Helper.NextProductProcessingDelegate = NextProduct;
            Helper.WorkDocument = WorkDocument;

            OnPropertyChanged(nameof(Helper));
            // The Ok path then checks for saved progress, and then either asks about restoring it
            // or starts scanning.
            await ChangeDocumentIdCallBack(CallBackTypes.Ok);
        }

        /// <summary>
        /// Turns the helper's verdict for one scan into the next step: sending the document, asking
        /// for another product, or showing an error whose callback refocuses the right field. Any
        /// other value throws NotImplementedException. After each handled case, Helper is announced
        /// as changed so bound progress refreshes.
        /// </summary>
        private async Task Verify(OrderOperations verifyError)
        {
            switch (verifyError)
            {
                case OrderOperations.NextOrder:
                    await SendTransferVerify();
                    break;
                case OrderOperations.NextProduct:
                    await NextProduct();
                    break;
                case OrderOperations.QuantityToLess:
                    await MessageBox.Show(LabelError, LabelQuantityToLess(ProductId), MessageBoxTypes.Error,
                        BackToQuantityCallBack);
                    break;
                case OrderOperations.QuantityTooLarge:
                    await MessageBox.Show(LabelError, LabelQuantityTooLarge(ProductId), MessageBoxTypes.Error,
                        BackToQuantityCallBack);
                    break;
                case OrderOperations.ProductNotFound:
                    await MessageBox.Show(LabelError, LabelProductNotFound(ProductId), MessageBoxTypes.Error,
                        BackToProductCallBack);
                    break;
                default:
                    throw new NotImplementedException();
            }

            OnPropertyChanged(nameof(Helper));
        }

        /// <summary>
        /// Relays the helper's own change notifications, so the view also updates when the helper
        /// changes state outside a scan.
        /// </summary>
        private void Helper_StocksVerifyHelperChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Helper));
        }


        /// <summary>
        /// Delete rejects the document on the server only for mm documents in the acceptance
        /// direction, and otherwise removes it through RemoveDocumentProc.
        /// </summary>
        protected override async Task DocumentOptionsCallBack(DocumentOptionsCallBackTypes callBack)
        {
            IsBusy = false;
            if (callBack == DocumentOptionsCallBackTypes.DeleteDoc)
            {
                if ((DocumentType == StockDocumentTypes.mm) &&
                    (DocumentWay == StockDocumentWay.Acceptance))
                    await RejectMmDocumentProc();
                else
                    await RemoveDocumentProc();
            }
            else if (callBack == DocumentOptionsCallBackTypes.CloseDoc)
                await CloseDocumentProc(false);
            else if (callBack == DocumentOptionsCallBackTypes.Note)
                await ShowNote();
        }

        /// <summary>
        /// Function keys work only when they are not disabled in the config. On the result view F1,
        /// F2 and F3 mean back, next and close. While scanning, F1 stops the verification, F2 opens
        /// the note and F3 opens the product list. The base handler runs in every case.
        /// </summary>
        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            if (!Config.DisabledFunctionKeys)
            {
                if (IsResultVisible)
                {
                    if (e.Key == Keys.F1)
                        await DocumentResultBackProc();
                    else if (e.Key == Keys.F2)
                        await DocumentResultNextProc();
                    else if (e.Key == Keys.F3)
                        await DocumentResultCloseProc();
                }
                else
                {
                    if (e.Key == Keys.F1)
                        await StopDocumentVerifyProc();
                    else if (e.Key == Keys.F3)
                        await ProductListProc();
                    else if (e.Key == Keys.F2)
                        await NoteProc();
                }
            }

            await base.OnKeyPress(e);
        }
    }
}
