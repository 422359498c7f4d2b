/*
 * Lets a scanner user attach shipping numbers to the parcels of an order, one scan at a time.
 * Scanning or entering an order id loads its parcels through ScannerApi.GetPackages and stores
 * them in OrderPackages. Each package-number scan is then sent with EditPackages for the first
 * parcel still in that list. Parcels are removed from the list as they succeed, until the assigned
 * counter reaches the loaded count, which prints the order's documents and resets the form. IsBusy
 * is raised at the start of each call, and it is lowered either directly or by one of the two
 * callbacks that reset the inputs and focus.
 */
using Fenrorex.Mobile.Common;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common.Mvvm;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Common.Localize;
using System;
using Fenrorex.Mobile.Scanner.Views;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using System.Linq;
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Xamarin.Forms;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Events;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    public class AssignPackageNumberViewModel : BaseScannerViewModel
    {
        public string LabelTitle => Loc.ByKeyDefault("PrzypiszNumerNadaniaPaczki");

        public string LabelOrderId => Loc.ByKeyDefault("KodZamowienia");

        /// <summary>
        /// The cancel caption carries the key hint that FunctionKey builds for the Escape key.
        /// </summary>
        public string LabelButtonCancel => Loc.ByKeyDefault("PominPrzypisywaniePaczki") + FunctionKey(Keys.EscKey);

        public string LabelPackageNumber => Loc.ByKeyDefault("NumerNadaniaPaczki");

        public string LabelPackageNumberCounter => Loc.ByKeyDefault("LacznaLiczbaPaczekDoNadania") + ": ";

        /// <summary>
        /// Picks the singular or plural confirmation text from the parcel count. For example, one
        /// parcel gives the singular text and three give the plural.
        /// </summary>
        public string LabelAssignPackageNumberCorrectInfo => OrderPackagesCount <= 1 ? (Loc.ByKeyDefault("NumerPaczkiZostalPoprawniePrzypisanyDoZamowienia") + ": ") : (Loc.ByKeyDefault("NumeryPaczekZostalyPoprawniePrzypisaneDoZamowienia") + ": ");

        public string LabelNotPackagesInOrder => Loc.ByKeyDefault("WZamowieniuNieMaPaczekDlaKtorychMoznaZeskanowacNumerNadania") + ".";

        public string LabelPackageError(string orderId) => Loc.ByKey("BladPobieraniaInformacjiOPaczkachWZamowieniuNrX", orderId) + ".";

        public string LabelPackageNumberError => Loc.ByKeyDefault("BladPrzypisywaniaNrNadaniaPaczkiWZamowieniu") + ".";

        public string LabelPackageElementError => Loc.ByKeyDefault("WZwroconychInformacjachOPaczceWZamowieniuBrakujeNastepujacychDanych") + ": ";

        public string LabelEmptyCourierIdError => Loc.ByKeyDefault("BrakIdentyfikatoraKuriera") + ": ";

        public string LabelEmptyPackageIdError => Loc.ByKeyDefault("BrakIdentyfikatoraPaczki") + ": ";

        private string orderId = string.Empty;

        public string OrderId
        {
            get => orderId;
            // Setting a new order clears any package number already entered, so a number is never
            // carried over from the previous order.
            set
            {
                SetProperty(ref orderId, value);
                PackageNumber = string.Empty;
            }
        }

        private string orderIdSended = string.Empty;

        public string OrderIdSended
        {
            get => orderIdSended;
            set => SetProperty(ref orderIdSended, value);
        }

        private string packageNumber = string.Empty;

        public string PackageNumber
        {
            get => packageNumber;
            // Hides the completion notice once either input holds text. Clearing both inputs
            // during a reset leaves the notice as it was.
            set
            {
                SetProperty(ref packageNumber, value);
                if (!string.IsNullOrEmpty(packageNumber) || !string.IsNullOrEmpty(orderId))
                    IsAssignPackageNumberInfoVisible = false;
            }
        }

        /// <summary>
        /// Parcels still waiting for a number. The head of the list is always the target of the
        /// next assignment, and it is removed once that assignment succeeds.
        /// </summary>
        private List<GetPackagesPackages> orderPackages;

        public List<GetPackagesPackages> OrderPackages
        {
            get => orderPackages;
            set => SetProperty(ref orderPackages, value);
        }

        /// <summary>
        /// The number of parcels loaded for the order. It is compared against
        /// OrderPackagesAssignedCount to detect completion.
        /// </summary>
        private int orderPackagesCount;

        public int OrderPackagesCount
        {
            get => orderPackagesCount;
            set => SetProperty(ref orderPackagesCount, value);
        }

        private int orderPackagesAssignedCount;

        public int OrderPackagesAssignedCount
        {
            get => orderPackagesAssignedCount;
            set => SetProperty(ref orderPackagesAssignedCount, value);
        }

        private bool isAssignPackageNumberInfoVisible;

        public bool IsAssignPackageNumberInfoVisible
        {
            get => isAssignPackageNumberInfoVisible;
            set => SetProperty(ref isAssignPackageNumberInfoVisible, value);
        }

        /// <summary>
        /// Only one input is enabled at a time. The order input starts enabled, and the two switch
        /// once parcels are loaded.
        /// </summary>
        private bool isOrderEnabled = true;

        public bool IsOrderEnabled
        {
            get => isOrderEnabled;
            set => SetProperty(ref isOrderEnabled, value);
        }

        private bool isPackageNumberEnabled;

        public bool IsPackageNumberEnabled
        {
            get => isPackageNumberEnabled;
            set => SetProperty(ref isPackageNumberEnabled, value);
        }

        private readonly IEventLogSqlHelper eventHelper;

        private readonly PrinterManager printerManager;

        #region commands

        #region Appearing

        private CommandAsync<ContentPage> appearingCommand;

        public ICommand AppearingCommand => appearingCommand ?? (appearingCommand = new CommandAsync<ContentPage>(AppearingProc, CanExecute));

        #endregion Appearing

        #region GetOrderPackagesCommand

        private CommandAsync getOrderPackagesCommand;

        public ICommand GetOrderPackagesCommand => getOrderPackagesCommand ?? (getOrderPackagesCommand = new CommandAsync(GetOrderPackagesProc, CanExecuteGetOrderPackages));

        #endregion GetOrderPackagesCommand

        #region AssignPackageNumberCommand

        private CommandAsync assignPackageNumberCommand;

        public ICommand AssignPackageNumberCommand => assignPackageNumberCommand ?? (assignPackageNumberCommand = new CommandAsync(AssignPackageNumberProc, CanExecuteAssignPackageNumber));

        #endregion AssignPackageNumberCommand

        #region AbortCommand

        private CommandAsync abortCommand;

        public ICommand AbortCommand => abortCommand ?? (abortCommand = new CommandAsync(AbortCommandProc, CanExecute));

        #endregion AbortCommand

        #region ScanningOrderCommand

        private CommandAsync scanningOrderCommand;

        public ICommand ScanningOrderCommand => scanningOrderCommand ?? (scanningOrderCommand = new CommandAsync(ScanningOrderProc, CanExecute));

        #endregion ScanningOrderCommand

        #region ScanningPackageNumberCommand

        private CommandAsync scanningPackageNumberCommand;

        public ICommand ScanningPackageNumberCommand => scanningPackageNumberCommand ?? (scanningPackageNumberCommand = new CommandAsync(ScanningPackageNumberProc, CanExecute));

        #endregion ScanningPackageNumberCommand

        #endregion commands

        /// <summary>
        /// Resolves the config and event log from the Xamarin.Forms DependencyService. The other
        /// constructor accepts them directly.
        /// </summary>
        public AssignPackageNumberViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        public AssignPackageNumberViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            eventHelper = eventLogSqlHelper;
            printerManager = new PrinterManager();
        }

        /// <summary>
        /// Requires an order id and no call in progress. The same check guards the proc itself,
        /// because scan completion calls the proc directly and bypasses the command.
        /// </summary>
        public bool CanExecuteGetOrderPackages() => IsNotBusy && !string.IsNullOrEmpty(OrderId);
        public async Task GetOrderPackagesProc()
        {
            if (!CanExecuteGetOrderPackages())
                return;

            try
            {
                IsBusy = true;
                var api = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));
                var request = new GetPackagesRequest()
                {
                    @params = new GetPackagesParams()
                    {
                        system_items = new List<GetPackagesSystemItem>()
                    }
                };
                // Asks for the parcels of exactly one order, identified by the current OrderId.
                request.@params.system_items.Add(new GetPackagesSystemItem()
                {
                    id = new List<string>() { OrderId }
                });

                var response = await api.GetPackages(request);

                // A faultCode of 0 means the call succeeded as a whole. Parcel-level errors are
                // checked separately below.
                if (response.errors.faultCode == 0)
                {
                    if (response.packages != null && response.packages.Any())
                    {
                        // A parcel whose error object is null counts as error-free here. Only
                        // parcels with an error object whose faultCode is not 0 fail this test.
                        var failedPackage = response.packages.FirstOrDefault(package => package.error != null && package.error.faultCode != 0);

                        //[EN:error in a collection object] [PL:błąd w obiekcie kolekcji]
                        if (failedPackage != null)
                        {
                            await MessageBox.Show(LabelPackageError(OrderId), failedPackage.error.faultString, MessageBoxTypes.Error, GetPackageOrderCallBack);
                            return;
                        }

                        //[EN:lack of required data in the collection item] [PL:brak wymaganych danych w obiekcie kolekcji]
                        if ((response.packages.First().delivery_id == null || response.packages.First().package_id == null))
                        {
                            await MessageBox.Show(LabelError,
                                LabelPackageElementError +
                                " " +
                                Environment.NewLine + (response.packages.First().delivery_id == null ? (LabelEmptyCourierIdError + Environment.NewLine) : "") +
                                (response.packages.First().package_id == null ? (LabelEmptyPackageIdError + Environment.NewLine) : ""),
                                MessageBoxTypes.Error, GetPackageOrderCallBack);
                            return;
                        }

                        // Keeps the server's list itself, so later removals shrink OrderPackages
                        // while OrderPackagesCount keeps the original total.
                        OrderPackages = response.packages;
                        OrderPackagesCount = OrderPackages.Count;

                        // No message box callback runs on this path, so the busy flag is cleared
                        // here before the inputs are switched to package-number entry.
                        IsBusy = false;
                        IsOrderEnabled = false;
                        IsPackageNumberEnabled = true;
                        await EntryFocus(nameof(PackageNumber));
                    }
                    else
                    {
                        await MessageBox.Show(LabelError, LabelNotPackagesInOrder, MessageBoxTypes.Error, GetPackageOrderCallBack);
                    }
                }
                else
                {
                    // Records the server fault together with the order id in the event log before
                    // showing it.
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + OrderId);
                    await MessageBox.Show(LabelError, response.errors.faultString, MessageBoxTypes.Error, GetPackageOrderCallBack);
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message and falls back to the outer one. The form
                // is reset through GetPackageOrderCallBack, the same as for server faults.
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error, GetPackageOrderCallBack);
            }
        }

        /// <summary>
        /// Needs both an order and a package number. The parcel list must already be loaded,
        /// because the request reads its first element.
        /// </summary>
        public bool CanExecuteAssignPackageNumber() => IsNotBusy && !string.IsNullOrEmpty(OrderId) && !string.IsNullOrEmpty(PackageNumber);
        public async Task AssignPackageNumberProc()
        {
            if (!CanExecuteAssignPackageNumber())
                return;

            try
            {
                IsBusy = true;

                var api = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));

                // Each request edits a single parcel. It sends the delivery and package ids of the
                // current head of OrderPackages together with the scanned number.
                var request = new EditPackagesRequest()
                {
                    @params = new EditPackagesRequestParams()
                    {
                        order_packages = new List<EditPackagesRequestParamsOrderPackages>()
                        {
                            new EditPackagesRequestParamsOrderPackages()
                            {
                                order_id = OrderId,
                                packages = new List<EditPackagesRequestParamsPackages>()
                                {
                                    new EditPackagesRequestParamsPackages()
                                    {
                                        delivery_id = OrderPackages.First().delivery_id.Value,
                                        package_id = OrderPackages.First().package_id.Value,
                                        package_number = PackageNumber
                                    }
                                }
                            }
                        }
                    }
                };

                var response = await api.EditPackages(request);

                if (response.errors.faultCode == 0)
                {
                    // Continues only when the response holds a result for the first parcel.
                    // Otherwise it reports an empty response and leaves the order loaded, so the
                    // number can be scanned again.
                    if (response.order_packages?.First()?.packages?.First() != null)
                    {
                        //[EN:error adding package number] [PL:błąd przypisania numeru nadania paczki]
                        if (response.order_packages.First().packages.First().errors.faultCode != 0)
                        {
                            await MessageBox.Show(LabelPackageNumberError, response.order_packages.First().packages.First().errors.faultString, MessageBoxTypes.Error, AssignPackageNumberCallBack);
                        }
                        else
                        {
                            //[EN:remove succesfully assigned package] [PL:usuwanie przypisanej pomyślnie paczki z listy]
                            OrderPackages.RemoveAt(0);
                            // With three parcels, the first two successes bring the counter to 1
                            // and then 2. Each of those only clears the number input. The third
                            // success makes it equal to OrderPackagesCount and takes the
                            // completion branch.
                            OrderPackagesAssignedCount++;

                            //[EN:all packages are assigned] [PL:wszystkie paczki zostały przypisane do zamówienia]
                            if (OrderPackagesAssignedCount == OrderPackagesCount)
                            {
                                // The completed order id is kept in OrderIdSended, because the
                                // reset below clears OrderId. The confirmation label can still
                                // show which order was finished.
                                OrderIdSended = OrderId;
                                try
                                {
                                    // Prints the order's panel documents for the
                                    // set-package-number scenario and then resets the form for the
                                    // next order. A printing exception is shown, but completion is
                                    // still signalled below.
                                    await printerManager.PrintDocumentsFromPanel(OrderIdSended, PrinterScenario.set_package_number, objectType: "order");
                                    await GetPackageOrderCallBack(CallBackTypes.Ok);
                                }
                                catch (Exception ex)
                                {
                                    await MessageBox.Show(LabelErrorPrinting, ex.Message, MessageBoxTypes.Error, GetPackageOrderCallBack);
                                }
                                // Set after the reset, so the notice survives. The reset leaves
                                // both inputs empty, and the PackageNumber setter hides the notice
                                // only when an input holds text.
                                IsAssignPackageNumberInfoVisible = true;
                                SoundHelper.Play(SoundType.Success);
                            }
                            else
                            {
                                await AssignPackageNumberCallBack(CallBackTypes.Ok);
                            }
                        }
                    }
                    else
                    {
                        await MessageBox.Show(LabelError, LabelEmpty, MessageBoxTypes.Error, AssignPackageNumberCallBack);
                    }
                }
                else
                {
                    // Logs the server fault with OrderIdSended and the package number that was
                    // sent.
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + OrderIdSended + " - " + PackageNumber);
                    await MessageBox.Show(LabelError, response.errors.faultString, MessageBoxTypes.Error, AssignPackageNumberCallBack);
                }
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error, AssignPackageNumberCallBack);
            }
        }

        /// <summary>
        /// Returns the screen to order entry. It clears both inputs, swaps which one is enabled,
        /// zeroes the assigned counter and releases the busy flag. OrderPackages and
        /// OrderPackagesCount are left alone until the next load replaces them. The callback type
        /// is ignored.
        /// </summary>
        public async Task GetPackageOrderCallBack(CallBackTypes type)
        {
            OrderId = string.Empty;
            PackageNumber = string.Empty;
            IsOrderEnabled = true;
            IsPackageNumberEnabled = false;

            OrderPackagesAssignedCount = 0;

            IsBusy = false;
            await EntryFocus(nameof(OrderId));
        }

        /// <summary>
        /// Keeps the current order and its remaining parcels. It only clears the number input and
        /// refocuses it so the next parcel can be scanned.
        /// </summary>
        public async Task AssignPackageNumberCallBack(CallBackTypes type)
        {
            PackageNumber = string.Empty;
            IsPackageNumberEnabled = true;

            IsBusy = false;
            await EntryFocus(nameof(PackageNumber));
        }

        #region scanning

        public async Task ScanningOrderProc() => await Scanning(ScanningOrderFinish);

        public async Task ScanningPackageNumberProc() => await Scanning(ScanningPackageNumberFinish);

        /// <summary>
        /// Opens a modal camera scanner page. Its view model is given the delegate that receives
        /// the decoded text when scanning ends.
        /// </summary>
        private async Task Scanning(Func<string, Task> scanningFinish)
        {
            if (!ScanningCanExecute())
                return;

            ScannerViewModel vm = new ScannerViewModel()
            {
                ScanningFinish = scanningFinish
            };
            ScannerPage page = new ScannerPage()
            {
                BindingContext = vm
            };
            await detailPage.Navigation.PushModalAsync(page, Settings.WithAnimatePage);
        }

        public async Task ScanningOrderFinish(string result)
        {
            // The modal is closed on the UI thread before the result is examined, so a cancelled
            // scan also dismisses the page.
            await RunOnUIThread(delegate
            {
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });

            // An empty result is treated as a cancelled scan and changes nothing.
            if (string.IsNullOrEmpty(result))
                return;

            // Setting OrderId also clears PackageNumber. The parcel lookup then runs immediately,
            // without a separate confirm step.
            await RunOnUIThread(async delegate
            {
                OrderId = result;
                await GetOrderPackagesProc();
            });
        }

        public async Task ScanningPackageNumberFinish(string result)
        {
            await RunOnUIThread(delegate
            {
                detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage);
            });

            if (string.IsNullOrEmpty(result))
                return;

            // The scanned number is applied and submitted at once. It goes through the same guard
            // as a manual submit, so it is ignored if no order is loaded or a call is in progress.
            await RunOnUIThread(async delegate
            {
                PackageNumber = result;
                await AssignPackageNumberProc();
            });
        }

        #endregion scanning

        /// <summary>
        /// Skipping discards progress on the current order in the same way as the reset that
        /// follows a load failure.
        /// </summary>
        public async Task AbortCommandProc()
        {
            await GetPackageOrderCallBack(CallBackTypes.Ok);
        }

        /// <summary>
        /// Keeps the page for later focus calls. When the page is null, focus is not moved.
        /// </summary>
        private async Task AppearingProc(ContentPage page)
        {
            Page = page;

            if (Page == null)
            {
                return;
            }

            await EntryFocus(nameof(OrderId));
        }
    }
}
