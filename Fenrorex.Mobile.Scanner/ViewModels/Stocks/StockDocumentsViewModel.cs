/*
 * Runs a scanner screen for creating or editing a stock document: it sets up a working document
 * header and a StockHelper, takes scanned product codes with a count and optional price, and
 * passes the grouped lines to AddDocumentProducts in pages. A new document starts in
 * CreateNewTempDocument when the page appears, and an existing one is set up in
 * GetDocumentProductListEnd once its products are loaded. Both paths check for saved unfinished
 * state and ask whether to restore it before focusing the product entry. Sending opens a popup of
 * save options, and its callback chooses save, close or delete. The result-screen handlers clear
 * the shared fields (Helper, WorkDocument, ProductId, ProductCount, ProductPrice) before going
 * back, moving to the next document or reopening the current one for editing.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Extensions;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models.Locations;
using Fenrorex.Mobile.Common.Services.Models.Products;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views.Stocks;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public abstract partial class StockDocumentsViewModel : BaseStockViewModel
    {
        /// <summary>
        /// Largest number of grouped product lines handed to AddDocumentProducts in one call;
        /// AddAllProducts splits the full list with MakePage using this size.
        /// </summary>
        const int pageSize = 100;

        /// <summary>
        /// Holds the scanned products of the current document. A new instance is built for each new
        /// or loaded document and set to null when leaving it. CreateNewTempDocument does nothing
        /// while this is non-null.
        /// </summary>
        StockHelper helper;
        public StockHelper Helper
        {
            get => helper;
            set => SetProperty(ref helper, value);
        }

        /// <summary>
        /// Kept as entry text and parsed with decimal.TryParse in ChangeProductProc, where
        /// unparseable text counts as 0. "1" is restored after every add or reset.
        /// </summary>
        string productCount = "1";
        public string ProductCount
        {
            get => productCount;
            set => SetProperty(ref productCount, value);
        }

        /// <summary>
        /// Empty means no price. Empty or unparseable text parses to 0, and a 0 price is passed to
        /// StockProductAdd as null.
        /// </summary>
        string productPrice = string.Empty;
        public string ProductPrice
        {
            get => productPrice;
            set => SetProperty(ref productPrice, value);
        }

        public string LabelLocation => Loc.ByKeyDefault("LokalizacjaWMagazynie", "Lokalizacja w magazynie");

        /// <summary>
        /// Recovery prompt text for a new document, shown by CreateNewTempDocument. The next label
        /// is the edit variant used by GetDocumentProductListEnd, and both get LabelAskContinue
        /// appended.
        /// </summary>
        public string LabelDokumentIsSaveNew => Loc.ByKeyDefault("ZwrocUwageZePoprzednioTworzonyDokumentNieZostalJeszczeUkonczony", "Zwróć uwagę, że poprzednio tworzony dokument nie został jeszcze ukończony") + ".";

        public string LabelDokumentIsSave => Loc.ByKeyDefault("ZwrocUwageZePoprzedniaEdycjaDokumentuNieZostalaJeszczeUkonczona", "Zwróć uwagę, że poprzednia edycja dokumentu nie została jeszcze ukończona") + ".";

        public string LabelRecoverQuestion => Loc.ByKeyDefault("PrzywracanieDokumentu", "Przywracanie dokumentu");

        public string LabelAskContinue => Environment.NewLine + Environment.NewLine + Loc.ByKeyDefault("CzyChceszPrzywrocicPoprzednioZapisanyStan", "Czy chcesz przywrócić poprzednio zapisany stan") + "?";


        public string LabelNewId => Loc.ByKeyDefault("ZostanieNadanyAutomatyczniePoPrzeslaniuWynikowDoPanelu", "Zostanie nadany automatycznie po przesłaniu wyników do panelu");

        public string LabelDocumentNumber => Loc.ByKeyDefault("KodDokumentu", "Kod dokumentu");

        public string LabelDocumentIdSmall => Loc.ByKeyDefault("KodDokumentu", "Kod dokumentu");

        /// <summary>
        /// The scanned code fills the {0} placeholder. This text is the question that offers an
        /// online lookup after a product is missing locally.
        /// </summary>
        public string LabelWantSynchronization(string produckId) => Loc.ByKeyDefault("CzyChceszTerazSprawdzicOnLineCzyTowarOKodzieXIstniejeWPaneluGarveRelShop", "Czy chcesz teraz sprawdzić on-line czy towar o kodzie {0} istnieje w panelu GarveRel Shop", produckId) + "?";

        public string LabelLastProductSynchronization(string czas) => Loc.ByKeyDefault("DataOstatniejSynchronizacjiKodowTowarowToX", "Data ostatniej synchronizacji kodów towarów to: {0}", czas);

        public string LabelProductNotFoundTitle => Loc.ByKeyDefault("NieOdnalezionoProduktuOTakimKodzie", "Nie odnaleziono towaru o takim kodzie");

        public string LabelProductNotFoundInShop(string produckId) => Loc.ByKeyDefault("ZeskanowanyKodXNieZostalOdnalezionyWBaziePaneluGarveRelShop", "Zeskanowany kod {0} nie został odnaleziony w bazie panelu GarveRel Shop", produckId) + ".";

        public string LabelSyncQuestion => Loc.ByKeyDefault("SynchronizacjaDokumentu", "Synchronizacja dokumentu");

        public string LabelSendQuestion => Loc.ByKeyDefault("CzyNaPewnoChceszZsynchronizowacTenDokument", "Czy na pewno chcesz zsynchronizować ten dokument") + "?";

        public string LabelStopQuestion => Loc.ByKeyDefault("CzyNaPewnoChceszPrzerwacTeOperacje", "Czy na pewno chcesz przerwać tę operację") + "? " + Environment.NewLine + Environment.NewLine + Loc.ByKeyDefault("JejDotychczasowyStanZostanieZapisanyIBedzieMoznaGoPrzywrocicBadxUsunacPrzedPonownaEdycjaTegoDokumentu", "Jej dotychczasowy stan zostanie zapisany i będzie można go przywrócić bądź usunąć przed ponowną edycją tego dokumentu") + ".";

        Fenrorex.Mobile.Common.Mvvm.Commands.CommandAsync<ContentPage> appearingCommand;
        /// <summary>
        /// Each command is created on first access and cached in its field, so bindings always get
        /// the same instance.
        /// </summary>
        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new Fenrorex.Mobile.Common.Mvvm.Commands.CommandAsync<ContentPage>(AppearingProc, CanExecute<ContentPage>));

        Fenrorex.Mobile.Common.Mvvm.Commands.CommandAsync sendResultsCommand;
        public ICommand SendResultsCommand => sendResultsCommand ?? (sendResultsCommand = new Fenrorex.Mobile.Common.Mvvm.Commands.CommandAsync(SendResultsProc, CanExecute));

        Fenrorex.Mobile.Common.Mvvm.Commands.CommandAsync changeProductCommand;
        public ICommand ChangeProductCommand => changeProductCommand ?? (changeProductCommand = new Fenrorex.Mobile.Common.Mvvm.Commands.CommandAsync(ChangeProductProc, CanExecute));

        Fenrorex.Mobile.Common.Mvvm.Commands.CommandAsync stopDocumentEditCommand;
        public ICommand StopDocumentEditCommand => stopDocumentEditCommand ?? (stopDocumentEditCommand = new Fenrorex.Mobile.Common.Mvvm.Commands.CommandAsync(StopDocumentEditProc, StopDocumentEditCanExecute));

        /// <summary>
        /// Stopping is blocked while work is running or the result view is shown; in that state the
        /// result-screen handlers take over.
        /// </summary>
        public bool StopDocumentEditCanExecute() => !IsBusy && !IsResultVisible;

        Fenrorex.Mobile.Common.Mvvm.Commands.CommandAsync documentResultEditThisCommand;
        public ICommand DocumentResultEditThisCommand => documentResultEditThisCommand ?? (documentResultEditThisCommand = new Fenrorex.Mobile.Common.Mvvm.Commands.CommandAsync(DocumentResultEditThisProc, DocumentResultCloseCanExecute));

        /// <summary>
        /// Reopens the document that was just saved so it can be edited further. For a new document
        /// it reloads the list, switches to Edit mode and selects the saved document by id. In Edit
        /// mode it selects WorkDocument again.
        /// </summary>
        protected async Task DocumentResultEditThisProc()
        {
            if (!DocumentResultCloseCanExecute())
                return;

            // Captured before DocumentId is cleared below, because it is needed to find the saved
            // document in the reloaded list.
            var docId = DocumentId;

            Helper.LastScannedProduct = null;
            Helper = null;
            ProductId = string.Empty;
            ProductPrice = string.Empty;
            DocumentId = string.Empty;
            ProductCount = "1";
            OriginalDocument = null;
            if (DocumentOperationType == DocumentOperationTypes.New)
            {
                // The handler is detached before the reference is dropped so the old header no
                // longer reports changes into this view model.
                if (WorkDocument != null)
                    WorkDocument.PropertyChanged -= WorkDocument_PropertyChanged;
                WorkDocument = null;

                await GetDocumentListProc();

                // The mode changes only after the list reload, so later result actions take the
                // edit branches, and the help id follows the new mode.
                DocumentOperationType = DocumentOperationTypes.Edit;
                HelpId = StockOperationsViewModel.GetHelpMessageIdentForEdit(DocumentType);

                // Selects the newly created document when it appears in the reloaded list.
                var idx = DocumentList.IndexOf(DocumentList.FirstOrDefault(doc => doc.id.ToString() == docId));
                // The index is -1 when no listed document has the captured id, and then nothing is
                // selected.
                if (idx >= 0)
                    SelectedDocument = DocumentList[idx];

                // Raised so that bindings read the result-button labels again after the operation
                // type changed.
                OnPropertyChanged(nameof(LabelDocumentResultNext));
                OnPropertyChanged(nameof(LabelDocumentResultBack));
            }
            else
            {
                // In Edit mode the current working header becomes the selection again.
                SelectedDocument = WorkDocument;
            }
            IsDocumentListOpen = false;
            IsResultVisible = false;
            IsDocumentResultCloseVisible = true;
        }

        /// <summary>
        /// Leaves the result screen for the next piece of work. A new document starts another
        /// temporary document. In Edit mode the next document in the list is selected, wrapping to
        /// the first after the last.
        /// </summary>
        protected override async Task DocumentResultNextProc()
        {
            if (!DocumentResultNextCanExecute())
                return;

            var docId = DocumentId;

            Helper = null;
            ProductId = string.Empty;
            ProductPrice = string.Empty;
            DocumentId = string.Empty;
            ProductCount = "1";
            OriginalDocument = null;
            if (WorkDocument != null)
                WorkDocument.PropertyChanged -= WorkDocument_PropertyChanged;
            WorkDocument = null;
            if (DocumentOperationType == DocumentOperationTypes.New)
            {
                IsDocumentListOpen = false;
                IsResultVisible = false;
                IsDocumentResultCloseVisible = true;

                // Helper was nulled above; without that, CreateNewTempDocument would return at
                // once.
                await CreateNewTempDocument();
            }
            else
            {
                IsDocumentListOpen = false;
                IsResultVisible = false;
                IsDocumentResultCloseVisible = true;

                // Example: with 3 documents and the saved one at index 2, Count 3 equals 2 + 1, so
                // the first is selected; at index 0, index 1 is selected. An id that is not found
                // gives -1, which selects index 0.
                var idx = DocumentList.IndexOf(DocumentList.FirstOrDefault(doc => doc.id.ToString() == docId));
                SelectedDocument = DocumentList.Count == idx + 1 ? DocumentList.First() : DocumentList[idx + 1];
            }
        }

        protected override async Task DocumentResultBackProc()
        {
            if (!DocumentResultBackCanExecute())
                return;

            // Shared with the stop confirmation, so backing out and abandoning an edit reset the
            // same fields.
            await DocumentResultBack();
        }

        /// <summary>
        /// Clears the per-document state. A new document leaves by popping the detail page. In Edit
        /// mode the document list is reopened and reloaded.
        /// </summary>
        async Task DocumentResultBack()
        {
            Helper = null;
            ProductId = string.Empty;
            ProductPrice = string.Empty;
            DocumentId = string.Empty;
            ProductCount = "1";
            OriginalDocument = null;
            if (WorkDocument != null)
                WorkDocument.PropertyChanged -= WorkDocument_PropertyChanged;
            WorkDocument = null;
            if (DocumentOperationType == DocumentOperationTypes.New)
            {
                await detailPage.Navigation.PopAsync(Settings.WithAnimatePage);
            }
            else
            {
                IsDocumentListOpen = true;
                IsResultVisible = false;
                IsDocumentResultCloseVisible = true;

                await GetDocumentListProc();
            }
        }

        async Task StopDocumentEditProc()
        {
            if (!StopDocumentEditCanExecute())
                return;

            // On confirmation, StopDocumentEditCallBack abandons the edit through
            // DocumentResultBack; any other answer leaves the edit as it is.
            await Scanner.Common.MessageBox.Show(LabelQuestion, LabelStopQuestion, MessageBoxTypes.Question, StopDocumentEditCallBack);
        }

        async Task StopDocumentEditCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
            {
                await DocumentResultBack();
            }
        }

        /// <summary>
        /// Opens the quantity correction page bound to the same Helper instance, so it works on
        /// this document's scanned products.
        /// </summary>
        async Task ChangeProductQuantityProc()
        {
            if (!CanExecute())
                return;

            IsBusy = true;

            await detailPage.Navigation.PushAsync(new ChangeQuantityPage() { BindingContext = Helper }, Settings.WithAnimatePage);

            // Cleared when the push completes, not when the pushed page is closed.
            IsBusy = false;
        }

        /// <summary>
        /// Opens the settings page for the working header and document type, passing along the
        /// current help id.
        /// </summary>
        async Task DocumentSettingsProc()
        {
            if (!CanExecute())
                return;

            IsBusy = true;

            var viewModel = new StockDocumentSettingsViewModel(WorkDocument, DocumentType)
            {
                HelpId = HelpId,
            };

            await detailPage.Navigation.PushAsync(new StockDocumentSettings() { BindingContext = viewModel }, Settings.WithAnimatePage);

            IsBusy = false;
        }

        /// <summary>
        /// Raises a change for the whole Helper property whenever the helper reports a change, so
        /// bindings to its members refresh.
        /// </summary>
        void Helper_StockHelperChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Helper));
        }

        /// <summary>
        /// Starts a new, unsaved document. The guard stops this from running again on later
        /// Appearing events while a document is in progress. OriginalDocument and WorkDocument are
        /// two separate headers; the original is the baseline that CreateUpdateDocumentParams
        /// compares the note against.
        /// </summary>
        async Task CreateNewTempDocument()
        {
            if (Helper != null)
                return;

            // Shows placeholder text instead of a number until the panel assigns one.
            DocumentNumber = LabelNewId;
            if (WorkDocument != null)
                WorkDocument.PropertyChanged -= WorkDocument_PropertyChanged;
            OriginalDocument = CreateNewDocumentHeader();
            WorkDocument = CreateNewDocumentHeader();
            WorkDocument.Init();

            // The PropertyChanged handler is attached after this check, to whatever WorkDocument
            // is in place once the check has run.
            await CheckWorkDocumentSave();

            WorkDocument.PropertyChanged += WorkDocument_PropertyChanged;
            // A new document's helper is keyed by the temporary number and starts with no
            // products. AddAllProducts renames it to the real number once that is known.
            Helper = new StockHelper(GetTempdocumentNumber(), Enumerable.Empty<SaveStateExtend>(), HelpId, StockHelper.ConvertType(DocumentType));
            Helper.StockHelperChanged += Helper_StockHelperChanged;
            Helper.WorkDocument = WorkDocument;
            await Helper.Init(false);

            // Asks about recovery when the helper has saved stock state or a saved work document
            // exists; otherwise focus goes straight to the product entry.
            if (await Helper.CheckStockSave() || saveDocument != null)
            {
                await MessageBox.Show(LabelRecoverQuestion, LabelDokumentIsSaveNew + LabelAskContinue, MessageBoxTypes.Question, CreateNewTempCallBack);
            }
            else
            {
                await EntryFocus(nameof(ProductId));
            }
        }

        /// <summary>
        /// Declining the recovery deletes the helper's saved state and any saved work document,
        /// then restores the original header. Helper.WorkDocument is reassigned so the helper
        /// points at the header left in place. Accepting keeps the saved state. Focus moves to the
        /// product entry in both cases.
        /// </summary>
        async Task CreateNewTempCallBack(CallBackTypes callBack)
        {
            if (callBack != CallBackTypes.Ok)
            {
                await Helper.DeleteStockSave();
                if (saveDocument != null)
                {
                    await DeleteWorkDocumentSave(saveDocument.Id);

                    BackToOriginalDocument();
                }
                Helper.WorkDocument = WorkDocument;
            }

            await EntryFocus(nameof(ProductId));
        }

        /// <summary>
        /// Builds the create request from the configured stock, the document type and the note
        /// typed on the working header.
        /// </summary>
        protected virtual CreateDocumentParams CreateCreateDocumentParams() => new CreateDocumentParams()
        {
            stockId = Config.StockId,
            type = DocumentType,
            note = WorkDocument.note,
        };

        /// <summary>
        /// Builds the update request. The document number must be numeric; text such as the
        /// placeholder from LabelNewId turns into -1.
        /// </summary>
        protected virtual UpdateDocumentParams CreateUpdateDocumentParams()
        {
            if (!int.TryParse(DocumentNumber, out int newStockDocumentId))
                newStockDocumentId = -1;

            // The note is sent only when it changed: if both headers hold the same note, null goes
            // out.
            return new UpdateDocumentParams()
            {
                stockDocumentId = newStockDocumentId,
                stockDocumentType = DocumentType,
                stockId = Config.StockId,
                note = WorkDocument.note != OriginalDocument.note ? WorkDocument.note : null,
            };
        }

        /// <summary>
        /// Creates the document on the panel and returns true only when a non-negative id comes
        /// back. On success the id becomes both DocumentId and DocumentNumber, and any saved work
        /// document is deleted. API faults, a missing or negative id, and exceptions each show an
        /// error and return false.
        /// </summary>
        private async Task<bool> CreateNewDocumentProc()
        {
            try
            {
                IsBusy = true;

                // A session is built for each call from the configured user, password and panel
                // name.
                var api = new StocksDocumentsApi(new Session(Config.User, Config.Password, Config.PanelName));

                var request = new CreateDocumentRequest
                {
                    @params = CreateCreateDocumentParams()
                };

                var response = await api.CreateDocument(request);

                // With a null errors object the lifted comparison null > 0 is false, so the
                // response counts as fault-free.
                if (response.errors?.faultCode > 0)
                {
                    await eventHelper.AddEvent(Mobile.Scanner.Sql.Models.EventCode.scanner_app_warning, response.errors.faultString, true);
                    // The error dialogs use CreateNewDocumentCallBack, so a Cancel answer pops the
                    // detail page.
                    await Scanner.Common.MessageBox.Show(LabelError, response.errors.faultString!, MessageBoxTypes.Error, CreateNewDocumentCallBack);
                    return false;
                }

                if (response.id == null || response.id < 0)
                {
                    await Scanner.Common.MessageBox.Show(LabelError, LabelEmpty, MessageBoxTypes.Error, CreateNewDocumentCallBack);
                    return false;
                }
                else
                {
                    DocumentId = response.id.ToString();
                    DocumentNumber = response.id.ToString();
                    // With Ok the callback only clears IsBusy.
                    await CreateNewDocumentCallBack(CallBackTypes.Ok);

                    if (saveDocument != null)
                    {
                        await DeleteWorkDocumentSave(saveDocument.Id);
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                // The inner exception's message is preferred when there is one, both in the logged
                // event and in the dialog.
                await eventHelper.AddEvent(Mobile.Scanner.Sql.Models.EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                await Scanner.Common.MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error, CreateNewDocumentCallBack);
                return false; ;
            }
        }

        /// <summary>
        /// Only Cancel pops the detail page; IsBusy is cleared for every answer.
        /// </summary>
        async Task CreateNewDocumentCallBack(CallBackTypes type)
        {
            if (type == CallBackTypes.Cancel)
                await detailPage.Navigation.PopAsync(Settings.WithAnimatePage);

            IsBusy = false;
        }

        /// <summary>
        /// Sets IsBusy and leaves it set; SaveDocumentOptionsCallBack clears it as its first step.
        /// </summary>
        async Task SendResultsProc()
        {
            if (!CanExecute())
                return;

            IsBusy = true;

            await PopupNavigation.Instance.PushAsync(
                new SaveDocumentOptionsPage() { BindingContext = new SaveDocumentOptionsViewModel(DocumentType, DocumentOperationType) { CallBack = SaveDocumentOptionsCallBack } },
                Settings.WithAnimatePage);
        }

        /// <summary>
        /// Turns the helper's saved entries into one line per product and size and passes them to
        /// AddDocumentProducts in pages. Example: two scans of the same product and size,
        /// quantities 3 and 2, with net prices 10 (older) and 12 (newer), become one line with
        /// quantity 5 and purchase price 12.
        /// </summary>
        async Task AddAllProducts()
        {
            IsBusy = true;

            var stockProducts = await Helper.GetSave();

            // With nothing saved, no lines are sent; only the result message is set.
            if (stockProducts == null || stockProducts.Count <= 0)
            {
                IsBusy = false;
                DocumentResultMessage = DocumentOperationType == DocumentOperationTypes.New ? LabelDocumentWasCreated(DocumentNumber) : LabelDocumentWasSaved(DocumentNumber);
                return;
            }

            List<SetProductsInDocumentProducts> productQuantities;
            // The purchase price is taken only for pz and pw documents, from the newest entry that
            // has one. In both branches the location comes from the newest entry that has a
            // location.
            if (DocumentType == StockDocumentTypes.pz || DocumentType == StockDocumentTypes.pw)
            {
                productQuantities = stockProducts.GroupBy(x => new
                {
                    x.ProductExtensions.ProductId,
                    x.ProductExtensions.SizeId,
                }).Select(g => new SetProductsInDocumentProducts
                {
                    product = g.Key.ProductId,
                    size = g.Key.SizeId,
                    quantity = g.Sum(x => x.Quantity),
                    productPurchasePrice = g.Where(x => x.ProductExtensions.ProductId == g.Key.ProductId && x.ProductExtensions.SizeId == g.Key.SizeId && x.ProductExtensions.PriceNet != null)
                    .OrderByDescending(x => x.CreationDate).Select(x => x.ProductExtensions.PriceNet).FirstOrDefault(),
                    locationId = LocationHelper.GetUndefinedOrClearLocationId(g.Where(x => x.LocationId != null).OrderByDescending(x => x.CreationDate).FirstOrDefault()?.LocationId),
                    locationTextId = LocationHelper.GetLocationTextId(WorkDocument.stockId, g.Where(x => x.LocationId != null).OrderByDescending(x => x.CreationDate).FirstOrDefault()?.LocationId,
                    g.Where(x => x.LocationId != null).OrderByDescending(x => x.CreationDate).FirstOrDefault()?.LocationPath,
                    documentLocationMask),
                }).ToList();
            }
            else
            {
                productQuantities = stockProducts.GroupBy(x => new
                {
                    x.ProductExtensions.ProductId,
                    x.ProductExtensions.SizeId,
                }).Select(g => new SetProductsInDocumentProducts
                {
                    product = g.Key.ProductId,
                    size = g.Key.SizeId,
                    quantity = g.Sum(x => x.Quantity),
                    locationId = LocationHelper.GetUndefinedOrClearLocationId(g.Where(x => x.LocationId != null).OrderByDescending(x => x.CreationDate).FirstOrDefault()?.LocationId),
                    locationTextId = LocationHelper.GetLocationTextId(WorkDocument.stockId, g.Where(x => x.LocationId != null).OrderByDescending(x => x.CreationDate).FirstOrDefault()?.LocationId,
                    g.Where(x => x.LocationId != null).OrderByDescending(x => x.CreationDate).FirstOrDefault()?.LocationPath,
                    documentLocationMask),
                }).ToList();
            }

            // Drops lines that carry nothing: zero quantity, no price and no location. For
            // example, scans of +2 and -2 with no price or location sum to 0 and are removed.
            var productQuantitiesWithData = productQuantities.Where(x => x.quantity != 0 || x.productPurchasePrice != null || x.locationId != null || !string.IsNullOrWhiteSpace(x.locationTextId)).ToList();

            // Adds the quantity from Helper.ProductList for the same product and size to each
            // remaining line, e.g. 3 saved plus 10 listed gives 13. Products found only in
            // ProductList get no line of their own.
            if (Helper.ProductList != null && Helper.ProductList.Count() > 0)
            {
                foreach (var item in productQuantitiesWithData)
                {
                    var stockProd = Helper.ProductList.Where(x => x.ProductExtensions.ProductId == item.product && x.ProductExtensions.SizeId == item.size).FirstOrDefault();
                    if (stockProd != null)
                        item.quantity += stockProd.Quantity;
                }
            }

            var productQuantitiesInPages = productQuantitiesWithData.MakePage(pageSize);

            foreach (var item in productQuantitiesInPages)
            {
                // The first page that fails stops the loop. A new document is then passed to
                // RemoveDocumentCallBack with Ok, and UpdateToSend and the number update are
                // skipped.
                var res = await AddDocumentProducts(item.ToList());
                if (!res)
                {
                    if (DocumentOperationType == DocumentOperationTypes.New)
                        await RemoveDocumentCallBack(CallBackTypes.Ok);
                    return;
                }
            }
            // Reached only after every page succeeded; the original saved entries are handed back
            // to the helper.
            await Helper.UpdateToSend(stockProducts);

            // If the helper is still keyed by the temporary number, it is moved to the real
            // document number.
            if (Helper.DocumentNr == GetTempdocumentNumber())
            {
                await Helper.UpdateTempNumber(DocumentNumber);
            }

            IsBusy = false;
        }

        protected override async Task ChangeProductProc()
        {
            if (!CanExecute())
                return;
            // The first attempt is marked so that a missing product leads to the online lookup
            // question rather than straight to an error.
            await ChangeProductProc(true);
        }

        /// <summary>
        /// Adds the scanned code with the entered count and price. Parsing follows the current
        /// culture. When both count and price parse to 0, for example count "0" with an empty
        /// price, the method returns at once.
        /// </summary>
        private async Task ChangeProductProc(bool isFirst)
        {
            if (!decimal.TryParse(ProductCount, out var count))
                count = 0;
            if (!decimal.TryParse(ProductPrice, out var price))
                price = 0;

            if (count == 0 && price == 0)
                return;
            IsBusy = true;

            var product = await productsHelper.GetProductFirst(ProductId);

            // On the first miss the user sees the last product synchronization time and is asked
            // about an online check; ChangeProductCallBack refreshes the code from the panel and
            // retries with isFirst false. A second miss shows a not-found error instead.
            if (product == null && isFirst)
            {
                var date = Config.LastProductSynchronization;
                string dateStr = LabelNoData;
                // Zero ticks is the default DateTime, which is shown as LabelNoData.
                if (date.Ticks != 0)
                {
                    dateStr = date.ToShortDateString() + " " + date.ToLongTimeString();
                }

                await Scanner.Common.MessageBox.Show(LabelProductNotFoundTitle,
                    LabelLastProductSynchronization(dateStr) + Environment.NewLine + Environment.NewLine +
                    LabelWantSynchronization(ProductId),
                    MessageBoxTypes.Question,
                    ChangeProductCallBack);
            }
            else if (product == null)
            {
                await Scanner.Common.MessageBox.Show(LabelError, LabelProductNotFoundInShop(ProductId), MessageBoxTypes.Error, ChangeProductCallBack);
            }
            else
            {
                GetLocations? location = null;
                // A default location is filled in only when location assignment is enabled and
                // this product and size is not yet among AllStockProducts, so only the first scan
                // of an item gets it.
                if (Helper.IsLocationAssignEnable && !Helper.AllStockProducts.Where(x => x.ProductExtensions.ProductId == product.ProductID && x.ProductExtensions.SizeId == product.SizeID).Any())
                {
                    var stockLocation = product.StockLocations.Where(stockLocation => stockLocation.stockId == WorkDocument.stockId).FirstOrDefault();
                    if (stockLocation != null)
                    {
                        if (stockLocation.stockLocationId.HasValue)
                        {
                            location = new GetLocations()
                            {
                                locationId = stockLocation.stockLocationId.Value,
                                locationCode = stockLocation.stockLocationCode,
                                locationPath = string.IsNullOrEmpty(stockLocation.stockLocationTextId) ? string.Empty : stockLocation.stockLocationTextId!.Replace($"M{WorkDocument.stockId}\\", "")
                            };
                        }
                    }
                }

                // A zero price is passed as null, so 0 means no price was given.
                if (price == 0)
                {
                    await Helper.StockProductAdd(ProductId, product, count, null, location);
                }
                else
                {
                    await Helper.StockProductAdd(ProductId, product, count, price, location);
                }
                // Resets the entry for the next scan.
                ProductId = string.Empty;
                ProductPrice = string.Empty;
                ProductCount = "1";
                await EntryFocus(nameof(ProductId));
                IsBusy = false;
            }
        }

        /// <summary>
        /// Ok refreshes the code from the panel and retries the add once with isFirst false. Any
        /// other answer discards the entry and clears IsBusy.
        /// </summary>
        async Task ChangeProductCallBack(CallBackTypes type)
        {
            if (type == CallBackTypes.Ok)
            {
                await productsHelper.UpdateProductByCodeFromPanel(new List<string>() { ProductId }, false);
                await ChangeProductProc(false);
            }
            else
            {
                ProductId = string.Empty;
                ProductPrice = string.Empty;
                ProductCount = "1";
                await EntryFocus(nameof(ProductId));
                IsBusy = false;
            }
        }

        /// <summary>
        /// Sets up an existing document: the helper is keyed by DocumentId and seeded from the
        /// loaded ProductDocuments, then the same recovery check as for a new document runs.
        /// </summary>
        protected override async Task GetDocumentProductListEnd()
        {
            Helper = new StockHelper(DocumentId, SaveStateExtend.Convert(ProductDocuments), HelpId, StockHelper.ConvertType(DocumentType));
            Helper.StockHelperChanged += Helper_StockHelperChanged;
            Helper.WorkDocument = WorkDocument;
            await Helper.Init(true);

            if (await Helper.CheckStockSave() || saveDocument != null)
            {
                await MessageBox.Show(LabelRecoverQuestion, LabelDokumentIsSave + LabelAskContinue,
                    MessageBoxTypes.Question, GetDocumentTempCallBack);
            }
            else
            {
                IsDocumentListOpen = false;
                IsBusy = false;

                await EntryFocus(nameof(ProductId));
            }
        }

        /// <summary>
        /// Unlike CreateNewTempCallBack, this one reassigns Helper.WorkDocument on both answers,
        /// then closes the list and clears IsBusy.
        /// </summary>
        async Task GetDocumentTempCallBack(CallBackTypes callBack)
        {
            if (callBack != CallBackTypes.Ok)
            {
                await Helper.DeleteStockSave();
                if (saveDocument != null)
                {
                    await DeleteWorkDocumentSave(saveDocument.Id);

                    BackToOriginalDocument();
                }
            }
            Helper.WorkDocument = WorkDocument;
            IsDocumentListOpen = false;
            IsBusy = false;

            await EntryFocus(nameof(ProductId));
        }

        protected override object GetHelper() => Helper;

        /// <summary>
        /// Handles the choice made in the save options popup and clears the IsBusy that
        /// SendResultsProc set. For an existing document, closing runs EditDocumentProc,
        /// AddAllProducts and CloseDocumentProc in that order, so the products are added before the
        /// document is closed. A new document first asks for confirmation through
        /// CreateAndCloseDocCallback.
        /// </summary>
        protected async Task SaveDocumentOptionsCallBack(SaveDocumentOptionsCallBackTypes callBack)
        {
            IsBusy = false;
            if (callBack == SaveDocumentOptionsCallBackTypes.CloseDoc)
            {
                if (DocumentOperationType == DocumentOperationTypes.New)
                {
                    await MessageBox.Show(LabelCloseQuestion,
                        LabelCloseDocumentQuestion + Environment.NewLine + Environment.NewLine +
                        LabelCloseDocumentQuestionEnd,
                        MessageBoxTypes.Question, CreateAndCloseDocCallback);
                }
                else
                {
                    await EditDocumentProc();
                    await AddAllProducts();
                    await CloseDocumentProc(false);
                }
            }
            else if (callBack == SaveDocumentOptionsCallBackTypes.DeleteDoc)
            {
                await RemoveDocumentProc();
            }
            else if (callBack == SaveDocumentOptionsCallBackTypes.SaveDoc)
            {
                // After the save callback, a success sound plays and the result view is shown.
                await SendResultCallBack(CallBackTypes.Ok);

                SoundHelper.Play(SoundType.Success);
                IsResultVisible = true;
            }
        }

        /// <summary>
        /// Maps each document options choice to its handler after clearing IsBusy; a choice not
        /// listed does nothing.
        /// </summary>
        protected override async Task DocumentOptionsCallBack(DocumentOptionsCallBackTypes callBack)
        {
            IsBusy = false;
            if (callBack == DocumentOptionsCallBackTypes.CloseDoc)
            {
                await CloseDocumentProc(false);
            }
            else if (callBack == DocumentOptionsCallBackTypes.Correct)
            {
                await ChangeProductQuantityProc();
            }
            else if (callBack == DocumentOptionsCallBackTypes.DeleteDoc)
            {
                await RemoveDocumentProc();
            }
            else if (callBack == DocumentOptionsCallBackTypes.Note)
            {
                await ShowNote();
            }
            else if (callBack == DocumentOptionsCallBackTypes.Settings)
            {
                await DocumentSettingsProc();
            }
        }

        /// <summary>
        /// The page is stored first, and a null page stops here. With the list open, the list is
        /// reloaded; otherwise a temporary document is created, which does nothing if a document is
        /// already in progress.
        /// </summary>
        private async Task AppearingProc(ContentPage page)
        {
            Page = page;
            if (Page == null)
                return;
            if (IsDocumentListOpen)
            {
                await GetDocumentListProc();
            }
            else
            {
                await CreateNewTempDocument();
            }
        }

        /// <summary>
        /// Function keys are handled only when they are not disabled in the config. With the result
        /// view shown, F1 goes back, F2 moves to the next document and F3 closes. Otherwise F1
        /// sends, F2 opens the note, F3 the product list, F4 the correction and F5 the settings.
        /// </summary>
        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            if (!Config.DisabledFunctionKeys)
            {
                if (IsResultVisible)
                {
                    if (e.Key == Keys.F1)
                    {
                        await DocumentResultBackProc();
                    }
                    else if (e.Key == Keys.F2)
                    {
                        await DocumentResultNextProc();
                    }
                    else if (e.Key == Keys.F3)
                    {
                        await DocumentResultCloseProc();
                    }
                }
                else
                {
                    if (e.Key == Keys.F1)
                    {
                        await SendResultsProc();
                    }
                    else if (e.Key == Keys.F2)
                    {
                        await NoteProc();
                    }
                    else if (e.Key == Keys.F3)
                    {
                        await ProductListProc();
                    }
                    else if (e.Key == Keys.F4)
                    {
                        await CorrectProc();
                    }
                    else if (e.Key == Keys.F5)
                    {
                        await SettingsProc();
                    }
                }
            }
            // The base handler runs after every key press, whether or not a function key was
            // handled above.
            await base.OnKeyPress(e);
        }
    }
}
