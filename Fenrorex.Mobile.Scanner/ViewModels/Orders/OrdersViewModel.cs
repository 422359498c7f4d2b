/*
 * Defines an order line that scanner screens bind to, and the orders menu view model that opens
 * the order workflows. GetOrderProductExtend keeps one stored counter, verifyQuantity, which
 * serves as the verified count or the packed count. From it and OperationType the line derives the
 * before/after split and the button labels, and every setter of a stored count raises change
 * notifications for the derived quantities. OrdersViewModel exposes five commands that can also be
 * run with keys F1 to F5. Four of them set IsBusy, pass a callback to MessageBox.Help, and that
 * callback pushes the target page and clears IsBusy. The status change skips the help step and
 * navigates directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Events = Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views.Orders;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    /// <summary>
    /// Order line with scanner state added. OperationType chooses whether the line is being packed
    /// or verified, and the quantity and label properties read differently in each mode. Name and
    /// Code read the base type's name and codes.
    /// </summary>
    public class GetOrderProductExtend : GetOrderProduct
    {
        string description;
        /// <summary>
        /// Shown instead of the code for lines whose TypeOnDocument is Temporary (see
        /// CodeFenrorexToDisplay).
        /// </summary>
        public string LabeltTemporaryProduct => Loc.ByKeyDefault("TowarUtworzonyNaDokumencieNieZostalJeszczeDodanyDoBazySklepu", "Towar utworzony na dokumencie, nie został jeszcze dodany do bazy sklepu");


        /// <summary>
        /// Packing labels. LabelBeforeButton and LabelAfterButton choose among these when
        /// OperationType is Package. Each label passes a key and a default text to
        /// Loc.ByKeyDefault.
        /// </summary>
        public string LabelAssignLocationAndPacked => Loc.ByKeyDefault("PrzypiszNowaLokalizacjeISpakuj", "Przypisz nową lokalizację i spakuj");
        public string LabelMarkProductAsPacked => Loc.ByKeyDefault("OznaczTowarJakoSpakowany", "Oznacz towar jako spakowany");
        public string LabelIgnoreAssignLocationAndMarkProductAsPacked => Loc.ByKeyDefault("PominPrzypisanieNowejLokalizacjiISpakuj", "Pomiń przypisanie nowej lokalizacji i spakuj");
        public string LabelMarkProductAsUnpacked => Loc.ByKeyDefault("OznaczTowarJakoNiespakowany", "Oznacz towar jako niespakowany");


        /// <summary>
        /// Verification labels, chosen for Verify and for any other OperationType.
        /// </summary>
        public string LabelAssignLocationAndVerify => Loc.ByKeyDefault("PrzypiszNowaLokalizacjeIZweryfikuj", "Przypisz nową lokalizację i zweryfikuj");
        public string LabelMarkProductAsVerified => Loc.ByKeyDefault("OznaczTowarJakoZweryfikowany", "Oznacz towar jako zweryfikowany");
        public string LabelIgnoreAssignLocationAndMarkProductAsVerified => Loc.ByKeyDefault("PominPrzypisanieNowejLokalizacjiIZweryfikuj", "Pomiń przypisanie nowej lokalizacji i zweryfikuj");
        public string LabelMarkProductAsUnverified => Loc.ByKeyDefault("OznaczTowarJakoNieZweryfikowany", "Oznacz towar jako niezweryfikowany");


        /// <summary>
        /// Setting VerifyQuantity, PackedQuantity or QuantityReal changes all six of these derived
        /// values without their own setters running. Those setters call this method so that
        /// bindings refresh.
        /// </summary>
        protected void OnPropertyChanged()
        {
            OnPropertyChanged("Quantity");
            OnPropertyChanged("BeforeQuantity");
            OnPropertyChanged("AfterQuantity");
            OnPropertyChanged("ToPackedQuantity");
            OnPropertyChanged("BeforeVerifyQuantity");
            OnPropertyChanged("PackedQuantityReal");
        }

        /// <summary>
        /// Package selects the packing formulas and labels. Verify and any other value fall through
        /// to the verification ones.
        /// </summary>
        public SaveStateTypes OperationType { get; set; }
        /// <summary>
        /// Returns the instance itself, so a binding can pass the whole line through one property.
        /// </summary>
        public GetOrderProductExtend ProductExtensions => this;
        /// <summary>
        /// Example: in Package mode with LocationOnStock empty, this reads the "skip assigning a
        /// new location and pack" label. Once a location is set it reads "mark as packed". The
        /// LocationOnStock setter raises the change for this property.
        /// </summary>
        public string LabelBeforeButton
        {
            get
            {
                switch (OperationType)
                {
                    case SaveStateTypes.Package:
                        {
                            if (IsAssignedLocation)
                            {
                                return LabelMarkProductAsPacked;
                            }
                            return LabelIgnoreAssignLocationAndMarkProductAsPacked;
                        }

                    default:
                        {
                            if (IsAssignedLocation)
                            {
                                return LabelMarkProductAsVerified;
                            }
                            return LabelIgnoreAssignLocationAndMarkProductAsVerified;
                        }
                }
            }
        }
        public string LabelAfterButton
        {
            get
            {
                switch (OperationType)
                {
                    case SaveStateTypes.Package:
                        return LabelMarkProductAsUnpacked;
                    default:
                        return LabelMarkProductAsUnverified;
                }
            }
        }

        public string Name => name;

        /// <summary>
        /// Any TypeOnDocument other than temporaryProduct shows the code with "-uniw" removed.
        /// </summary>
        public string CodeFenrorexToDisplay
        {
            get
            {
                if (TypeOnDocument == GetProductsFromDocumentTypeOnDocument.temporaryProduct)
                {
                    return LabeltTemporaryProduct;
                }
                return CodeFenrorexWithoutUniv;
            }
        }

        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        /// <summary>
        /// Blank entries are dropped before joining. "-uniw" is removed and the result is
        /// lowercased after the join. Example: ["AB-uniw", "", "CD"] gives "ab, cd". A null or
        /// empty list gives an empty string.
        /// </summary>
        public string Code
        {
            get
            {
                if (codes == null || !codes.Any())
                {
                    return string.Empty;
                }
                return string.Join(", ", codes
                    .Where(x => !string.IsNullOrWhiteSpace(x)))
                    .Replace("-uniw", "").ToLower();
            }
        }
        int saveId;
        public int SaveId
        {
            get => saveId;
            set => SetProperty(ref saveId, value);
        }

        /// <summary>
        /// Starts as an empty list instead of null, so it can be enumerated before anything is
        /// assigned.
        /// </summary>
        List<string> verifySerialNumbers = new  List<string>();

        public List<string> VerifySerialNumbers
        {
            get => verifySerialNumbers;
            set => SetProperty(ref verifySerialNumbers, value);
        }
        #region VerifyQuantity
        decimal verifyQuantity;
        public decimal VerifyQuantity
        {
            get => verifyQuantity;
            set
            {
                SetProperty(ref verifyQuantity, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region PackedQuantity
        /// <summary>
        /// Stores into the same verifyQuantity field as VerifyQuantity, so the two always read the
        /// same value. The explicit name tags the change as PackedQuantity.
        /// </summary>
        public decimal PackedQuantity
        {
            get => verifyQuantity;
            set
            {
                SetProperty(ref verifyQuantity, value, "PackedQuantity");
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Counts the aside amount as already packed. Example: PackedQuantity 4 and aside 3 give 7.
        /// </summary>
        public decimal PackedQuantityReal => PackedQuantity + aside;
        #endregion

        /// <summary>
        /// Still to verify. Example: QuantityReal 5 with 2 verified gives 3.
        /// </summary>
        public decimal BeforeVerifyQuantity => QuantityReal - verifyQuantity;

        /// <summary>
        /// Still to pack. It reads the base quantity and aside, not QuantityReal. Example: quantity
        /// 10, aside 3 and packed 4 give 3.
        /// </summary>
        public decimal ToPackedQuantity => quantity - aside - PackedQuantity;


        decimal quantityReal;
        /// <summary>
        /// Total used in verification mode. BeforeVerifyQuantity and Quantity depend on it, so its
        /// setter notifies the derived values.
        /// </summary>
        public decimal QuantityReal
        {
            get => quantityReal;
            set
            {
                SetProperty(ref quantityReal, value);
                OnPropertyChanged();
            }
        }
        string sizeName;
        public string SizeName
        {
            get => sizeName;
            set => SetProperty(ref sizeName, value);
        }
        string locationOnStock;
        /// <summary>
        /// Any assignment first clears IsNoMoreLocationsToAssigne. It then notifies
        /// IsAssignedLocation and LabelBeforeButton, which are computed from this value and would
        /// not refresh otherwise.
        /// </summary>
        public string LocationOnStock
        {
            get => locationOnStock;
            set
            {
                IsNoMoreLocationsToAssigne = false;
                SetProperty(ref locationOnStock, value);
                OnPropertyChanged("IsAssignedLocation");
                OnPropertyChanged("LabelBeforeButton");
            }
        }

        string locationWithCodeOnStock;
        public string LocationWithCodeOnStock
        {
            get => locationWithCodeOnStock;
            set => SetProperty(ref locationWithCodeOnStock, value);
        }

        List<string> additionalLocationsOnStock;
        public List<string> AdditionalLocationsOnStock
        {
            get => additionalLocationsOnStock;
            set => SetProperty(ref additionalLocationsOnStock, value);
        }

        string iconPath;
        public string IconPath
        {
            get => iconPath;
            set => SetProperty(ref iconPath, value);
        }

        public string CodeProducer { get; set; }
        public string CodeFenrorex { get; set; }

        /// <summary>
        /// Derived from CodeFenrorex by removing "-uniw". JsonIgnore keeps it out of
        /// Newtonsoft.Json serialization.
        /// </summary>
        [JsonIgnore]
        public string CodeFenrorexWithoutUniv => CodeFenrorex.Replace("-uniw", "");
        public string CodeExtern { get; set; }
        public GetProductsFromDocumentTypeOnDocument TypeOnDocument { get; set; }
        public decimal? PriceGross { get; set; }
        public decimal? PriceNet { get; set; }
        /// <summary>
        /// Both branches add up to the mode total. In Package, ToPackedQuantity +
        /// PackedQuantityReal equals quantity: with the numbers above, 3 + 7 = 10. In Verify or any
        /// other mode, BeforeVerifyQuantity + VerifyQuantity equals QuantityReal: 3 + 2 = 5.
        /// </summary>
        public decimal Quantity
        {
            get
            {
                switch (OperationType)
                {
                    case SaveStateTypes.Verify:
                        {
                            return BeforeVerifyQuantity + VerifyQuantity;
                        }

                    case SaveStateTypes.Package:
                        {
                            return ToPackedQuantity + PackedQuantityReal;
                        }
                    default:
                        {
                            return BeforeVerifyQuantity + VerifyQuantity;
                        }
                }
            }
        }

        /// <summary>
        /// Amount left to do in the current mode. AfterQuantity gives the amount done, and the two
        /// together sum to Quantity.
        /// </summary>
        public decimal BeforeQuantity
        {
            get
            {
                switch (OperationType)
                {
                    case SaveStateTypes.Verify:
                        {
                            return BeforeVerifyQuantity;
                        }

                    case SaveStateTypes.Package:
                        {
                            return ToPackedQuantity;
                        }
                    default:
                        {
                            return BeforeVerifyQuantity;
                        }
                }
            }
        }
        public decimal AfterQuantity
        {
            get
            {
                switch (OperationType)
                {
                    case SaveStateTypes.Verify:
                        {
                            return VerifyQuantity;
                        }

                    case SaveStateTypes.Package:
                        {
                            return PackedQuantityReal;
                        }
                    default:
                        {
                            return VerifyQuantity;
                        }
                }
            }
        }

        public SetOrderVerificationVerifyTypes VerifyType { get; set; }

        bool isAssignedLocationOnInitialized;
        public bool IsAssignedLocationOnInitialized
        {
            get => isAssignedLocationOnInitialized;
            set => SetProperty(ref isAssignedLocationOnInitialized, value);
        }

        /// <summary>
        /// True for any non-empty location, including whitespace-only text, because IsNullOrEmpty
        /// doesn't trim.
        /// </summary>
        public bool IsAssignedLocation => !String.IsNullOrEmpty(LocationOnStock);

        /// <summary>
        /// Every LocationOnStock assignment sets this back to false. Nothing in this class sets it
        /// to true.
        /// </summary>
        bool isNoMoreLocationsToAssigne;
        public bool IsNoMoreLocationsToAssigne
        {
            get => isNoMoreLocationsToAssigne;
            set => SetProperty(ref isNoMoreLocationsToAssigne, value);
        }

    }


    /// <summary>
    /// Orders menu. It reads Config for the function-key switch and for the packed status that the
    /// packing page uses.
    /// </summary>
    public class OrdersViewModel : BaseScannerViewModel
    {
        public string LabelTitle => Loc.ByKeyDefault("Zamowienia", "Zamówienia");
        /// <summary>
        /// Each suffix names the key that OnKeyPress maps to the same action: F1 status, F2 package
        /// number, F3 serial numbers, F4 pack, F5 verify.
        /// </summary>
        public string LabelChangeStatusOrder => Loc.ByKeyDefault("ZmienStatusZamowienia", "Zmień status zamówienia") + FunctionKey(Events.Keys.F1);
        public string LabelAssignPackageNumber => Loc.ByKeyDefault("PrzypiszNumerNadaniaPaczki", "Przypisz numer nadania paczki") + FunctionKey(Events.Keys.F2);
        public string LabelAssignSerialNumbers => Loc.ByKeyDefault("PrzypiszNrySeryjne", "Przypisz numery seryjne") + FunctionKey(Events.Keys.F3);
        public string LabelPackOrder => Loc.ByKeyDefault("PakujZamowienie", "Pakuj zamówienie") + FunctionKey(Events.Keys.F4);
        public string LabelVerifyOder => Loc.ByKeyDefault("WeryfikujZamowienie", "Weryfikuj zamówienie") + FunctionKey(Events.Keys.F5);
        public string LabelChangeStatusToPacked => Loc.ByKeyDefault("ZmienStatusNaSpakowane", "Zmień status na spakowane");
        public string LabelChangeStatusToReady => Loc.ByKeyDefault("ZmienStatusNaGotowe", "Zmień status na gotowe");
        public string LabelChangeStatusToSend => Loc.ByKeyDefault("ZmienStatusNaWyslane", "Zmień status na wysłane");
        /// <summary>
        /// Page title keyed by the configured target status. Only packed, ready and finished have
        /// entries, so PackageOrderCallBack throws KeyNotFoundException for any other
        /// Config.PackedStatus.
        /// </summary>
        Dictionary<SetOrderStatuses, string> packedStatusTitleMapping;

        /// <summary>
        /// The constructor that takes the config fills packedStatusTitleMapping, so both do.
        /// PackageOrderCallBack reads from it.
        /// </summary>
        public OrdersViewModel() : this(DependencyService.Get<Common.IConfig>())
        {
        }

        /// <summary>
        /// Config is assigned first because PackageOrderCallBack and OnKeyPress read it. The
        /// mapping holds the label text as it reads at construction.
        /// </summary>
        public OrdersViewModel(Common.IConfig config)
        {
            Config = config;
            packedStatusTitleMapping = new Dictionary<SetOrderStatuses, string>
            {
                { SetOrderStatuses.packed, LabelChangeStatusToPacked },
                { SetOrderStatuses.ready, LabelChangeStatusToReady },
                { SetOrderStatuses.finished, LabelChangeStatusToSend }
            };
        }

        /// <summary>
        /// Created on first access and then cached in the field. Its can-execute check delegates to
        /// the base CanExecute, as all five commands do.
        /// </summary>
        public ICommand ChangeStatusOrderCommand => changeStatusOrderCommand ??
            (changeStatusOrderCommand = new CommandAsync(ChangeStatusOrderProc, () => { return CanExecute(); }));

        CommandAsync changeStatusOrderCommand;

        public ICommand AssignPackageNumberCommand => assignPackageNumberCommand ??
            (assignPackageNumberCommand = new CommandAsync(AssignPackageNumberProc, () => { return CanExecute(); }));

        CommandAsync assignPackageNumberCommand;

        public ICommand PackOrderCommand => packOrderCommand ??
            (packOrderCommand = new CommandAsync(PackOrderProc, () => { return CanExecute(); }));

        CommandAsync packOrderCommand;

        public ICommand VerifyOderCommand => verifyOderCommand ??
            (verifyOderCommand = new CommandAsync(VerifyOderProc, () => { return CanExecute(); }));

        CommandAsync verifyOderCommand;

        public ICommand AssignSerialNumbersCommand => assignSerialNumbersCommand ??
            (assignSerialNumbersCommand = new CommandAsync(AssignSerialNumbersProc, () => { return CanExecute(); }));

        CommandAsync assignSerialNumbersCommand;

        /// <summary>
        /// Each Proc checks CanExecute itself because OnKeyPress calls the Procs directly and
        /// bypasses the command's check. This one has no help step, so it clears IsBusy right after
        /// the push.
        /// </summary>
        public async Task ChangeStatusOrderProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await detailPage.Navigation.PushAsync(new ChangeStatusOrderPage(), Settings.WithAnimatePage);

            IsBusy = false;
        }

        /// <summary>
        /// IsBusy stays set after this returns. The callback handed to MessageBox.Help clears it
        /// once the page has been pushed.
        /// </summary>
        public async Task AssignPackageNumberProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await MessageBox.Help(HelpMessageIdents.OrderPackage, AssignPackageNumberCallBack);
        }

        public async Task VerifyOderProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await MessageBox.Help(HelpMessageIdents.OrderVerify, VerifyOderCallBack);
        }

        public async Task AssignSerialNumbersProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await MessageBox.Help(HelpMessageIdents.SetOrdersSerialNumbers, AssignSerialNumbersCallBack);
        }

        public async Task PackOrderProc()
        {
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await MessageBox.Help(HelpMessageIdents.PackageOrder, PackageOrderCallBack);
        }

        /// <summary>
        /// Pushes the package number page, then clears the IsBusy that AssignPackageNumberProc set.
        /// </summary>
        async Task AssignPackageNumberCallBack(CallBackTypes callBack)
        {
            await detailPage.Navigation.PushAsync(new AssignPackageNumberPage(), Settings.WithAnimatePage);
            IsBusy = false;
        }

        async Task VerifyOderCallBack(CallBackTypes callBack)
        {
            // @false escapes the C# keyword so that the enum member named false can be used.
            await detailPage.Navigation.PushAsync(new VerifyOrderPage()
            {
                BindingContext = new VerifyOrderViewModel { HelpId = HelpMessageIdents.OrderVerify,
                    OrderStatus = SetOrderStatuses.@false 
                }
            }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        async Task PackageOrderCallBack(CallBackTypes callBack)
        {
            // Title and Status both come from Config.PackedStatus, so the page's title names the
            // same status the page receives.
            await detailPage.Navigation.PushAsync(new PackageOrderPage()
            {
                BindingContext = new PackageOrderViewModel
                {
                    Title = packedStatusTitleMapping[Config.PackedStatus], 
                    HelpId = HelpMessageIdents.PackageOrder,
                    Status = Config.PackedStatus
                }
            }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        async Task AssignSerialNumbersCallBack(CallBackTypes callBack)
        {
            // The page gets its own view model carrying the serial-number help id. IsBusy is
            // cleared only after the push completes.
            await detailPage.Navigation.PushAsync(new AssignSerialNumberPage()
            {
                BindingContext = new AssignSerialNumberViewModel { HelpId = HelpMessageIdents.SetOrdersSerialNumbers }
            }, Settings.WithAnimatePage);
            IsBusy = false;
        }


        /// <summary>
        /// While function keys are enabled, F1 to F5 run the same Procs as the buttons.
        /// base.OnKeyPress runs afterwards for every key, whether or not a key matched and even
        /// when function keys are disabled.
        /// </summary>
        protected override async Task OnKeyPress(Events.KeyFenrorexEventArgs e)
        {
            if (Config.DisabledFunctionKeys == false)
            {
                if (e.Key == Events.Keys.F1)
                {
                    await ChangeStatusOrderProc();
                }
                else if (e.Key == Events.Keys.F2)
                {
                    await AssignPackageNumberProc();
                }
                else if (e.Key == Events.Keys.F3)
                {
                    await AssignSerialNumbersProc();
                }
                else if (e.Key == Events.Keys.F4)
                {
                    await PackOrderProc();
                }
                else if (e.Key == Events.Keys.F5)
                {
                    await VerifyOderProc();
                }
            }

            await base.OnKeyPress(e);
        }
    }
}
