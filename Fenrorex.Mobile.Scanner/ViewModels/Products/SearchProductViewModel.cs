/*
 * Looks up a product by its code, typed in or returned from a modal scanner page, and either opens
 * the product detail page or shows an error. Appearing stores the page, clears the entry and
 * focuses it. Scanning pushes the scanner page, whose view model calls ScanningFinish with the
 * code; that closes the modal, sets ProductId and runs ProcessProductProc. Error message boxes all
 * return through SearchCallback, which clears busy state and the entry and refocuses it.
 */
using System;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views;
using Fenrorex.Mobile.Scanner.Views.Products;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Products
{
    public class SearchProductViewModel : BaseScannerViewModel
    {
        #region Labels
        public string LabelTitle => Loc.ByKeyDefault("SkanowanieKoduTowaru", "Skanowanie kodu towaru");
        public string LabelProductId => Loc.ByKeyDefault("KodTowaru", "Kod towaru");
        public string LabelGetProductInfoErrorTitle(string productId) => Loc.ByKey("PrzyProbiePobraniaInformacjiOTowarzeXWystapilBlad", productId);
        #endregion

        #region Fields

        /// <summary>
        /// Used only in the catch block of ProcessProductProc to log the failure before it is
        /// shown.
        /// </summary>
        private readonly IEventLogSqlHelper eventHelper;

        private string productId;
        private ProductsHelper helper;

        #endregion

        #region Properties
        public string ProductId
        {
            get => productId;
            set => SetProperty(ref productId, value);
        }

        public ProductsHelper Helper
        {
            get => helper;
            set => SetProperty(ref helper, value);
        }
        #endregion

        #region Commands

        private CommandAsync<ContentPage> appearingCommand;
        public System.Windows.Input.ICommand AppearingCommand => appearingCommand ?? (appearingCommand =
            new CommandAsync<ContentPage>(AppearingProc));

        private CommandAsync processProductCommand;
        public System.Windows.Input.ICommand ProcessProductCommand => processProductCommand ??
            (processProductCommand =
            new CommandAsync(ProcessProductProc, CanExecute));

        private CommandAsync scanningCommand;
        public System.Windows.Input.ICommand ScanningCommand => scanningCommand ??
            (scanningCommand = new CommandAsync(Scanning, ScanningCanExecute));
        #endregion

        #region Initialization

        /// <summary>
        /// Resolves both dependencies through DependencyService; the second constructor accepts
        /// them directly.
        /// </summary>
        public SearchProductViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }
        public SearchProductViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            eventHelper = eventLogSqlHelper;
        }
        #endregion

        #region Procedures

        public async Task ProcessProductProc()
        {
            // A failed guard or a null or empty ProductId ends the call with no lookup, so a blank
            // entry or empty scan does nothing.
            if (!CanExecute() || string.IsNullOrEmpty(ProductId))
                return;

            try
            {
                IsBusy = true;
                // Each lookup gets a new helper; Clean later calls CleanProduct on whichever
                // helper is current.
                Helper = new ProductsHelper();
                switch (await Helper.GetProductsInfo(ProductId))
                {
                    case ProductOperations.ProductsFound:
                        // The push runs on the UI thread but is not awaited inside the lambda, so
                        // the sound plays and IsBusy clears without waiting for the page
                        // transition.
                        await RunOnUIThread(() =>
                        {
                            detailPage.Navigation.PushAsync(new ProductDetailPage
                            {
                                BindingContext = new ProductDetailViewModel
                                {
                                    Product = Helper.Product
                                }
                            }, Settings.WithAnimatePage);
                        });
                        SoundHelper.Play(SoundType.SuccessIdentifyScannedProd);
                        // Only this branch clears IsBusy here; the error branches leave it set
                        // until SearchCallback runs after the message box.
                        IsBusy = false;
                        break;
                    case ProductOperations.ProductNotFound:
                        // The null check on LabelEmpty means a null label shows as an empty
                        // message.
                        await MessageBox.Show(LabelError, LabelEmpty ?? string.Empty, MessageBoxTypes.ErrorProductNotFound,
                            SearchCallback);
                        break;
                    case ProductOperations.ProductApiError:
                        // The title includes the searched code, and the body shows the fault text
                        // the helper kept from the failed call.
                        await MessageBox.Show(LabelGetProductInfoErrorTitle(ProductId), Helper.ErrorProduct.faultString, MessageBoxTypes.Error,
                            SearchCallback);
                        break;
                }

                await Task.Run(() =>
                {
                    Unfocus(nameof(ProductId));
                });
            }
            catch (Exception e)
            {
                // Both the log entry and the message use the inner exception's text when there is
                // one, otherwise the outer message.
                await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
                await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error, SearchCallback);
            }
        }
        #endregion

        #region Scanning

        public async Task Scanning()
        {
            if (!ScanningCanExecute())
                return;

            // Passing ScanningFinish as a delegate lets the scanner page return its code to this
            // view model.
            var viewModel = new ScannerViewModel
            {
                ScanningFinish = ScanningFinish
            };

            var view = new ScannerPage
            {
                BindingContext = viewModel
            };

            await detailPage.Navigation.PushModalAsync(view, Settings.WithAnimatePage);

        }

        public async Task ScanningFinish(string result)
        {
            await RunOnUIThread(() =>
            {
                // The modal close is not awaited inside the lambda, so the lookup below can start
                // before it finishes.
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });

            // On an empty result the scanner is still closed, but ProductId keeps its old value
            // and no lookup runs.
            if (string.IsNullOrEmpty(result))
                return;

            ProductId = result;

            await ProcessProductProc();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The callback type is ignored: every message box resets the screen in the same way.
        /// </summary>
        private async Task SearchCallback(CallBackTypes callBack)
        {
            IsBusy = false;
            Clean();
            await EntryFocus(nameof(ProductId));
        }

        private void Clean()
        {
            // Helper is null until the first lookup, hence the null-conditional call.
            Helper?.CleanProduct();
            ProductId = string.Empty;
        }

        private async Task AppearingProc(ContentPage page)
        {
            Page = page;

            // With no page, nothing is cleared or focused.
            if (Page == null) return;

            Clean();
            await EntryFocus(nameof(ProductId));
        }

        #endregion
    }
}
