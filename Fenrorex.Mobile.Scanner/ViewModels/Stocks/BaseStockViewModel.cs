/*
 * Runs the shared screen logic for scanner stock documents. It loads the open documents from the
 * server, lets the user pick one from the list, by a typed code or by a scanned code, fetches that
 * document's products, and then closes, accepts, deletes or annotates it. A picked document is
 * held twice: OriginalDocument stays as loaded and WorkDocument is the editable copy. While the
 * change handler is attached, every change on WorkDocument is serialized into a local SaveDocument
 * row, and CheckWorkDocumentSave brings that draft back on the next load. Subclasses supply the
 * document type, the helper used for product pages and the handlers for options, product scans and
 * result navigation, and IsBusy gates most commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Input;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Common.Extensions;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views.Stocks;
using Fenrorex.Mobile.Scanner.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Keys = Fenrorex.Mobile.Common.Events.Keys;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    /// <summary>
    /// Base view model for one stock document type. A subclass fixes DocumentType and the abstract
    /// hooks, and the caller sets DocumentOperationType and, for mm documents, DocumentWay before
    /// the lists and labels are used.
    /// </summary>
    public abstract class BaseStockViewModel : BaseScannerViewModel
    {
        #region Consts

        /// <summary>
        /// Multiplied by the int value of StockHelper.ConvertType(DocumentType) in
        /// GetTempdocumentNumber, which gives a negative code for a document that has no server id
        /// yet.
        /// </summary>
        const int _idTempDocument = -100;
        /// <summary>
        /// Message of the exception thrown when WorkDocument_PropertyChanged waits too long for the
        /// local save row to get an Id.
        /// </summary>
        protected const string _ExceptionMsg = "????";
        #endregion

        #region Variables

        /// <summary>
        /// Local draft row for the current document. CheckWorkDocumentSave sets it to the stored
        /// row or to null, the first WorkDocument change creates it when it is null, and
        /// DeleteWorkDocumentSave clears it.
        /// </summary>
        protected SaveDocument saveDocument;
        protected const string documentLocationMask = "M{0}\\{1}";
        protected readonly IEventLogSqlHelper eventHelper;
        protected readonly IProductsSqlHelper productsHelper;
        /// <summary>
        /// Gives access to the SaveDocument table. CheckWorkDocumentSave also runs raw SQL through
        /// its Database property to purge old rows.
        /// </summary>
        private readonly SqlHelper<SaveDocument> sqlSaveDocumentHelper = new SqlHelper<SaveDocument>();
        /// <summary>
        /// Read only for mm documents. Issuance makes this stock the source and lists open
        /// documents. Any other value makes this stock the target, and closing then uses the accept
        /// call.
        /// </summary>
        public StockDocumentWay DocumentWay;
        private string documentResultMessage = string.Empty;
        private string documentId = string.Empty;
        private string documentNumber = string.Empty;
        private string productId = string.Empty;
        private bool isDocumentListOpen = false;
        private ObservableCollection<GetProductsFromDocumentProducts> productDocuments;
        private ObservableCollection<GetOpenedDocumentsDocument> documentList;
        private GetOpenedDocumentsDocument selectedDocument;
        /// <summary>
        /// Several methods assign this backing field directly so that no property notification
        /// fires before the new instance has had Init called and the change handler attached. They
        /// raise "WorkDocument" by hand afterwards.
        /// </summary>
        private DocumentModel workDocument;
        private DocumentModel originalDocument;
        private bool isDocumentResultCloseVisible = true;
        private bool isResultVisible = false;
        /// <summary>
        /// Caches the stock names keyed by id. It is filled on the first read of Stocks and never
        /// reloaded.
        /// </summary>
        private Dictionary<int, string> stocks;
        private CommandAsync settingsCommand;
        private CommandAsync noteCommand;
        private CommandAsync correctCommand;
        private CommandAsync changeDocumentCommand;
        private CommandAsync scanningDocumentCommand;
        private CommandAsync documentSelectedCommand;
        private CommandAsync optionsCommand;
        private CommandAsync scanningProductCommand;
        private CommandAsync productListCommand;
        private CommandAsync documentResultCloseCommand;
        private CommandAsync documentResultNextCommand;
        private CommandAsync documentResultBackCommand;
        private CommandAsync documentNoteCloseCommand;

        #endregion

        #region Abstract properties

        public abstract StockDocumentTypes DocumentType { get; }
        #endregion

        #region Properties

        #region Items

        public string LabelStock => Loc.ByKeyDefault("MagazynDocelowy", "Magazyn docelowy");
        public string LabelProductsLastScanned => Loc.ByKeyDefault("OstatnioZeskanowanyTowar", "Ostatnio zeskanowany towar");
        public string LabelProductsFull => Loc.ByKeyDefault("WTymUnikalnychSKU", "W tym unikalnych SKU");
        public string LabelProductsToSend => Loc.ByKeyDefault("LiczbaTowarowDoWyslania", "Liczba towarów do wysłania");
        public string LabelProductsAll => Loc.ByKeyDefault("LiczbaTowarowWDokumencie", "Liczba towarów w dokumencie");
        public string LabelSizesToSend => Loc.ByKeyDefault("LiczbaRozmiarowDoWyslania", "Liczba rozmiarów do wysłania");
        public string LabelSizesAll => Loc.ByKeyDefault("SumaSKU", "Suma SKU");

        public string LabelVerifedProducts => Loc.ByKeyDefault("WTymUnikalnychSKU", "W tym unikalnych SKU");
        public string LabelVerifedSizes => Loc.ByKeyDefault("SumaSKU", "Suma SKU");
        /// <summary>
        /// Picks the "verified / all" heading for the three verify operation types and the "to
        /// synchronize / all" heading for every other type.
        /// </summary>
        public string LabelStatsTitle => DocumentOperationType == DocumentOperationTypes.Verify || (DocumentOperationType == DocumentOperationTypes.VerifyAcceptance) || (DocumentOperationType == DocumentOperationTypes.VerifyIssuance) ?
            $"{Loc.ByKeyDefault("Statystyki", "Statystyki")} ({Loc.ByKeyDefault("zweryfikowanych", "zweryfikowanych")} / {Loc.ByKeyDefault("wszystkich", "wszystkich")}):" :
            $"{Loc.ByKeyDefault("Statystyki", "Statystyki")} ({Loc.ByKeyDefault("doSynchronizacji", "do synchronizacji")} / {Loc.ByKeyDefault("wszystkich", "wszystkich")}):";
        public string LabelProductPriceNet => Loc.ByKeyDefault("CenaJednZakupuNetto", "Cena jedn. zakupu netto");
        public string LabelProductPriceGross => Loc.ByKeyDefault("CenaJednZakupuBrutto", "Cena jedn. zakupu brutto");
        #endregion

        #region Functions Label

        public string LabelOptions => Loc.ByKeyDefault("OpcjeDodatkowe", "Opcje dodatkowe");
        public string LabelSettings => Loc.ByKeyDefault("UstawieniaDokumentu", "Ustawienia dokumentu") + FunctionKey(Keys.F5);
        public string LabelCorrect => Loc.ByKeyDefault("KorygujDaneTowaru", "Koryguj dane towaru") + FunctionKey(Keys.F4);
        public string LabelProductList => Loc.ByKeyDefault("ListaTowarow", "Lista towarów") + FunctionKey(Keys.F3);
        public string LabelNote => Loc.ByKeyDefault("NotatkaDoDokumentu", "Notatka do dokumentu") + FunctionKey(Keys.F2);
        public string LabelSendResults => Loc.ByKeyDefault("ZsynchronizujDaneZPanelem", "Zsynchronizuj dane z panelem") + FunctionKey(Keys.F1);
        public string LabelStopDocument => Loc.ByKeyDefault("ZsynchronizujDaneZPanelem", "Zsynchronizuj dane z panelem") + FunctionKey(Keys.F1);
        #endregion

        #region Product Label
        public string LabelProductId => Loc.ByKeyDefault("KodTowaru", "Kod towaru");
        public string LabelProductCount => Loc.ByKeyDefault("Liczba", "Liczba");
        public string LabelProductNotFound(string productId) => $"{Loc.ByKeyDefault("ZeskanowanyTowarXNieZostalOdnalezionyWDokumencieMagazynowym", "Zeskanowany towar o kodzie <b>{0}</b> nie został odnaleziony w dokumencie magazynowym", productId)}.";
        #endregion

        #region Messages

        public string LabelOpenDocument => $"{Loc.ByKeyDefault("ListaOtwartychDokumentow", "Lista otwartych dokumentów")} ( {DocumentType.ToString().ToUpper()} )";

        public string LabelOnTheWayDocument => $"{Loc.ByKeyDefault("ListaDokumentow", "Lista dokumentów")} ( {DocumentType.ToString().ToUpper()} ) {Loc.ByKeyDefault("wDrodze", "w drodze")}";

        public string LabelDocumentDate => Loc.ByKeyDefault("DataUtworzenia", "Data utworzenia");
        public string LabelDocumentPerson => Loc.ByKeyDefault("UtworzonyPrzez", "Utworzony przez");
        public string LabelNoData => Loc.ByKeyDefault("BrakDanych", "Brak danych");
        public string LabelSuccess => Loc.ByKeyDefault("Sukces", "Sukces");

        public string LabelDocumentWrongNumber => Loc.ByKeyDefault("DokumentNieIstnieje", "Dokument nie istnieje");
        public string LabelProductsEmpty => $"{Loc.ByKeyDefault("DokumentNieZawieraZadnychPozycji", "Dokument nie zawiera żadnych pozycji")}.";
        public string LabelRemoveQuestion => Loc.ByKeyDefault("UsuwanieDokumentu", "Usuwanie dokumentu");
        public string LabelRemoveDocumentQuestion => $"{Loc.ByKeyDefault("CzyJestesPewienZeChceszUsunacDokument", "Czy jesteś pewien, że chcesz usunąć dokument")}?";
        public string LabelDocumentEmpty(string documentCode) => $"{Loc.ByKeyDefault("BrakDokumentuOIdentyfikatorzeLubNumerzeX", "Brak dokumentu o identyfikatorze lub numerze {0}", documentCode)}.";
        /// <summary>
        /// New is the only type that gets the "finish operation" text. Every other type offers a
        /// return to the document list, and both texts are bound to F1.
        /// </summary>
        public string LabelDocumentResultBack => DocumentOperationType == DocumentOperationTypes.New ? Loc.ByKeyDefault("ZakonczOperacje", "Zakończ operację") + FunctionKey(Keys.F1) : Loc.ByKeyDefault("WrocDoListyDokumentow", "Wróć do listy dokumentów") + FunctionKey(Keys.F1);
        public string LabelDocumentBackToList => Loc.ByKeyDefault("PrzerwijOperacjeIWyjdx", "Przerwij operacje i wyjdź") + FunctionKey(Keys.F1);
        /// <summary>
        /// Chooses the next-document text by operation type: New creates another document, Edit
        /// edits the next one, and every other type verifies the next one from the list.
        /// </summary>
        public string LabelDocumentResultNext => (DocumentOperationType == DocumentOperationTypes.New) ? Loc.ByKeyDefault("UtworzKolejnyDokument", "Utwórz kolejny dokument") + FunctionKey(Keys.F2) :
            (DocumentOperationType == DocumentOperationTypes.Edit) ? Loc.ByKeyDefault("EdytujNastepnyDokumentZListy", "Edytuj następny dokument z listy") + FunctionKey(Keys.F2) :
            Loc.ByKeyDefault("WeryfikujNastepnyDokumentZListy", "Weryfikuj następny dokument z listy") + FunctionKey(Keys.F2);
        public string LabelDocumentResultEditThis => Loc.ByKeyDefault("EdytujDokument", "Edytuj dokument") + FunctionKey(Keys.F3);
        /// <summary>
        /// VerifyAcceptance closes the document with the accepted-into-target status.
        /// VerifyIssuance, or any mm document, closes it with the on-the-way status. Everything
        /// else gets the plain close text.
        /// </summary>
        public string LabelDocumentResultClose => DocumentOperationType == DocumentOperationTypes.VerifyAcceptance ?
            Loc.ByKeyDefault("ZamknijDokumentZeStatusemPrzyjetyDoMagazynuDocelowego", "Zamknij dokument ze statusem przyjęty do magazynu docelowego") + FunctionKey(Keys.F3) :
            DocumentOperationType == DocumentOperationTypes.VerifyIssuance || DocumentType == StockDocumentTypes.mm ?
                Loc.ByKeyDefault("ZamknijDokumentZeStatusemWDrodzeDoMagazynuDocelowego", "Zamknij dokument ze statusem w drodze do magazynu docelowego") + FunctionKey(Keys.F3) :
                Loc.ByKeyDefault("ZamknijDokument", "Zamknij dokument") + FunctionKey(Keys.F3);
        public string LabelDocumentWasClosed(string id, string nr) => $"{Loc.ByKeyDefault("DokumentOKodzieXZostalPoprawnieZamknietyWPaneluGarveRelShopIOtrzymalNumerX", "Dokument o kodzie <b>{0}</b> został poprawnie zamknięty w panelu GarveRel Shop i otrzymał numer <b>{1}</b>", id, nr)}.";
        public string LabelDocumentWasSaved(string nr) => $"{Loc.ByKeyDefault("DokumentOKodzieXZostalPoprawnieZsynchronizowanyZPanelemGarveRelShop", "Dokument o kodzie <b>{0}</b> został poprawnie zsynchronizowany z panelem GarveRel Shop", nr)}.";
        public string LabelDocumentWasDeleted(string nr) => $"{Loc.ByKeyDefault("DokumentOKodzieBXBZostalPoprawnieUsunietyZPaneluGarveRelShop", "Dokument o kodzie <b>{0}</b> został poprawnie usunięty z panelu GarveRel Shop", nr)}.";
        public string LabelDocumentWasCreated(string nr) => $"{Loc.ByKeyDefault("DokumentOKodzieXZostalPoprawnieZsynchronizowanyZPanelemGarveRelShop", "Dokument o kodzie <b>{0}</b> został poprawnie zsynchronizowany z panelem GarveRel Shop", nr)}.";
        public string LabelDocumentWasOnTheWay(string nr, string stock) => $"{Loc.ByKeyDefault("DokumentOKodzieXZostalPoprawnieZamknietyWPaneluGarveRelShopIOtrzymalStatusDokumentWDrodzeDoMagazynuX", "Dokument o kodzie <b>{0}</b> został poprawnie zamknięty w panelu GarveRel Shop i otrzymał status <b>dokument w drodze</b> do magazynu <b>{1}</b>", nr, stock)}.";
        public string LabelDocumentWasVeryfied(string nr) => $"{Loc.ByKeyDefault("DokumentOKodzieXZostalPoprawnieZweryfikowanyWPaneluGarveRelShop", "Dokument o kodzie <b>{0}</b> został poprawnie zweryfikowany w panelu GarveRel Shop", nr)}.";
        public string LabelDocumentWasAccepted(string nr, string stock) => $"{Loc.ByKeyDefault("DokumentOKodzieXZostalPoprawnieZamknietyWPaneluGarveRelShopIOtrzymalStatusDokumentPrzyjetyDoMagazynuX", "Dokument o kodzie <b>{0}</b> został poprawnie zamknięty w panelu GarveRel Shop i otrzymał status <b>dokument przyjęty</b> do magazynu <b>{1}</b>", nr, stock)}.";
        public string LabelDocumentWasRejected(string nr, string stock) => $"{Loc.ByKeyDefault("DokumentOKodzieXZostalPoprawnieZamknietyWPaneluGarveRelShopIOtrzymalStatusDokumentWycofanyDoMagazynuX", "Dokument o kodzie <b>{0}</b> został poprawnie zamknięty w panelu GarveRel Shop i otrzymał status <b>dokument wycofany</b> do magazynu <b>{1}</b>", nr, stock)}.";
        public string LabelCloseQuestion => Loc.ByKeyDefault("ZamykanieDokumentu", "Zamykanie dokumentu");
        public string LabelCloseDocumentQuestion => $"{Loc.ByKeyDefault("CzyJEstesPewienZeChceszZamknacDokument", "Czy jesteś pewien, że chcesz zamknąć dokument?")}";
        public string LabelCloseDocumentQuestionEnd => $"{Loc.ByKeyDefault("DalszaEdycjaDokumentuNieBedzieJuzWowczasMozliwa", "Dalsza edycja dokumentu nie będzie już wówczas możliwa")}.";
        public string LabelDeleteDocumentQuestion => $"{Loc.ByKeyDefault("CzyJestesPewienZeChceszUsunacDokument", "Czy jesteś pewien, że chcesz usunąć dokument")}?";
        public string LabelAcceptDocumentQuestion => $"{Loc.ByKeyDefault("CzyNaPewnoChceszZamknacTenDokumentWPaneluGarveRelShopIUstawicWNimStatusDokumentPrzyjety", "Czy na pewno chcesz zamknąć ten dokument w panelu GarveRel Shop i ustawić w nim status <b>dokument przyjęty</b>")}?";
        public string LabelAcceptDocumentQuestionEnd(string stock) => $"{Loc.ByKeyDefault("TowaryZTegoDokumentuZastanaWowczasPrzesunieteNaMagazynX", "Towary z tego dokumentu zastaną wówczas przesunięte na magazyn <b>{0}</b>", stock)}.";
        public string LabelRejectDocumentQuestion => $"{Loc.ByKeyDefault("CzyNaPewnoChceszZamknacTenDokumentWPaneluGarveRelShopIUstawicWNimStatusDokumentWycofany", "Czy na pewno chcesz zamknąć ten dokument w panelu GarveRel Shop i ustawić w nim status <b>dokument wycofany</b>")}?";
        public string LabelRejectDocumentQuestionEnd(string stock) => $"{Loc.ByKeyDefault("TowaryZTegoDokumentuZastanaWowczasWycofaneDoMagazynX", "Towary z tego dokumentu zastaną wówczas wycofane do magazyn <b>{0}</b>", stock)}.";
        public string LabelOnTheWayDocumentQuestion => $"{Loc.ByKeyDefault("CzyNaPewnoChceszZamknacTenDokumentWPaneluGarveRelShopIUstawicWNimStatusDokumentWDrodze", "Czy na pewno chcesz zamknąć ten dokument w panelu GarveRel Shop i ustawić mu status <b>dokument w drodze</b>")}?";
        public string LabelOnTheWayDocumentQuestionEnd(string stock) => $"{Loc.ByKeyDefault("TowaryZTegoDokumentuZastanaWowczasTymczasowoPrzesunieteNaMagazynX", "Towary z tego dokumentu zastaną wówczas tymczasowo przesunięte na magazyn <b>{0}</b>", stock)}.";
        #endregion

        #region Own properties

        public DocumentOperationTypes DocumentOperationType { get; set; }

        /// <summary>
        /// Follows the current document's price type. A null WorkDocument, or any type other than
        /// netto, falls back to the gross label.
        /// </summary>
        public string LabelProductPrice => WorkDocument?.priceType == StockDocumentPriceType.netto ? LabelProductPriceNet : LabelProductPriceGross;

        /// <summary>
        /// Verifying an acceptance lists the documents on the way to this stock, so the title
        /// switches to the on-the-way list.
        /// </summary>
        public string LabelDocumentTitle => DocumentOperationType == DocumentOperationTypes.VerifyAcceptance ?
            LabelOnTheWayDocument :
            LabelOpenDocument;

        /// <summary>
        /// Document settings are offered only while creating or editing, and never for mm
        /// documents.
        /// </summary>
        public bool IsVisibleSettings => (DocumentOperationType == DocumentOperationTypes.New || DocumentOperationType == DocumentOperationTypes.Edit) && DocumentType != StockDocumentTypes.mm;

        public bool IsVisibleNote => true;

        /// <summary>
        /// Product data can be corrected only in New and Edit modes, not in any verify mode.
        /// </summary>
        public bool IsVisibleCorrect => DocumentOperationType == DocumentOperationTypes.New || DocumentOperationType == DocumentOperationTypes.Edit;

        public string DocumentResultMessage
        {
            get { return documentResultMessage; }
            set { SetProperty(ref documentResultMessage, value); }
        }

        /// <summary>
        /// Holds the code the user typed or scanned, or the id of the loaded document. The close,
        /// remove and number calls parse it with int.Parse.
        /// </summary>
        public string DocumentId
        {
            get { return documentId; }
            // The setter also raises TitleDocumentNumber, because the title shows DocumentId.
            set
            {
                SetProperty(ref documentId, value);
                OnPropertyChanged("TitleDocumentNumber");
            }
        }

        public string DocumentNumber
        {
            get { return documentNumber; }
            set
            {
                SetProperty(ref documentNumber, value);
                OnPropertyChanged("TitleDocumentNumber");
            }
        }

        public string ProductId
        {
            get { return productId; }
            set
            {
                SetProperty(ref productId, value);
            }
        }

        /// <summary>
        /// Also raises TitleDocumentNumber, because the title drops the document id while the list
        /// is open.
        /// </summary>
        public bool IsDocumentListOpen
        {
            get { return isDocumentListOpen; }
            set
            {
                SetProperty(ref isDocumentListOpen, value);
                OnPropertyChanged("TitleDocumentNumber");
            }
        }

        public ObservableCollection<GetProductsFromDocumentProducts> ProductDocuments
        {
            get { return productDocuments; }
            set { SetProperty(ref productDocuments, value); }
        }

        public ObservableCollection<GetOpenedDocumentsDocument> DocumentList
        {
            get { return documentList; }
            set { SetProperty(ref documentList, value); }
        }

        public GetOpenedDocumentsDocument SelectedDocument
        {
            get { return selectedDocument; }
            set { SetProperty(ref selectedDocument, value); }
        }

        /// <summary>
        /// The getter creates a default header through CreateNewDocumentHeader the first time it is
        /// read while empty. With the base factory, code that reads this property gets an instance
        /// rather than null.
        /// </summary>
        public DocumentModel WorkDocument
        {
            get
            {
                if (workDocument == null)
                    workDocument = CreateNewDocumentHeader();
                return workDocument;
            }
            // The setter also raises LabelProductPrice, because that label depends on priceType.
            set
            {
                SetProperty(ref workDocument, value);
                OnPropertyChanged("LabelProductPrice");
            }
        }
        /// <summary>
        /// Created lazily in the same way as WorkDocument. It keeps the state as loaded, which
        /// BackToOriginalDocument restores and CloseDocumentNoteProc compares notes against.
        /// </summary>
        public DocumentModel OriginalDocument
        {
            get
            {
                if (originalDocument == null)
                    originalDocument = CreateNewDocumentHeader();
                return originalDocument;
            }
            set { SetProperty(ref originalDocument, value); }
        }
        public bool IsDocumentResultCloseVisible
        {
            get { return isDocumentResultCloseVisible; }
            // The setter raises IsDocumentResultEditThisVisible, because that property is derived
            // from this flag.
            set
            {
                SetProperty(ref isDocumentResultCloseVisible, value);
                OnPropertyChanged("IsDocumentResultEditThisVisible");
            }
        }

        /// <summary>
        /// The edit button shows only when the close button shows and the operation is New or Edit.
        /// CloseDocumentCallBack hides both once the document is closed.
        /// </summary>
        public bool IsDocumentResultEditThisVisible => IsDocumentResultCloseVisible && (DocumentOperationType == DocumentOperationTypes.New || DocumentOperationType == DocumentOperationTypes.Edit);

        public bool IsResultVisible
        {
            get { return isResultVisible; }
            set { SetProperty(ref isResultVisible, value); }
        }

        /// <summary>
        /// Prices show only when the panel setting isKWSPEnabled is on and the type is pz or pw.
        /// </summary>
        public bool IsPriceVisible => Config.ShopData.result.panelSettings.isKWSPEnabled &&
            (DocumentType == StockDocumentTypes.pz || DocumentType == StockDocumentTypes.pw);

        public bool IsStockVisible => DocumentType == StockDocumentTypes.mm;

        /// <summary>
        /// Returns the stock names in alphabetical order. Each read builds a new list from the
        /// cached dictionary.
        /// </summary>
        public List<string> Stocks
        {
            get
            {
                // The source is chosen once, on the first read. mm in Edit or New mode uses
                // Config.GetStocks, and every other case uses Config.GetStocksAvailable, so a
                // later change of the operation type does not reload the list.
                if (stocks == null)
                    if (DocumentType == StockDocumentTypes.mm && (DocumentOperationType == DocumentOperationTypes.Edit || DocumentOperationType == DocumentOperationTypes.New))
                        stocks = Config.GetStocks();
                    else
                        stocks = Config.GetStocksAvailable();
                return stocks.Values.OrderBy(x => x).ToList();
            }
        }

        public bool ShowDocumentNumber => false;

        /// <summary>
        /// The title shows the document id only when the operation is not New and the document list
        /// is closed. For example, in Edit with DocumentId "123" it is the title followed by " :
        /// 123".
        /// </summary>
        public string TitleDocumentNumber
        {
            get
            {
                if (DocumentOperationType != DocumentOperationTypes.New && !IsDocumentListOpen)
                    return Help.Title + " : " + DocumentId;
                return Help.Title;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is built once, on first access. Most of them use the base CanExecute, while
        /// document scanning, selection and result actions have their own predicates below.
        /// </summary>
        public ICommand SettingsCommand => settingsCommand ?? (settingsCommand = new CommandAsync(SettingsProc, CanExecute));

        public ICommand NoteCommand => noteCommand ?? (noteCommand = new CommandAsync(NoteProc, CanExecute));

        public ICommand CorrectCommand => correctCommand ?? (correctCommand = new CommandAsync(CorrectProc, CanExecute));

        public ICommand ChangeDocumentCommand => changeDocumentCommand ?? (changeDocumentCommand = new CommandAsync(ChangeDocumentProc, ChangeDocumentCanExecute));

        public ICommand ScanningDocumentCommand => scanningDocumentCommand ?? (scanningDocumentCommand = new CommandAsync(ScanningDocumentProc, ScanningCanExecute));

        public ICommand DocumentSelectedCommand => documentSelectedCommand ?? (documentSelectedCommand = new CommandAsync(DocumentSelectedProc, DocumentSelectedCanExecute));

        public ICommand OptionsCommand => optionsCommand ?? (optionsCommand = new CommandAsync(OptionsProc, CanExecute));

        public ICommand ScanningProductCommand => scanningProductCommand ?? (scanningProductCommand = new CommandAsync(ScanningProductProc, ScanningCanExecute));

        public ICommand ProductListCommand => productListCommand ?? (productListCommand = new CommandAsync(ProductListProc, CanExecute));

        public ICommand DocumentResultCloseCommand => documentResultCloseCommand ?? (documentResultCloseCommand = new CommandAsync(DocumentResultCloseProc, DocumentResultCloseCanExecute));

        public ICommand DocumentResultNextCommand => documentResultNextCommand ?? (documentResultNextCommand = new CommandAsync(DocumentResultNextProc, DocumentResultNextCanExecute));

        public ICommand DocumentResultBackCommand => documentResultBackCommand ?? (documentResultBackCommand = new CommandAsync(DocumentResultBackProc, DocumentResultBackCanExecute));

        public ICommand DocumentNoteCloseCommand => documentNoteCloseCommand ?? (documentNoteCloseCommand = new CommandAsync(CloseDocumentNoteProc, CloseDocumentNoteCanExecute));
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Resolves the config and both SQL helpers through the Xamarin.Forms DependencyService,
        /// then passes them to the public constructor.
        /// </summary>
        protected BaseStockViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IProductsSqlHelper>(), DependencyService.Get<IEventLogSqlHelper>()) { }

        /// <summary>
        /// Config is assigned here, and nearly every method here reads it for the panel name, the
        /// credentials and the stock id.
        /// </summary>
        public BaseStockViewModel(IConfig config, IProductsSqlHelper productsSqlHelper, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            productsHelper = productsSqlHelper;
            eventHelper = eventLogSqlHelper;
        }
        #endregion

        #region Private Methods

        #region Events
        protected async Task SettingsProc()
        {
            await Close(DocumentOptionsCallBackTypes.Settings);
        }
        protected async Task NoteProc()
        {
            await Close(DocumentOptionsCallBackTypes.Note);
        }
        protected async Task CorrectProc()
        {
            await Close(DocumentOptionsCallBackTypes.Correct);
        }


        /// <summary>
        /// Shared by the settings, note and correct commands. It hands the choice to the subclass's
        /// DocumentOptionsCallBack with IsBusy set for the duration. No finally block is used, so
        /// IsBusy stays true if the callback throws.
        /// </summary>
        private async Task Close(DocumentOptionsCallBackTypes value)
        {
            if (CanExecute())
            {
                IsBusy = true;
                await DocumentOptionsCallBack(value);
                IsBusy = false;
            }
        }

        #endregion

        /// <summary>
        /// Builds the local code of a document that has no server id. For example, if ConvertType
        /// gives 3, the result is 3 × -100 = -300, as the string "-300".
        /// </summary>
        protected string GetTempdocumentNumber()
        {
            return ((int) (StockHelper.ConvertType(DocumentType)) * _idTempDocument).ToString();
        }

        /// <summary>
        /// Builds the paging request for open documents. By default it asks for this stock's open
        /// documents of the current type, and subclasses may override it.
        /// </summary>
        protected virtual GetOpenedDocumentsParams CreateGetOpenedDocumentsParams(int limit, int page) {
            GetOpenedDocumentsParams request = new GetOpenedDocumentsParams
            {
                stockId = Config.StockId,
                stockSourceId = null,
                status = StockDocumentStatuses.open,
                type = DocumentType,
                resultsLimit = limit,
                resultsPage = page
            };

            if (DocumentType == StockDocumentTypes.mm)
            {
                // For MM documents on the issuing side, this stock is the source and the status
                // stays open. In every other MM case this stock is the target and the query asks
                // for documents on the way.
                request.stockId = DocumentWay == StockDocumentWay.Issuance ? (int?)null : Config.StockId;
                request.stockSourceId = DocumentWay == StockDocumentWay.Issuance ? Config.StockId : (int?)null;
                request.status = DocumentWay == StockDocumentWay.Issuance ? StockDocumentStatuses.open : StockDocumentStatuses.on_the_way;
            }

            return request;
        }

        bool ChangeDocumentCanExecute()
        {
            // Changing the document needs an entered code. Without one there is nothing to search
            // for in DocumentList.
            return IsNotBusy && !string.IsNullOrEmpty(DocumentId);
        }

        public bool DocumentSelectedCanExecute()
        {
            return !IsBusy;
        }

        public bool DocumentResultCloseCanExecute()
        {
            return !IsBusy && IsResultVisible;
        } 

        public bool DocumentResultNextCanExecute()
        {
            // Moving to the next document is allowed when the list was never loaded or when it
            // holds more than one entry. A list of exactly one entry, the current document, has
            // nothing further to offer.
            return !IsBusy && IsResultVisible && (DocumentList == null || DocumentList.Count > 1);
        }

        public bool DocumentResultBackCanExecute()
        {
            return !IsBusy && IsResultVisible;
        }

        public bool RemoveDocumentCanExecute()
        {
            // A new document has nothing on the server to delete, so removal is limited to the
            // other operation types.
            return !IsBusy && DocumentOperationType != DocumentOperationTypes.New;
        }

        public bool CloseDocumentNoteCanExecute()
        {
            // Requires the view model to be idle and WorkDocument to be present.
            return IsNotBusy && WorkDocument != null;
        }

        /// <summary>
        /// Opens the camera scanner as a modal page. Its result goes to ScanningDocumentFinish.
        /// </summary>
        async Task ScanningDocumentProc()
        {
            if (ScanningCanExecute())
            {
                var viewModel = new ScannerViewModel
                {
                    ScanningFinish = ScanningDocumentFinish
                };
                var page = new ScannerPage
                {
                    BindingContext = viewModel
                };
                await detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);
            }
        }

        /// <summary>
        /// Zaladowanie istniejacego dokumentu
        /// </summary>
        /// <returns></returns>
        protected async Task DocumentSelectedProc()
        {
            // Returns without doing anything while busy or when no document is selected. Clearing
            // SelectedDocument at the end therefore does no work.
            if (!DocumentSelectedCanExecute()) return;

            if (SelectedDocument == null) return;

            // The selected list item is converted into DocumentModel by a JSON round trip, and
            // null fields are left out. The two deserializations below give two separate instances
            // from the same data.
            var jsonDocument = JsonConvert.SerializeObject(SelectedDocument, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });
            // Detaches the handler from the outgoing instance so that its changes stop writing
            // into the local save.
            if (WorkDocument != null)
                WorkDocument.PropertyChanged -= WorkDocument_PropertyChanged;
            workDocument = JsonConvert.DeserializeObject<DocumentModel>(jsonDocument);
            originalDocument = JsonConvert.DeserializeObject<DocumentModel>(jsonDocument);

            // Init runs on both copies before anything is notified or saved.
            OriginalDocument.Init();
            WorkDocument.Init();
            OnPropertyChanged("WorkDocument");

            // If a local draft exists for this document, it replaces workDocument here. The
            // handler is attached only after that, so the restore itself does not trigger a save.
            await CheckWorkDocumentSave();

            OnPropertyChanged("LabelProductPrice");
            WorkDocument.PropertyChanged += WorkDocument_PropertyChanged;
            // Clearing the selection lets the same list entry be picked again later.
            SelectedDocument = null;

            // A document without a server id stops here, before DocumentId is set and before any
            // products are fetched.
            if (!OriginalDocument.id.HasValue) return;
            DocumentId = OriginalDocument.id.ToString();
            // Falls back to the id when the server gave no number. For example, id 57 with an
            // empty number shows "57".
            if (string.IsNullOrWhiteSpace(OriginalDocument.number))
                DocumentNumber = OriginalDocument.id.ToString();
            else
                DocumentNumber = OriginalDocument.number;

            // The product list is loaded by the original server id, not by the edited copy.
            await GetDocumentProductList(OriginalDocument.id.Value);
        }

        /// <summary>
        /// Persists every WorkDocument change to the local SaveDocument table. The first change
        /// after a load creates the row and saves it without waiting. Later changes wait until the
        /// row has a positive Id, so that they update that row instead of adding another.
        /// </summary>
        protected async void WorkDocument_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var wait = true;
            if (saveDocument == null)
            {
                wait = false;
                saveDocument = new SaveDocument
                {
                    PanelName = Config.PanelName,
                    Type = StockHelper.ConvertType(DocumentType),
                    DocumentCode = (WorkDocument.id == null) ? GetTempdocumentNumber() : WorkDocument.id.ToString()
                };
            }

            int licznik = 0;
            // Polls every 10 ms. The counter exceeds 100 on the 101st pass, so the wait gives up
            // after about one second and throws.
            while (wait && saveDocument.Id <= 0)
            {
                Thread.Sleep(10);
                if (++licznik > 100) throw new FenrorexException(_ExceptionMsg);
            }

            // The whole document is stored as JSON in Extension, and null fields are omitted. This
            // is the text that CheckWorkDocumentSave deserializes.
            saveDocument.Extension = JsonConvert.SerializeObject(WorkDocument, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });
            await sqlSaveDocumentHelper.SaveItemAsync(saveDocument);
            OnPropertyChanged("LabelProductPrice");
        }

        /// <summary>
        /// Looks for a local draft of the current document and loads it into workDocument when it
        /// has content. Returns true whenever a save row exists, even one with an empty Extension.
        /// </summary>
        public async Task<bool> CheckWorkDocumentSave()
        {
            var panelName = Config.PanelName;
            var type = StockHelper.ConvertType(DocumentType);
            // A document without a server id is looked up by its temporary code, the same code
            // WorkDocument_PropertyChanged uses when it creates the row.
            var id = WorkDocument.id == null ? GetTempdocumentNumber() : WorkDocument.id.ToString();
            // First removes the saves of this document type that are older than 14 days, for every
            // panel, so stale drafts are never restored.
            await sqlSaveDocumentHelper.Database.ExecuteScalarAsync<int>("DELETE FROM [SaveDocument] WHERE [CreationDate] < ? AND [Type] = ?",
                DateTime.Now.AddDays(-14), (int)StockHelper.ConvertType(DocumentType));
            var saveDocuments = await sqlSaveDocumentHelper.GetItemsAsync(x => x.PanelName == panelName && x.Type == type && x.DocumentCode == id, null, true);
            // When no row is found, saveDocument becomes null. The next WorkDocument change then
            // creates a new row.
            saveDocument = saveDocuments.FirstOrDefault();
            if (!string.IsNullOrEmpty(saveDocument?.Extension))
                workDocument = JsonConvert.DeserializeObject<DocumentModel>(saveDocument.Extension);
            OnPropertyChanged("WorkDocument");

            return saveDocument != null;
        }

        /// <summary>
        /// Removes the local save row by its Id and forgets it. The next change creates a fresh
        /// row.
        /// </summary>
        public async Task DeleteWorkDocumentSave(int id)
        {
            await sqlSaveDocumentHelper.DeleteItemAsync(id);
            saveDocument = null;
        }

        /// <summary>
        /// Discards the edits by rebuilding WorkDocument from a JSON copy of OriginalDocument. Init
        /// is called again and the change handler is reattached to the new instance.
        /// </summary>
        protected void BackToOriginalDocument()
        {
            var originalValue = string.Empty;
            if (OriginalDocument != null)
                originalValue = JsonConvert.SerializeObject(OriginalDocument, Formatting.None, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
            if (WorkDocument != null)
                WorkDocument.PropertyChanged -= WorkDocument_PropertyChanged;
            // An empty serialization leaves the current workDocument in place, and that instance
            // gets the handler again below.
            if (!string.IsNullOrEmpty(originalValue))
                workDocument = JsonConvert.DeserializeObject<DocumentModel>(originalValue);

            if (WorkDocument != null)
            {
                WorkDocument.Init();
                WorkDocument.PropertyChanged += WorkDocument_PropertyChanged;
                OnPropertyChanged("WorkDocument");
            }
        }

        protected async Task ChangeDocumentProc()
        {
            if (!ChangeDocumentCanExecute()) return;

            // Matches the typed code against the list either as the numeric id or as the document
            // number, ignoring case. For example, "mm/5" matches number "MM/5". Only the first
            // match is used.
            var filteredList = DocumentList.Where(x => x.id.ToString() == DocumentId || (x.number?.ToUpper() == DocumentId.ToUpper())).FirstOrDefault();
            if (filteredList == null)
                await MessageBox.Show(LabelError, LabelDocumentEmpty(DocumentId));
            else
                SelectedDocument = filteredList;
        }

        protected async Task GetDocumentListProc()
        {
            // Nothing is loaded while a document is open in the subclass's helper; every caller
            // drops the helper first.
            if (GetHelper() != null) return;

            // Asks for at most 100 documents per page and keeps reading pages until the server
            // reports the last one.
            const int resultLimit = 100;
            var resultPage = 0;
            List<GetOpenedDocumentsDocument> allDocuments = new List<GetOpenedDocumentsDocument>();

            try
            {
                IsBusy = true;
                // The bound list is replaced before the first request, so the screen is empty
                // while loading and stays empty after a server fault.
                DocumentList = new ObservableCollection<GetOpenedDocumentsDocument>();
                Session session = new Session(Config.User, Config.Password, Config.PanelName);
                using (StocksDocumentsApi stocksDocumentsApi = new StocksDocumentsApi(session))
                {
                    while(true)
                    {
                        GetOpenedDocumentsRequest getOpenedDocumentsRequest = new GetOpenedDocumentsRequest
                        {
                            @params = CreateGetOpenedDocumentsParams(resultLimit, resultPage)
                        };
                        GetOpenedDocumentsResponse response = await stocksDocumentsApi.GetOpenedDocuments(getOpenedDocumentsRequest);
                        // Only a positive fault code stops the loop here. Fault code 2 is shown as
                        // a warning question and other positive codes as an error, and the
                        // callback then clears IsBusy and leaves the screen.
                        if (response.errors != null && response.errors.faultCode > 0)
                        {
                            var messageType = response.errors.faultCode == 2 ? MessageBoxTypes.Question : MessageBoxTypes.Error;
                            var messageTitle = response.errors.faultCode == 2 ? LabelWarning : LabelError;
                            await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString, true);
                            await MessageBox.Show(messageTitle, response.errors.faultString, messageType, GetDocumentsApiErrorCallback);
                            return;
                        }

                        if (response.documents != null)
                            allDocuments.AddRange(response.documents);

                        // Page numbers start at 0. For example, with three pages the loop reads
                        // pages 0, 1 and 2 and stops when 2 + 1 is no longer below 3.
                        if (response.resultsPage + 1 < response.resultsNumberPage)
                        {
                            resultPage += 1;
                            response = null;
                            continue;
                        }
                        else
                            break;
                    }

                    // For rw and pz, only documents whose stockId equals this stock are kept. All
                    // other types keep every returned document, and both lists are ordered by
                    // descending id.
                    if (DocumentType == StockDocumentTypes.rw || DocumentType == StockDocumentTypes.pz)
                        DocumentList.AddRange(allDocuments.Where(x => x.stockId == Config.StockId).OrderByDescending(x => x.id));
                    else
                        DocumentList.AddRange(allDocuments.OrderByDescending(x => x.id));

                    // IsBusy is cleared before the focus request, so the entry for DocumentId can
                    // take input. On the fault and exception paths it is cleared by the error
                    // callback instead.
                    IsBusy = false;
                    await EntryFocus("DocumentId");
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message, when there is one, is logged and shown in place
                // of the outer one.
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error, GetDocumentsApiErrorCallback);
            }
        }

        /// <summary>
        /// Runs after any load failure has been acknowledged. It clears IsBusy and navigates back,
        /// since the screen has no list to offer.
        /// </summary>
        private async Task GetDocumentsApiErrorCallback(CallBackTypes type)
        {
            IsBusy = false;
            await BackProc();
        }

        /// <summary>
        /// Opens the options popup for this type and operation, with the subclass's
        /// DocumentOptionsCallBack as its result handler. IsBusy is set here and is not cleared in
        /// this method.
        /// </summary>
        protected async Task OptionsProc()
        {
            if (CanExecute())
            {
                IsBusy = true;
                var options = new DocumentOptionsPage
                {
                    BindingContext = new DocumentOptionsViewModel(DocumentType, DocumentOperationType)
                    {
                        CallBack = DocumentOptionsCallBack
                    }
                };
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(options, Settings.WithAnimatePage);
            }
        }

        /// <summary>
        /// Asks for confirmation before closing, then goes on in CloseDocumentCallBack. With isNew
        /// set, the question is skipped and the close goes ahead as if confirmed.
        /// </summary>
        protected async Task CloseDocumentProc(bool isNew = false)
        {
            if (CanExecute())
            {
                IsBusy = true;

                var text = LabelCloseDocumentQuestion + Environment.NewLine + Environment.NewLine + LabelCloseDocumentQuestionEnd;
                // mm documents get wording that names WorkDocument.StockName. Acceptance explains
                // that the goods move to that stock, and Issuance that they move there temporarily
                // while on the way.
                if (DocumentType == StockDocumentTypes.mm && DocumentWay == StockDocumentWay.Acceptance)
                    text = LabelAcceptDocumentQuestion + Environment.NewLine + Environment.NewLine + LabelAcceptDocumentQuestionEnd(WorkDocument.StockName);
                else if (DocumentType == StockDocumentTypes.mm && DocumentWay == StockDocumentWay.Issuance)
                    text = LabelOnTheWayDocumentQuestion + Environment.NewLine + Environment.NewLine + LabelOnTheWayDocumentQuestionEnd(WorkDocument.StockName);

                if (isNew)
                    await CloseDocumentCallBack(CallBackTypes.Ok);
                else
                    await MessageBox.Show(LabelCloseQuestion, text, MessageBoxTypes.Question, CloseDocumentCallBack);
            }
        }

        /// <summary>
        /// On Ok it closes the document, or accepts it for an mm acceptance, then reads the final
        /// number and shows the result panel. A server fault shown by IsError ends the sequence
        /// early.
        /// </summary>
        private async Task CloseDocumentCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
            {
                try
                {
                    IsBusy = true;
                    // An mm document on the acceptance side is accepted through its own API call.
                    // Every other document is closed with the generic close call.
                    if (DocumentType == StockDocumentTypes.mm && DocumentWay == StockDocumentWay.Acceptance)
                    {
                        if (!await AcceptMmDocumentRaw())
                            return;
                    }
                    else if (!await CloseDocumentRaw())
                        return;

                    // The number is read after the close because the final document number is
                    // assigned by the close.
                    if (!await GetDocumentNumber())
                        return;

                    SoundHelper.Play(SoundType.Success);
                    // Builds the success message from DocumentId and the stock name for the two mm
                    // directions. Other types also show the new DocumentNumber.
                    if (DocumentType == StockDocumentTypes.mm && DocumentWay == StockDocumentWay.Acceptance)
                        DocumentResultMessage = LabelDocumentWasAccepted(DocumentId, WorkDocument.StockName);
                    else if (DocumentType == StockDocumentTypes.mm && DocumentWay == StockDocumentWay.Issuance)
                        DocumentResultMessage = LabelDocumentWasOnTheWay(DocumentId, WorkDocument.StockName);
                    else
                        DocumentResultMessage = LabelDocumentWasClosed(DocumentId, DocumentNumber);

                    // Hides the close and edit buttons, since the closed document can no longer be
                    // edited, and shows the result panel that enables the Next, Back and Close
                    // result commands.
                    IsDocumentResultCloseVisible = false;
                    IsResultVisible = true;
                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    await eventHelper.AddEvent(Sql.Models.EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                    await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message);
                }
                finally
                {
                    // Clears IsBusy on every path, including the early returns after a server
                    // fault.
                    IsBusy = false;
                }

            }
            else
            {
                // The question was declined, so only the busy state is undone.
                IsBusy = false;
            }
        }

        protected async Task RemoveDocumentProc()
        {
            if (!RemoveDocumentCanExecute()) return;
            // Removal always asks first, and RemoveDocumentCallBack acts only on Ok.
            await MessageBox.Show(LabelRemoveQuestion, LabelRemoveDocumentQuestion, MessageBoxTypes.Question, RemoveDocumentCallBack);
        }

        /// <summary>
        /// This deletes the document on the server and then deletes its local save, if there is one.
        /// It expects DocumentId to be numeric; a failed parse or request is shown as a connection
        /// error.
        /// </summary>
        protected async Task RemoveDocumentCallBack(CallBackTypes type)
        {
            if (type == CallBackTypes.Ok)
            {
                IsBusy = true;
                try
                {
                    Session session = new Session(Config.User, Config.Password, Config.PanelName);
                    using (StocksDocumentsApi stocksDocumentsApi = new StocksDocumentsApi(session))
                    {
                        RemoveOpenedDocumentRequest request = new RemoveOpenedDocumentRequest()
                        {
                            @params = new RemoveOpenedDocumentParams()
                            {
                                id = int.Parse(DocumentId),
                                type = DocumentType
                            }
                        };

                        RemoveOpenedDocumentResponse response = await stocksDocumentsApi.RemoveOpenDocument(request);
                        // A server fault leaves the local save and the screen as they are.
                        if (await IsError(response.errors))
                        {
                            IsBusy = false;
                            return;
                        }
                        // The local draft is removed only after the server has confirmed the
                        // delete.
                        if (saveDocument != null)
                            await DeleteWorkDocumentSave(saveDocument.Id);
                        await MessageBox.Show(LabelSuccess, LabelDocumentWasDeleted(DocumentId), MessageBoxTypes.Information);
                        // The edits are dropped before navigating back, so any later change
                        // notification does not save the deleted document again.
                        BackToOriginalDocument();
                        await BackProc();
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    await eventHelper.AddEvent(Sql.Models.EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                    await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message);
                }
            }
        }

        /// <summary>
        /// Opens the scanner for a product code. ScanningProductFinish passes the result to the
        /// subclass.
        /// </summary>
        private async Task ScanningProductProc()
        {
            if (!ScanningCanExecute()) return;

            var viewModel = new ScannerViewModel
            {
                ScanningFinish = ScanningProductFinish
            };
            var page = new ScannerPage
            {
                BindingContext = viewModel
            };
            await detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);
        }

        protected async Task ProductListProc()
        {
            if (CanExecute())
            {
                IsBusy = true;
                // Przyjecie dokumentu i weryfikacja
                Page productsPage;
                // Any verify mode gets the StockProductsPage, while New and Edit get the
                // StockAddEditProductsPage. Both pages are bound to the subclass's helper.
                if (DocumentOperationType != DocumentOperationTypes.New && DocumentOperationType != DocumentOperationTypes.Edit)
                {
                    productsPage = new StockProductsPage
                    {
                        BindingContext = GetHelper()
                    };
                }
                else
                {
                    productsPage = new StockAddEditProductsPage
                    {
                        BindingContext = GetHelper()
                    };
                }

                // In the verify modes a tabbed product page has its first tab moved to the end, so
                // a different tab opens first. A page that is not a TabbedPage is pushed
                // unchanged.
                if (productsPage is TabbedPage page && (DocumentOperationType == DocumentOperationTypes.Verify || DocumentOperationType == DocumentOperationTypes.VerifyAcceptance || DocumentOperationType == DocumentOperationTypes.VerifyIssuance))
                {
                    var firstTab = page.Children[0];
                    page.Children.Remove(firstTab);
                    page.Children.Add(firstTab);
                }
                await detailPage.Navigation.PushAsync(productsPage, Settings.WithAnimatePage);

                IsBusy = false;
            }
        }

        /// <summary>
        /// Routes the result panel's close button into the normal close flow, with its confirmation
        /// question.
        /// </summary>
        protected async Task DocumentResultCloseProc()
        {
            if (!DocumentResultCloseCanExecute()) return;
            await CloseDocumentProc();
        }

        /// <summary>
        /// Loads every product of a document page by page, publishes the full list at once, and
        /// then lets the subclass react through GetDocumentProductListEnd.
        /// </summary>
        private async Task GetDocumentProductList(int id)
        {
            // Pages hold up to 500 products. The numbering starts at 0 and reading stops once
            // results_page + 1 is no longer below results_number_page.
            const int resultLimit = 500;
            var resultPage = 0;
            List<GetProductsFromDocumentProducts> allProducts = new List<GetProductsFromDocumentProducts>();

            try
            {
                IsBusy = true;

                Session session = new Session(Config.User, Config.Password, Config.PanelName, 60);
                using (StocksDocumentsApi stocksDocumentsApi = new StocksDocumentsApi(session))
                {
                    while (true)
                    {
                        GetProductsFromDocumentRequest getProductsFromDocumentRequest = new GetProductsFromDocumentRequest
                        {
                            @params = new GetProductsFromDocumentParams
                            {
                                id = id,
                                type = DocumentType,
                                results_limit = resultLimit,
                                results_page = resultPage
                            }
                        };

                        GetProductsFromDocumentResponse response = await stocksDocumentsApi.GetProductsFromDocument(getProductsFromDocumentRequest);
                        // A server fault shown by IsError leaves ProductDocuments unchanged and
                        // skips the subclass hook.
                        if (await IsError(response.errors))
                        {
                            IsBusy = false;
                            return;
                        }

                        if (response.products != null)
                            allProducts.AddRange(response.products);

                        if (response.results_page + 1 < response.results_number_page)
                        {
                            resultPage += 1;
                            response = null;
                            continue;
                        }
                        else
                            break;
                    }
                    
                    // A single assignment after all pages have been read, so bindings never see a
                    // partial list.
                    ProductDocuments = new ObservableCollection<GetProductsFromDocumentProducts>(allProducts);
                    await GetDocumentProductListEnd();
                }
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(Sql.Models.EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The scanner page is closed first. An empty result means the scan was cancelled and
        /// nothing happens. A scanned document code is looked up as a typed one, by ChangeDocumentProc.
        /// </summary>
        private async Task ScanningDocumentFinish(string result)
        {
            // The modal is popped without awaiting the returned task, inside the UI-thread call.
            await RunOnUIThread(() =>
            {
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });
            if (string.IsNullOrEmpty(result)) return;

            // Setting DocumentId on the UI thread also updates the title before the lookup runs.
            await RunOnUIThread(async () =>
            {
                DocumentId = result;
                await ChangeDocumentProc();
            });
        }

        /// <summary>
        /// Closes the scanner, ignores an empty result, and otherwise stores the code in ProductId
        /// before the subclass's ChangeProductProc handles it.
        /// </summary>
        private async Task ScanningProductFinish(string result)
        {
            await RunOnUIThread(() =>
            {
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });
            if (string.IsNullOrEmpty(result)) return;

            await RunOnUIThread(async () =>
            {
                ProductId = result;
                await ChangeProductProc();
            });
        }

        /// <summary>
        /// Zamkniecie dokumentu
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CloseDocumentRaw()
        {
            // Sends the close request for the document whose numeric id is in DocumentId. Returns
            // false when IsError reports a fault, and a failed parse or request throws to the
            // caller's catch.
            Session session = new Session(Config.User, Config.Password, Config.PanelName, 60);
            StocksDocumentsApi stocksDocumentsApi = new StocksDocumentsApi(session);

            CloseDocumentRequest request = new CloseDocumentRequest
            {
                @params = new CloseDocumentParams
                {
                    id = int.Parse(DocumentId),
                    type = DocumentType
                }
            };

            CloseDocumentResponse response = await stocksDocumentsApi.CloseDocument(request);
            if (await IsError(response.errors))
                return false;

            return true;
        }

        /// <summary>
        /// Asks the server for this single document, by id and type, and stores its
        /// stockDocumentNumber in DocumentNumber.
        /// </summary>
        private async Task<bool> GetDocumentNumber()
        {
            Session session = new Session(Config.User, Config.Password, Config.PanelName, 60);
            StocksDocumentsApi stocksDocumentsApi = new StocksDocumentsApi(session);

            GetDocumentsRequest request = new GetDocumentsRequest
            {
                @params = new GetDocumentsRequestParams
                {
                    stockDocumentType = DocumentType,
                    stockDocumentsIds = new List<int>()
                }
            };
            request.@params.stockDocumentsIds.Add(int.Parse(DocumentId));

            GetDocumentsResponse response = await stocksDocumentsApi.GetDocuments(request);
            // The number is assigned before the fault check. An empty response or a response
            // without documents sets DocumentNumber to null.
            DocumentNumber = response.stocksDocuments?.FirstOrDefault()?.stockDocumentNumber;

            if (await IsError(response.errors))
                return false;

            // Odczyt docelowego numeru dokumentu
            return true;
        }

        /// <summary>
        /// Accepts an mm document on the target side. Unlike the close request, it sends only the
        /// id, with no type. Returns true when no fault is reported.
        /// </summary>
        private async Task<bool> AcceptMmDocumentRaw()
        {
            Session session = new Session(Config.User, Config.Password, Config.PanelName, 60);
            StocksDocumentsApi stocksDocumentsApi = new StocksDocumentsApi(session);

            AcceptMmDocumentRequest request = new AcceptMmDocumentRequest
            {
                @params = new AcceptMmDocumentParams
                {
                    id = int.Parse(DocumentId)
                }
            };

            AcceptMmDocumentResponse response = await stocksDocumentsApi.AcceptMmDocument(request);
            return !await IsError(response.errors);
        }

        /// <summary>
        /// Treats any non-zero fault code, negative ones included, as an error. The fault text is
        /// logged as a warning and shown, with a null text replaced by an empty string, and the
        /// method returns true so that callers can stop.
        /// </summary>
        protected async Task<bool> IsError(Error errors)
        {
            if (errors != null && errors.faultCode != 0)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_warning, errors.faultString ?? "", true);
                await MessageBox.Show(LabelError, errors.faultString ?? "");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends only the note of WorkDocument to the server. A WorkDocument without an id makes
        /// id.Value throw, which ends in the connection-error message, and the method then returns
        /// false.
        /// </summary>
        private async Task<bool> SaveDocumentNote()
        {
            try
            {
                IsBusy = true;
                Session session = new Session(Config.User, Config.Password, Config.PanelName, 60);
                StocksDocumentsApi stocksDocumentsApi = new StocksDocumentsApi(session);

                UpdateDocumentRequest request = new UpdateDocumentRequest
                {
                    @params = new UpdateDocumentParams
                    {
                        stockDocumentId = WorkDocument.id.Value,
                        stockDocumentType = DocumentType,
                        note = WorkDocument.note
                    }
                };

                UpdateDocumentResponse response = await stocksDocumentsApi.UpdateDocument(request);
                return !await IsError(response.errors);
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(Sql.Models.EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message);
                return false;
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Opens the note popup on the same WorkDocument instance, so edits in the popup change the
        /// document directly. The close command and the callback both lead to
        /// CloseDocumentNoteProc.
        /// </summary>
        protected async Task ShowNote()
        {
            await PopupNavigation.Instance.PushAsync(new DocumentNotePopup
            {
                BindingContext = new DocumentNotePopupViewModel
                {
                    DocumentNoteCloseCommand = DocumentNoteCloseCommand,
                    WorkDocument = WorkDocument,
                    CallBack = CloseDocumentNoteProcCallback
                }
            }, Settings.WithAnimatePage);
        }

        /// <summary>
        /// Clears IsBusy first, so that CloseDocumentNoteCanExecute lets the close go ahead.
        /// </summary>
        async Task CloseDocumentNoteProcCallback(CallBackTypes type)
        {
            IsBusy = false;
            await CloseDocumentNoteProc();
        }
        protected async Task CloseDocumentNoteProc()
        {
            if (!CloseDocumentNoteCanExecute()) return;
            await PopupNavigation.Instance.PopAsync(Settings.WithAnimatePage);
            // Nothing is sent when the note matches the note as loaded. A null OriginalDocument
            // counts as a change unless the note is also null.
            if (WorkDocument.note != OriginalDocument?.note)
            {
                // A changed note is sent to the server only in Verify and VerifyAcceptance. In the
                // other modes it stays only in WorkDocument.
                if (DocumentOperationType == DocumentOperationTypes.Verify || DocumentOperationType == DocumentOperationTypes.VerifyAcceptance)
                    await SaveDocumentNote();
            }
        }

        /// <summary>
        /// Default header for a new document: netto prices in PLN, FIFO queue, preorder products
        /// set to y and a national VAT invoice, with the creation date taken from the device clock.
        /// Subclasses may override it.
        /// </summary>
        protected virtual DocumentModel CreateNewDocumentHeader()
        {
            return new DocumentModel
                                   {
                                       saleDocumentCreationDate = DateTime.Now,
                                       priceType = StockDocumentPriceType.netto,
                                       currencyForPurchasePrice = "PLN",
                                       productsInPreorder = StockDocumentProductsInPreorder.y,
                                       queueType = StockDocumentQueueType.fifo,
                                       purchaseDocument = new StockDocumentPurchaseDocument() { type = StockDocumentPurchaseDocumentTypes.national_VAT_invoice },
                                       DocumentType = this.DocumentType
                };
        }
        #endregion

        #region Abstract methods
        /// <summary>
        /// Returns the object used as BindingContext for the product pages. GetDocumentListProc
        /// loads nothing while it is non-null.
        /// </summary>
        protected abstract object GetHelper();

        /// <summary>
        /// Handles the code that ScanningProductFinish has just stored in ProductId.
        /// </summary>
        protected abstract Task ChangeProductProc();

        /// <summary>
        /// Called after ProductDocuments has been replaced with the full product list of the loaded
        /// document.
        /// </summary>
        protected abstract Task GetDocumentProductListEnd();

        /// <summary>
        /// Receives the choice from the options popup and from the settings, note and correct
        /// commands.
        /// </summary>
        protected abstract Task DocumentOptionsCallBack(DocumentOptionsCallBackTypes callBack);

        /// <summary>
        /// Runs the result panel's Next action. The panel offers it only while
        /// DocumentResultNextCanExecute allows it.
        /// </summary>
        protected abstract Task DocumentResultNextProc();

        /// <summary>
        /// Runs the result panel's Back action, which is either finishing the operation or
        /// returning to the document list, depending on the operation type.
        /// </summary>
        protected abstract Task DocumentResultBackProc();
        #endregion
    }
}
