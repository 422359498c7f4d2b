/*
 * Backs the start screen: it supplies localized menu labels, each with its function-key suffix,
 * and four navigation commands. Each command opens its page through PageProc. It also runs the
 * product-code synchronization. Synchronization asks a question first, and if the answer is OK it
 * starts the download on ProductsSqlHelper. The helper reports progress and outcome through
 * GetProductCallback. IsBusy and IsSynchronizationRunning together decide IsBusyIndicator and
 * whether abort is allowed, and every ending path clears both flags through
 * OnSynchronizationCompleted. Keys F1–F4 call the same procedures as the buttons unless the config
 * disables function keys.
 */
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Services;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views.Orders;
using Fenrorex.Mobile.Scanner.Views.Products;
using Fenrorex.Mobile.Scanner.Views.Returns;
using Fenrorex.Mobile.Scanner.Views.Stocks;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// Start-screen view model; Config, MessageBox, PageProc, CanExecute and menuPage come from
    /// BaseScannerViewModel.
    /// </summary>
    public class StartViewModel : BaseScannerViewModel
    {
        /// <summary>
		/// Zmienna prywatna Sql helper
		/// </summary>
        private readonly IEventLogSqlHelper eventHelper;

        #region Propercje

        /// <summary>
        /// Zmienna przechowująca wyświetlaną etykiete
        /// </summary>
        public string LabelTitle => Loc.ByKeyDefault("PanelGlowny", "Panel główny");

        /// <summary>
        /// Zmienna przechowująca wyświetlaną etykiete
        /// </summary>
        public string LabelOrders => Loc.ByKeyDefault("Zamowienia", "Zamówienia") + FunctionKey(Keys.F1);

        /// <summary>
        /// Zmienna przechowująca wyświetlaną etykiete
        /// </summary>
        public string LabelReturns => Loc.ByKeyDefault("Zwroty", "Zwroty") + FunctionKey(Keys.F2);

        /// <summary>
        /// Zmienna przechowująca wyświetlaną etykiete
        /// </summary>
        public string LabelProduct => Loc.ByKeyDefault("Towary", "Towary") + FunctionKey(Keys.F3);

        /// <summary>
        /// Zmienna przechowująca wyświetlaną etykiete
        /// </summary>
        public string LabelStock => Loc.ByKeyDefault("Magazyn", "Magazyn") + FunctionKey(Keys.F4);

        /// <summary>
        /// Zmienna przechowująca wyświetlaną etykiete
        /// </summary>
        public string LabelLastProductSynchronization (string czas) => Loc.ByKeyDefault("DataOstatniejSynchronizacjiKodowTowarowToX", "Data ostatniej synchronizacji kodów towarów to: {0}", czas);

        /// <summary>
        /// Zmienna przechowująca wyświetlaną etykiete
        /// </summary>
        public string LabelSynchronizationInfo => Loc.ByKeyDefault("CzasAktualizowaniaKodowWProgramieZalezyOdIlosciTowarowWPaneluGarveRelShop", "Czas aktualizowania kodów w programie zależy od ilości towarów w panelu GarveRel Shop") + ".";

        /// <summary>
        /// Zmienna przechowująca wyświetlaną etykiete
        /// </summary>
        public string LabelWantSynchronization => Loc.ByKeyDefault("CzyChceszTerazPobracAktualnaListeKodowTowarow", "Czy chcesz teraz pobrać aktualną listę kodów towarów") + "?";

        /// <summary>
        /// Zmienna przechowująca wyświetlaną etykiete
        /// </summary>
        public string LabelNoData => Loc.ByKeyDefault("BrakDanych", "Brak Danych");

        /// <summary>
        /// Zmienna przechowująca wyświetlaną etykiete
        /// </summary>
        public string LabelProductSynchronization => Loc.ByKeyDefault("SynchronizacjaKodowTowarow", "Synchronizacja kodów towarów");

        /// <summary>
        /// Zmienna przechowująca wyświetlaną etykiete
        /// </summary>
        public string LabelAbortProductSynchronization => Loc.ByKeyDefault("PrzerwijSynchronizacje", "Przerwij synchronizację");

        /// <summary>
        /// Zmienna przechowująca wyświetlaną etykiete
        /// </summary>
        public string LabelIn => Loc.ByKeyDefault("z", "z");

        /// <summary>
        /// Synchronizacja w toku
        /// </summary>
        private bool isSynchronizationRunning;

        /// <summary>
        /// Synchronizacja w toku
        /// </summary>
        public bool IsSynchronizationRunning
        {
            set
            {
                // IsBusyIndicator is computed from this flag, so its change must be announced here
                // too, or a bound spinner keeps its old state.
                SetProperty(ref isSynchronizationRunning, value);
                // For example, IsBusy true and running true gives IsBusyIndicator false, so the
                // spinner hides while the download runs and LabelInProgress shows progress
                // instead.
                OnPropertyChanged(nameof(IsBusyIndicator));
            }
            get => isSynchronizationRunning;
        }

        /// <summary>
        /// Czy widok jest zajęty
        /// </summary>
        public bool IsBusyIndicator => IsBusy && !IsSynchronizationRunning;

        /// <summary>
        /// Czy widok jest zajęty
        /// </summary>
        public override bool IsBusy
        {
            set
            {
                // The override adds a change notification for IsBusyIndicator, which also depends
                // on IsBusy.
                base.IsBusy = value;
                OnPropertyChanged(nameof(IsBusyIndicator));
            }
            get => base.IsBusy;
        }

        /// <summary>
		/// Propercja Sql helper
		/// </summary>
		public IProductsSqlHelper ProductsSqlHelper { get; }

        /// <summary>
        /// Wyświetlana etykieta
        /// </summary>
        public string LabelInProgress { set => SetProperty(ref labelInProgress, value); get => labelInProgress; }

        #endregion

        #region Commands

        /// <summary>
        /// command towaru
        /// </summary>
        private CommandAsync productCommand;

        /// <summary>
        /// command zamówienia
        /// </summary>
        private CommandAsync ordersCommand;

        /// <summary>
        /// command zwroty
        /// </summary>
        private CommandAsync returnsCommand;

        /// <summary>
        /// command magazyn
        /// </summary>
        private CommandAsync stocksCommand;

        /// <summary>
        /// przerwij synchronizację
        /// </summary>
        private CommandAsync abortSynchronizationCommand;

        /// <summary>
        /// command towaru
        /// </summary>
        public ICommand ProductCommand => (productCommand ??= new CommandAsync(ProductProc, CanExecute));

        /// <summary>
        /// command zamówienia
        /// </summary>
        public ICommand OrdersCommand => (ordersCommand ??= new CommandAsync(OrdersProc, CanExecute));

        /// <summary>
        /// command zwroty
        /// </summary>
        public ICommand ReturnsCommand => (returnsCommand ??= new CommandAsync(ReturnsProc, CanExecute));

        /// <summary>
        /// command magazyn
        /// </summary>
        public ICommand StocksCommand => (stocksCommand ??= new CommandAsync(StocksProc, CanExecute));

        /// <summary>
        /// przerwij synchronizację
        /// </summary>
        public ICommand AbortSynchronizationCommand => (abortSynchronizationCommand ??= new CommandAsync(AbortSynchronizationProc, AbortSynchronizationCanExecute));

        #endregion

        #region Konstruktory

        /// <summary>
        /// Parameterless constructor resolves all three dependencies from DependencyService and
        /// passes them to the full constructor.
        /// </summary>
        public StartViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IProductsSqlHelper>(), DependencyService.Get<IEventLogSqlHelper>()) { }

        /// <summary>
		/// wyświetlana etykiete
		/// </summary>
		private string labelInProgress=string.Empty;


        /// <param name="config"></param>
        /// <param name="productsSqlHelper"></param>
        /// <param name="eventLogSqlHelper"></param>
        public StartViewModel(IConfig config, IProductsSqlHelper productsSqlHelper, IEventLogSqlHelper eventLogSqlHelper)
        {
            // Config must be set here because Synchronization and OnKeyPress read it directly.
            Config = config;
            ProductsSqlHelper = productsSqlHelper;
            eventHelper = eventLogSqlHelper;

            // If a menu page exists and its binding context is a MenuViewModel, it is refreshed
            // each time this view model is built; otherwise nothing happens.
            if (menuPage != null)
            {
                if (menuPage.BindingContext is MenuViewModel viewModel)
                    viewModel.Refresh();
            }
        }

        #endregion

        #region CommandProc


        /// <summary>
        /// command towaru
        /// </summary>
        public async Task ProductProc()
        {
            // Each navigation procedure only passes its page type to PageProc; the bound commands
            // are gated by the shared CanExecute.
            await PageProc<ProductPage>();
        }

        /// <summary>
        /// command zamówienia
        /// </summary>
        public async Task OrdersProc()
        {
            await PageProc<OrdersPage>();
        }

        /// <summary>
        /// command zwroty
        /// </summary>
        public async Task ReturnsProc()
        {
            await PageProc<ReturnsPage>();
        }

        /// <summary>
        /// command magazyn
        /// </summary>
        public async Task StocksProc()
        {
            await PageProc<StocksPage>();
        }

        /// <summary>
        /// Synchronizacja
        /// </summary>
        public async Task Synchronization()
        {
            // IsBusy is set before the question is shown and stays true until
            // OnSynchronizationCompleted runs. Because IsSynchronizationRunning is still false,
            // the busy indicator is visible meanwhile. LabelInProgress is cleared so no progress
            // text is left from an earlier run.
            IsBusy = true;
            LabelInProgress = string.Empty;

            var lastProductSynchronization = Config.LastProductSynchronization;
            string synchronizationDate = LabelNoData;

            // Zero ticks is the default DateTime, which means no synchronization has been
            // recorded, so the "no data" label stays. Otherwise the text is the short date, a
            // space, and the long time.
            if (lastProductSynchronization.Ticks != 0)
                synchronizationDate = (lastProductSynchronization.ToShortDateString() + " " + lastProductSynchronization.ToLongTimeString());

            // The message is made of the last-sync line, the duration note and the question,
            // separated by blank lines.
            string message = LabelLastProductSynchronization(synchronizationDate) + Environment.NewLine + Environment.NewLine + LabelSynchronizationInfo + Environment.NewLine + Environment.NewLine + LabelWantSynchronization;
            // The user's answer is passed to SynchronizationCallBack.
            await MessageBox.Show(LabelProductSynchronization, message, MessageBoxTypes.Question, SynchronizationCallBack);
        }

        /// <summary>
        /// Synchronizacja callback 
        /// </summary>
        /// <param name="type"></param>
        public async Task SynchronizationCallBack(CallBackTypes type)
        {
            if (type == CallBackTypes.Ok)
            {
                try
                {
                    // The flag is set before the download starts so the busy indicator hides and
                    // AbortSynchronizationCanExecute can become true.
                    IsSynchronizationRunning = true;
                    await ProductsSqlHelper.GetAllProductsFromPanel(GetProductCallback);
                }
                catch (Exception e)
                {
                    // The inner exception's message is preferred for both the event log and the
                    // dialog. The dialog's close handler is OnSynchronizationCompleted, so busy
                    // state is reset only after the user dismisses it.
                    await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                    await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error, OnSynchronizationCompleted);
                }
            }
            else
            {
                // Any answer other than OK resets both flags without downloading.
                await OnSynchronizationCompleted(CallBackTypes.Cancel);
            }
        }

        /// <summary>
        /// Dopuszczanie przerwania synchronizacji 
        /// </summary>
        public bool AbortSynchronizationCanExecute()
        {
            // Abort is allowed only during the download phase. It is not allowed while the
            // question box is open, when IsBusy is true but running is false.
            return IsBusy && IsSynchronizationRunning;
        }

        /// <summary>
        /// Przerwij synchronizację kodów towarów
        /// </summary>
        public async Task AbortSynchronizationProc()
        {
            // The only action is setting the helper's AbortDownloadProductsFromPanel flag; nothing
            // here resets it. The busy flags are cleared only when a callback or error path
            // reaches OnSynchronizationCompleted.
            await Task.Run(() =>
            {
                return ProductsSqlHelper.AbortDownloadProductsFromPanel = true;
            });
        }

        /// <summary>
		/// Callback procedura
		/// </summary>
		/// <param name="type"></param>
		public async Task GetProductCallback(ProductCallBackTypes type)
        {
            // Finish and Abort both reset the busy flags. They differ only in the type passed,
            // which OnSynchronizationCompleted does not read.
            if (type == ProductCallBackTypes.Finish)
            {
                await OnSynchronizationCompleted(CallBackTypes.Ok);
                LabelInProgress = string.Empty;
            }
            else if (type == ProductCallBackTypes.Abort)
            {
                await OnSynchronizationCompleted(CallBackTypes.Cancel);
                LabelInProgress = string.Empty;
            }
            else
            {
                if (type == ProductCallBackTypes.Next)
                {
                    // The progress text is skipped while the total page count is zero. For
                    // example, page 3 of 10 with the default label gives "3 z 10".
                    if (ProductsSqlHelper.ProductsPageAll > 0)
                    {
                        LabelInProgress = string.Format("{0} {1} {2}", ProductsSqlHelper.ProductsPage, LabelIn, ProductsSqlHelper.ProductsPageAll);
                    }
                }
                else if (type == ProductCallBackTypes.Error)
                {
                    // A non-zero fault code shows the helper's fault string. If errors is null,
                    // the lifted comparison null != 0 is true, so this branch is taken too.
                    if (ProductsSqlHelper.ProductsResponse.errors?.faultCode != 0)
                    {
                        await MessageBox.Show(LabelError, ProductsSqlHelper.ProductsResponse.errors?.faultString, MessageBoxTypes.Error, OnSynchronizationCompleted);
                    }
                    else if (ProductsSqlHelper.ProductsResponse.result == null || ProductsSqlHelper.ProductsResponse.result.products == null)
                    {
                        await MessageBox.Show(LabelError, LabelEmpty, MessageBoxTypes.Error, OnSynchronizationCompleted);
                    }
                    else
                    {
                        await OnSynchronizationCompleted(CallBackTypes.Cancel);
                    }

                    // The progress label is cleared here even though busy state is reset later,
                    // when the error dialog closes.
                    LabelInProgress = string.Empty;
                }
            }
        }

        /// <summary>
        /// On synchronization completed
        /// </summary>
        /// <param name="type"></param>
        private async Task OnSynchronizationCompleted(CallBackTypes type)
        {
            // Both flags are cleared, and each setter re-raises IsBusyIndicator. Afterwards
            // AbortSynchronizationCanExecute returns false. The type argument is ignored.
            IsBusy = false;
            IsSynchronizationRunning = false;
        }

        #endregion

        #region Klawisze funkcyjne

        /// <summary>
        /// klawisz
        /// </summary>
        /// <param name="e"></param>
        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // When DisabledFunctionKeys is true, none of F1–F4 is handled here. Each key maps to
            // the same procedure as its labelled button.
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                {
                    await OrdersProc();
                }
                else if (e.Key == Keys.F2)
                {
                    await ReturnsProc();
                }
                else if (e.Key == Keys.F3)
                {
                    await ProductProc();
                }
                else if (e.Key == Keys.F4)
                {
                    await StocksProc();
                }
            }
            // The base handler runs for every key, after any navigation here has finished.
            await base.OnKeyPress(e);
        }

        #endregion
    }
}
