/*
 * Drives the scanner's warehouse menu. Six stock document actions, a stocktake action and a
 * location item list are each reached through a lazily built command or a function key from F1 to
 * F8, and each opens its own page on detailPage's navigation stack. The six document actions share
 * StockOperationsPage and differ only in the StockDocumentTypes value and title they pass. The
 * stocktake action first shows help, then reads the stock's open stocktake from the scanner API.
 * It then opens the stocktake page, asks whether to open a stocktake, or shows an error. IsBusy is
 * raised by each action and cleared after navigation or at the end of the stocktake callbacks.
 */
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Views.Stocks;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Settings = Fenrorex.Mobile.Common.Settings;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public class StocksViewModel : BaseScannerViewModel
    {
        #region Fields

        /// <summary>
        /// Used only to log exceptions raised while reading the stocktake.
        /// </summary>
        private readonly IEventLogSqlHelper eventHelper;

        /// <summary>
        /// Holds the last result read by StocktakingCallBack, which GetStocktakingCallBack reads
        /// after the question dialog, so the two callbacks share it.
        /// </summary>
        private GetStocktakingResult StocktakingResult;

        /// <summary>
        /// Backing fields for the command properties; each is created on first access of its
        /// property and the same instance is returned after that.
        /// </summary>
        private CommandAsync pzCommand;

        private CommandAsync pwCommand;

        private CommandAsync mmCommand;

        private CommandAsync rwCommand;

        private CommandAsync pxCommand;

        private CommandAsync rxCommand;

        private CommandAsync stocktakingCommand;

        private CommandAsync locationSkuCommand;

        #endregion Fields

        #region Labels

        public string LabelTitle => Loc.ByKeyDefault("Magazyn", "Magazyn");

        public string LabelPz => Loc.ByKeyDefault("DostawaPZ", "Dostawa PZ");

        /// <summary>
        /// Menu text with the F1 hint that FunctionKey returns appended; the page title uses
        /// LabelPz without the hint. LabelPwF to LabelRxF follow the same pattern with F2 to F6.
        /// </summary>
        public string LabelPzF => LabelPz + FunctionKey(Keys.F1);

        public string LabelPw => Loc.ByKeyDefault("DostawaPW", "Dostawa PW");

        public string LabelPwF => LabelPw + FunctionKey(Keys.F2);

        public string LabelMm => Loc.ByKeyDefault("PrzesuniecieMM2", "Przesunięcie MM");

        public string LabelMmF => LabelMm + FunctionKey(Keys.F3);

        public string LabelRw => Loc.ByKeyDefault("RozchodWewnetrznyRW2", "Rozchód wewnętrzny RW");

        public string LabelRwF => LabelRw + FunctionKey(Keys.F4);

        public string LabelPx => Loc.ByKeyDefault("KorektaPrzyjeciaPX", "Korekta przyjęcia PX");

        public string LabelPxF => LabelPx + FunctionKey(Keys.F5);

        public string LabelRx => Loc.ByKeyDefault("KorektaRozchoduRX2", "Korekta rozchodu RX");

        public string LabelRxF => LabelRx + FunctionKey(Keys.F6);

        /// <summary>
        /// Unlike the document labels, this one and LabelLocationSku have the key hint built in and
        /// have no plain variant.
        /// </summary>
        public string LabelStocktaking => Loc.ByKeyDefault("Inwentaryzacja", "Inwentaryzacja") + FunctionKey(Keys.F7);

        public string LabelQuestion => Loc.ByKeyDefault("OtwieranieInwentaryzacji", "Otwieranie inwentaryzacji");

        /// <summary>
        /// Joins two localized sentences: the first gets a period and two line breaks, and the
        /// second gets a question mark, so the punctuation comes from here rather than from the
        /// translations.
        /// </summary>
        public string LabelNewStocktakingQuestion => Loc.ByKeyDefault("AktualnieWPaneluGarveRelShopNieMaZadnejOtwartejInwentaryzacjiPowiazanejZTwoimMagazynem", "Aktualnie w panelu GarveRel Shop nie ma żadnej otwartej inwentaryzacji powiązanej z Twoim magazynem") + "." + Environment.NewLine + Environment.NewLine + Loc.ByKeyDefault("CzyChceszJaTerazOtworzyc", "Czy chcesz ją teraz otworzyć") + "?";

        public string LabelLocationSku => Loc.ByKeyDefault("ListaTowarowWDanejLokalizacji", "Lista towarów w danej lokalizacji") + FunctionKey(Keys.F8);

        #endregion Labels

        #region Commands

        /// <summary>
        /// Each command runs its Proc with CanExecute as the enable check. The Proc repeats that
        /// check because OnKeyPress calls it directly, without going through the command.
        /// </summary>
        public ICommand PzCommand => pzCommand ?? (pzCommand = new CommandAsync(PzProc, CanExecute));

        public ICommand PwCommand => pwCommand ?? (pwCommand = new CommandAsync(PwProc, CanExecute));

        public ICommand MmCommand => mmCommand ?? (mmCommand = new CommandAsync(MmProc, CanExecute));

        public ICommand RwCommand => rwCommand ?? (rwCommand = new CommandAsync(RwProc, CanExecute));

        public ICommand PxCommand => pxCommand ?? (pxCommand = new CommandAsync(PxProc, CanExecute));

        public ICommand RxCommand => rxCommand ?? (rxCommand = new CommandAsync(RxProc, CanExecute));

        public ICommand StocktakingCommand => stocktakingCommand ?? (stocktakingCommand = new CommandAsync(StocktakingProc, CanExecute));

        public ICommand LocationSkuCommand => locationSkuCommand ?? (locationSkuCommand = new CommandAsync(LocationSkuProc, CanExecute));

        #endregion Commands

        #region Constructor

        /// <summary>
        /// Resolves both dependencies from the Xamarin.Forms DependencyService; the second
        /// constructor takes them as arguments instead.
        /// </summary>
        public StocksViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        public StocksViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper)
        {
            // Config is held by the base class and is later read for the stock id, the login, the
            // panel name and DisabledFunctionKeys.
            Config = config;
            eventHelper = eventLogSqlHelper;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Opens StockOperationsPage for StockDocumentTypes.pz, titled with LabelPz without the key
        /// hint; IsBusy stays set while the push is awaited. PwProc to RxProc repeat this with
        /// their own type and label.
        /// </summary>
        public async Task PzProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await detailPage.Navigation.PushAsync(new StockOperationsPage() { BindingContext = new StockOperationsViewModel(StockDocumentTypes.pz) { Title = LabelPz } }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        public async Task PwProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await detailPage.Navigation.PushAsync(new StockOperationsPage() { BindingContext = new StockOperationsViewModel(StockDocumentTypes.pw) { Title = LabelPw } }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        public async Task MmProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await detailPage.Navigation.PushAsync(new StockOperationsPage() { BindingContext = new StockOperationsViewModel(StockDocumentTypes.mm) { Title = LabelMm } }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        public async Task RwProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await detailPage.Navigation.PushAsync(new StockOperationsPage() { BindingContext = new StockOperationsViewModel(StockDocumentTypes.rw) { Title = LabelRw } }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        public async Task PxProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await detailPage.Navigation.PushAsync(new StockOperationsPage() { BindingContext = new StockOperationsViewModel(StockDocumentTypes.px) { Title = LabelPx } }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        public async Task RxProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await detailPage.Navigation.PushAsync(new StockOperationsPage() { BindingContext = new StockOperationsViewModel(StockDocumentTypes.rx) { Title = LabelRx } }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        /// <summary>
        /// Unlike the other actions, this one does not clear IsBusy. It stays set through the help
        /// dialog and is cleared by StocktakingCallBack or, after the question, by
        /// GetStocktakingCallBack.
        /// </summary>
        public async Task StocktakingProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            // StocktakingCallBack runs when the help closes, so the stocktake lookup follows the
            // help whatever the user chose.
            await MessageBox.Help(HelpMessageIdents.Stocktaking, StocktakingCallBack);
        }

        public async Task LocationSkuProc()
        {
            if (!CanExecute())
            {
                return;
            }
            IsBusy = true;
            // Opens the location item list with its own help id; no document type is passed here.
            await detailPage.Navigation.PushAsync(new LocationSkuPage() { BindingContext = new LocationSkuViewModel() { HelpId = HelpMessageIdents.LocationSku } }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        /// <summary>
        /// Answer to the question whether to open a new stocktake. If it is answered Yes after
        /// StocktakingCallBack has already stored a result, it opens the stocktake screen without
        /// calling the service again; the screen then opens the stocktake in the panel. IsBusy is
        /// cleared whatever the answer.
        /// </summary>
        async Task GetStocktakingCallBack(CallBackTypes callBack)
        {
            // Any answer other than Ok, or a missing stored result, opens nothing.
            if(callBack == CallBackTypes.Ok && StocktakingResult != null)
            {
                await detailPage.Navigation.PushAsync(new StocktakingPage() { BindingContext = new StocktakingViewModel() { HelpId = HelpMessageIdents.Stocktaking, StocktakingResult = StocktakingResult } }, Settings.WithAnimatePage);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Runs when the stocktake help is closed, whatever the answer. The stock's open stocktake
        /// is read from the panel; when there is none, the user is asked whether to open one, and
        /// GetStocktakingCallBack takes the answer. Every other path clears IsBusy here.
        /// </summary>
        async Task StocktakingCallBack(CallBackTypes callBack)
        {
            try
            {
                // The configured stock id is sent as text produced by ToString.
                var request = new GetStocktakingRequest() { @params = new GetStocktakingParams() { stock_id = Config.StockId.ToString() } };
                // Each lookup builds a new API client with a session made from the configured
                // user, password and panel name.
                var scanner = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName));
                var response = await scanner.GetStocktaking(request);
                // A missing errors object or a faultCode of 0 counts as success; any other
                // faultCode shows faultString in an error box.
                if (response.errors == null || response.errors.faultCode == 0)
                {
                    // The result is kept in a field so that GetStocktakingCallBack can open the
                    // stocktake screen without another request.
                    StocktakingResult = response.result ?? new GetStocktakingResult();
                    // A null id means the stock has no open stocktake, so the user is asked. The
                    // early return skips the IsBusy reset at the end, leaving
                    // GetStocktakingCallBack to clear it.
                    if (StocktakingResult.id == null)
                    {
                        await MessageBox.Show(LabelQuestion, LabelNewStocktakingQuestion, MessageBoxTypes.Question, GetStocktakingCallBack);
                        return;
                    }
                    // When a stocktake is open, the page opens straight away with the stored
                    // result.
                    await detailPage.Navigation.PushAsync(new StocktakingPage() { BindingContext = new StocktakingViewModel() { HelpId = HelpMessageIdents.Stocktaking, StocktakingResult = StocktakingResult } }, Settings.WithAnimatePage);
                }
                else
                    await MessageBox.Show(LabelError, response.errors.faultString, MessageBoxTypes.Error);
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one, both in the event
                // log entry and in the dialog.
                await eventHelper.AddEvent(Sql.Models.EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error);
            }

            // This is reached for every path but the question, so the menu never stays locked
            // once the dialog closes.
            IsBusy = false;
        }

        /// <summary>
        /// Maps F1 to F8 to the eight menu actions unless function keys are disabled in config.
        /// Keys outside that range, and every key while they are disabled, reach only the base
        /// handler.
        /// </summary>
        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            if (!Config.DisabledFunctionKeys)
            {
                switch (e.Key)
                {
                    case Keys.F1:
                        await PzProc();
                        break;

                    case Keys.F2:
                        await PwProc();
                        break;

                    case Keys.F3:
                        await MmProc();
                        break;

                    case Keys.F4:
                        await RwProc();
                        break;

                    case Keys.F5:
                        await PxProc();
                        break;

                    case Keys.F6:
                        await RxProc();
                        break;

                    case Keys.F7:
                        await StocktakingProc();
                        break;

                    case Keys.F8:
                        await LocationSkuProc();
                        break;
                };

            }
            // Runs for every key, after any mapped action has completed.
            await base.OnKeyPress(e);
        }

        #endregion Methods
    }
}
