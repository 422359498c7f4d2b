/*
 * Drives a handheld-scanner screen for verifying a customer return, in three stages: return code
 * entry, product entry and serial number entry. A return code, typed or scanned, is sent to the
 * panel through ScannerApi. The reply is checked and loaded into an OrdersHelper. That helper also
 * judges every product, quantity and serial number the user then enters. Each OrderOperations
 * result it returns either moves the screen on or shows an error whose callback puts focus back on
 * the right field. Finishing sends SetReturnStatus and then SetReturnVerification using the code
 * saved in ReturnIdSend, and afterwards resets the screen for the next return.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.ViewModels.Orders;
using Fenrorex.Mobile.Scanner.Views;
using Fenrorex.Mobile.Scanner.Views.Orders;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Returns
{
	public class VerifyReturnViewModel : BaseScannerViewModel
	{
		/// <summary>
		/// Writes warnings and errors from failed API calls to the local event log.
		/// </summary>
		private readonly IEventLogSqlHelper eventHelper;

		/// <summary>
		/// Shows the positive or negative result of the last verification that was sent; hidden
		/// again once a new return code is entered.
		/// </summary>
		private bool isVerificationInfoVisible;
		/// <summary>
		/// True while a return is loaded and products are being entered; false while the screen
		/// waits for a return code.
		/// </summary>
		private bool isVerificationOpen;
		/// <summary>
		/// True only while the screen asks for a serial number; it is meaningful only when
		/// IsVerificationOpen is also true.
		/// </summary>
		private bool isSerialNumberOpen;
		private OrdersHelper helper;

		private CommandAsync<ContentPage> appearingCommand;
		private CommandAsync openReturnCommand;
		private CommandAsync stopReturnCommand;
		private CommandAsync productListCommand;
		private CommandAsync nextProductCommand;
		private CommandAsync changeProductCommand;
		private CommandAsync changeSerialNumberCommand;
		private CommandAsync scanningReturnCommand;
		private CommandAsync scanningProductCommand;
		private CommandAsync scanningSerialNumberCommand;
		private CommandAsync sendResultCommand;

		private string returnId = string.Empty;
		/// <summary>
		/// Holds the code of the return that is open, because ReturnId is cleared before the status
		/// is sent.
		/// </summary>
		private string returnIdSend = string.Empty;
		/// <summary>
		/// Kept as text because it is bound to an entry; parsed to decimal only when a product is
		/// checked, and reset to "1" for each new product.
		/// </summary>
		private string productCount = "1";
		private string productId = string.Empty;
		private string serialNumber = string.Empty;

		public string LabelReturnId => Loc.ByKeyDefault("KodZwrotu", "Kod zwrotu")
			+ " " + Loc.ByKeyDefault("lubNrNadaniaPaczki", "lub nr nadania paczki");

		public string LabelProductId => Loc.ByKeyDefault("KodTowaru", "Kod towaru");

		public string LabelProductCount => Loc.ByKeyDefault("Liczba", "Liczba");

		public string LabelSerialNumber => Loc.ByKeyDefault("NumerSeryjny", "Numer seryjny");

		public string LabelAllProductCount => Loc.ByKeyDefault("LacznaLiczbaTowarow", "Łączna liczba towarów");

		public string LabelAllProductQuantity => Loc.ByKeyDefault("LacznaLiczbaSztuk", "Łączna liczba sztuk");

		public string LabelProductSerialNumberCount => Loc.ByKeyDefault("LacznaLiczbaNumerowSeryjnych", "Łączna liczba numerów seryjnych");

		public string LabelNextProduct => Loc.ByKeyDefault("PominKodTowaru", "Pomiń kod towaru")
			+ FunctionKey(Keys.Delete);

		public string LabelProductList => Loc.ByKeyDefault("ListaTowarow", "Lista towarów")
			+ FunctionKey(Keys.End);

		public string LabelSendResult => Loc.ByKeyDefault("ZsynchronizujDaneZPanelem", "Zsynchronizuj dane z panelem")
			+ FunctionKey(Keys.Home);

		public string LabelStopOrder => Loc.ByKeyDefault("PrzerwijOperacjeIWyjdx", "Przerwij operację i wyjdź")
			+ FunctionKey(Keys.Esc);

		public string LabelVerifyReturnIsSave
			=> Loc.ByKeyDefault("ZwrocUwageZePoprzedniaWeryfikacjaZwrotuNieZostalaJeszczeUkonczona",
				"Zwróć uwagę, że poprzednia weryfikacja zwrotu nie została jeszcze ukończona") + ".";

		/// <summary>
		/// Starts with two line breaks so that the question sits apart from the warning it is
		/// appended to.
		/// </summary>
		public string LabelAskContinue => Environment.NewLine + Environment.NewLine
			+ Loc.ByKeyDefault("Kontynuowac", "Kontynuować") + "?";

		public string LabelProductsEmpty
			=> Loc.ByKeyDefault("NieMozeszZweryfikowacZwrotuKtoryNieZawieraZadnychTowarow",
				"Nie możesz zweryfikować zwrotu, który nie zawiera żadnych towarów") + ".";

		public string LabelOtherStock(string returnId)
			=> Loc.ByKey("NieMozeszZweryfikowacZwrotuNrXPoniewazPochodziOnoZInnegoMagazynuNizTenNaKtorymPracujesz",
				returnId) + ".";

		public string LabelProductNotFound(string productId, string returnId)
			=> Loc.ByKey("ZeskanowanyTowarXNieZostalOdnalezionyWZwrocieX", productId, returnId) + ".";

		public string LabelQuantityToLess(string productId)
			=> Loc.ByKey("ZostalaPodanaZbytMalaLiczbaSztukDlaTowaruOKodzieX", productId) + ".";

		public string LabelQuantityTooLarge(string productId, string returnId)
			=> Loc.ByKey("PodanaLiczbaPrzekraczaLiczbeTowaruOKodzieXWZwrocieNrX", productId, returnId) + ".";

		public string LabelQuantityUnitFraction(string productId)
			=> Loc.ByKey("TowarOKodzieXMaPrzypisanaNiepodzielnaJednostkeMiaryKtoraNieDopuszczaLiczbDziesietnychWPoluLiczba",
				productId) + ".";

		/// <summary>
		/// Builds the text as missing count, a slash, then the total, e.g. "2/5" when 2 of 5 serial
		/// numbers are still missing.
		/// </summary>
		public string LabelSerialNumberToLess(string productId, string serialNumberMissing, string serialNumberAll)
			=> Loc.ByKey("TowarOKodzieXNiePosiadaWszystkichWymaganychNumerowSeryjnych", productId) + ". "
				+ Environment.NewLine
				+ Loc.ByKey("BrakujacaLiczbaNumerowSeryjnychX", serialNumberMissing) + "/" + serialNumberAll + ".";

		public string LabelSerialNumberTooLarge(string productId)
			=> Loc.ByKey("ZwroconaLiczbaNumerowSeryjnychJestNiezgodnaZLiczbaSztukTowaruOKodzieXWZwrocie", productId) + ".";

		public string LabelSerialNumberDifference
			=> Loc.ByKeyDefault("PodanoBlednyNumerSeryjny", "Podano błędny numer seryjny") + ".";

		public string LabelChanged => Loc.ByKeyDefault("ZwrotNr", "Zwrot nr") + " ";

		public string LabelChangedPositively
			=> " " + Loc.ByKeyDefault("zostalZweryfikowanyPozytywnie", "został zweryfikowany pozytywnie") + ".";

		public string LabelChangedNegatively
			=> " " + Loc.ByKeyDefault("zostalZweryfikowanyNegatywnie", "został zweryfikowany negatywnie") + ".";

		public string LabelSendQuestion => Loc.ByKeyDefault("CzyJestesPewienZeChceszZakonczycOperacjeIZsynchronizowacDaneZPanelemGarveRelShop",
			"Czy jesteś pewien, że chcesz zakończyć operację i zsynchronizować dane z panelem GarveRel Shop") + "?";

		public string LabelStopQuestion => Loc.ByKeyDefault("Przerwac", "Przerwać") + "?";

		/// <summary>
		/// Helper is null until a return has been opened, and in that case the result reads as
		/// negative.
		/// </summary>
		public string LabelChangedStatus => Helper?.GetVerificationReturnStatus() == SetReturnStatusOperations.verify_positive
			? LabelChangedPositively
			: LabelChangedNegatively;

		public string ReturnId
		{
			get => returnId;
			set
			{
				SetProperty(ref returnId, value);

				// Entering a new, non-empty code hides the result banner from the previous return;
				// clearing the code leaves the banner as it is.
				if (!string.IsNullOrEmpty(value))
				{
					IsVerificationInfoVisible = false;
				}
			}
		}

		public string ReturnIdSend
		{
			get => returnIdSend;
			set => SetProperty(ref returnIdSend, value);
		}

		public string ProductCount
		{
			get => productCount;
			set => SetProperty(ref productCount, value);
		}

		public string ProductId
		{
			get => productId;
			set => SetProperty(ref productId, value);
		}

		public string SerialNumber
		{
			get => serialNumber;
			set => SetProperty(ref serialNumber, value);
		}

		public bool IsVerificationInfoVisible
        {
			get => isVerificationInfoVisible;
			set => SetProperty(ref isVerificationInfoVisible, value);
		}

		public bool IsVerificationOpen
		{
			get => isVerificationOpen;
			set => SetProperty(ref isVerificationOpen, value);
		}

		public bool IsSerialNumberOpen
		{
			get => isSerialNumberOpen;
			set => SetProperty(ref isSerialNumberOpen, value);
		}

		public OrdersHelper Helper
		{
			get => helper;
			set => SetProperty(ref helper, value);
		}

		/// <summary>
		/// Each command is created on first access and then cached, so the bindings always get the
		/// same instance.
		/// </summary>
		public ICommand AppearingCommand
			=> appearingCommand ?? (appearingCommand = new CommandAsync<ContentPage>(AppearingProc, CanExecute));

		public ICommand OpenReturnCommand
			=> openReturnCommand ?? (openReturnCommand = new CommandAsync(OpenReturnProc, OpenReturnCanExecute));

		public ICommand StopReturnCommand
			=> stopReturnCommand ?? (stopReturnCommand = new CommandAsync(StopReturnProc, StopReturnCanExecute));

		public ICommand ProductListCommand
			=> productListCommand ?? (productListCommand = new CommandAsync(ProductListProc, CanExecute));

		public ICommand NextProductCommand
			=> nextProductCommand ?? (nextProductCommand = new CommandAsync(NextProductProc, NextProductCanExecute));

		public ICommand ChangeProductCommand
			=> changeProductCommand ?? (changeProductCommand = new CommandAsync(ChangeProductProc, CanExecute));

		public ICommand ChangeSerialNumberCommand
			=> changeSerialNumberCommand ?? (changeSerialNumberCommand = new CommandAsync(ChangeSerialNumberProc, CanExecute));

		public ICommand ScanningReturnCommand
			=> scanningReturnCommand ?? (scanningReturnCommand = new CommandAsync(ScanningReturnProc, ScanningCanExecute));

		public ICommand ScanningProductCommand
			=> scanningProductCommand ?? (scanningProductCommand = new CommandAsync(ScanningProductProc, ScanningCanExecute));

		public ICommand ScanningSerialNumberCommand
			=> scanningSerialNumberCommand ?? (scanningSerialNumberCommand = new CommandAsync(ScanningSerialNumberProc, ScanningCanExecute));

		/// <summary>
		/// Unlike the other commands, this one asks for confirmation before anything is sent.
		/// </summary>
		public ICommand SendResultCommand
			=> sendResultCommand ?? (sendResultCommand = new CommandAsync(ChangeStatusReturnProcQuestion, ChangeStatusReturnCanExecute));

		/// <summary>
		/// Used when the page builds the view model itself; resolves both dependencies through the
		/// Xamarin.Forms DependencyService.
		/// </summary>
		public VerifyReturnViewModel()
		: this(DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>()) { }

		public VerifyReturnViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper)
		{
			Config = config;
			eventHelper = eventLogSqlHelper;
		}

		/// <summary>
		/// Opening is allowed only from the return code stage, that is, while no verification is
		/// already open.
		/// </summary>
		public bool OpenReturnCanExecute()
		{
			return IsNotBusy && !string.IsNullOrEmpty(ReturnId) && !IsVerificationOpen;
		}

		/// <summary>
		/// Loads a return from the panel and, when it passes the checks, starts the product stage.
		/// Every exit path after IsBusy is set goes through ChangeReturnIdCallBack, directly or
		/// from a message box, and that callback clears IsBusy again.
		/// </summary>
		private async Task OpenReturnProc()
		{
			if (!OpenReturnCanExecute())
			{
				return;
			}

			// The typed code is saved before anything else so that later status calls still have
			// it after ReturnId is cleared.
			ReturnIdSend = ReturnId;
			// Cleared so that a failed lookup cannot offer to restore saved progress from the
			// previously opened return.
			Helper = null;

			try
			{
				IsBusy = true;

				ScannerApi service = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));
				GetReturnProductsRequest request = new GetReturnProductsRequest
				{
					@params = new GetReturnProductsParams
					{
						return_code = ReturnId
					}
				};
				GetReturnProductsResponse response = await service.GetReturnProducts(request);

				if (response.errors.faultCode == 0)
				{
					// The checks run in order: a known return, then the same stock as the
					// configured one, then at least one product. The first failure shows its
					// message and stops.
					if (response.result?.return_id <= 0)
					{
						await MessageBox.Show(LabelError, LabelEmpty ?? string.Empty, MessageBoxTypes.Error, ChangeReturnIdCallBack);
						return;
					}
					if (response.result.stock_id != Config.StockId.ToString())
                    {
						await MessageBox.Show(LabelError, LabelOtherStock(ReturnId), MessageBoxTypes.Error, ChangeReturnIdCallBack);
						return;
					}
					if (response.result.products is null
						|| !response.result.products.Any())
                    {
						await MessageBox.Show(LabelError, LabelProductsEmpty, MessageBoxTypes.Error, ChangeReturnIdCallBack);
						return;
					}

					string returnId = response.result.return_id.ToString();
					// The helper is keyed by the numeric return id from the reply, not by the code
					// the user typed.
					Helper = new OrdersHelper(returnId, response.result.products, HelpId, SaveStateTypes.Returns);
					// Init must finish before ChangeReturnIdCallBack, because the callback asks
					// the helper whether saved progress exists.
					await Helper.Init();
					OnPropertyChanged(nameof(Helper));

					await ChangeReturnIdCallBack(CallBackTypes.Ok);
                }
                else
                {
					await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + ReturnId, true);
					await MessageBox.Show( LabelError, response.errors.faultString + " - " + ReturnId, MessageBoxTypes.Error, ChangeReturnIdCallBack);
				}
			}
			catch (Exception e)
			{
				await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
				await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error, ChangeReturnIdCallBack);
			}
		}

		/// <summary>
		/// Second step of finishing a return: reports the verification for ReturnIdSend. On success
		/// it removes the saved progress, shows the result banner and returns to the return code
		/// stage. It returns false on an empty code, a panel fault or an exception, and true
		/// otherwise.
		/// </summary>
		private async Task<bool> SendReturnVerifyProc()
		{
			if (string.IsNullOrEmpty(ReturnIdSend))
			{
				return false;
			}

			try
			{
				IsBusy = true;

				ScannerApi service = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));
				SetReturnVerificationRequest verificationRequest = new SetReturnVerificationRequest
				{
					@params = new SetReturnVerificationParams
					{
						eventCode = ReturnIdSend
					}
				};
				SetReturnVerificationResponse verificationResponse
					= await service.SetReturnVerification(verificationRequest);

				if (verificationResponse.errors.faultCode != 0)
				{
					await eventHelper.AddEvent(EventCode.scanner_app_warning, verificationResponse.errors.faultString + " - " + ReturnIdSend, true);
					await MessageBox.Show(LabelError, verificationResponse.errors.faultString ?? string.Empty, MessageBoxTypes.Error);
					return false;
				}

				// Saved progress is deleted only after the panel has accepted the verification, so
				// a failure here leaves it in place for a later retry.
				await Helper.DeleteVerifySave();

				IsVerificationInfoVisible = true;
				// LabelChangedStatus is computed, so the view has to be told to read it again.
				OnPropertyChanged(nameof(LabelChangedStatus));
				SoundHelper.Play(SoundType.Success);

				await ChangeCallBack(CallBackTypes.Ok);
			}
			catch (Exception e)
			{
				await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
				await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error);
				return false;
			}
			finally
			{
				// Clears the busy flag on every path, including when ChangeStatusReturnProcPrivate
				// started the call.
				IsBusy = false;
			}

			return true;
		}

		public bool ChangeStatusReturnCanExecute()
		{
			// Sending is allowed only while a return is open and a return code is still present.
			return IsNotBusy && !string.IsNullOrEmpty(ReturnId) && IsVerificationOpen;
		}

		/// <summary>
		/// Triggered by the send button and the Home key. When sending is not possible, the Cancel
		/// path still resets the screen to the return code stage instead of doing nothing.
		/// </summary>
		public async Task ChangeStatusReturnProcQuestion()
		{
			if (!ChangeStatusReturnCanExecute())
			{
				await ChangeCallBack(CallBackTypes.Cancel);
				return;
			}

			await MessageBox.Show(LabelQuestion, LabelSendQuestion, MessageBoxTypes.Question, ChangeStatusReturnCallBack);
		}

		/// <summary>
		/// Also reached straight from Verify when the helper reports NextOrder, and in that case no
		/// confirmation is asked.
		/// </summary>
		public async Task ChangeStatusReturnProc()
		{
			if (!ChangeStatusReturnCanExecute())
			{
				await ChangeCallBack(CallBackTypes.Cancel);
				return;
			}

			// Cleared before sending so that the code field is empty for the next return, while
			// ReturnIdSend keeps the code being closed.
			ReturnId = string.Empty;

			try
			{
				IsBusy = true;
				await ChangeStatusReturnProcPrivate();
			}
			catch (Exception e)
			{
				await eventHelper.AddEvent(EventCode.scanner_app_error, e.InnerException?.Message ?? e.Message, true);
				await MessageBox.Show(LabelConnectionError, e.InnerException?.Message ?? e.Message, MessageBoxTypes.Error, ChangeCallBack);
			}
		}

		private async Task ChangeStatusReturnCallBack(CallBackTypes callBack)
		{
			if (callBack == CallBackTypes.Ok)
			{
				await ChangeStatusReturnProc();
			}
		}

		/// <summary>
		/// Sends the status chosen by the helper, positive or negative, for ReturnIdSend. The
		/// verification call follows only when the reply has a zero faultCode and an empty
		/// faultString. Any other reply is logged and shown, and dismissing that message resets the
		/// screen through ChangeCallBack.
		/// </summary>
		private async Task ChangeStatusReturnProcPrivate()
		{
			ReturnId = string.Empty;

			ScannerApi service = new ScannerApi(new Session(Config.User, Config.Password, Config.PanelName, 60));
			SetReturnStatusRequest request = new SetReturnStatusRequest
			{
				@params = new SetReturnStatusParams
				{
					operation = Helper.GetVerificationReturnStatus(),
					return_code = ReturnIdSend
				}
			};
			SetReturnStatusResponse response = await service.SetReturnStatus(request);

			if (response.errors.faultCode == 0
				&& string.IsNullOrEmpty(response.errors.faultString))
			{
				await SendReturnVerifyProc();
			}
			else
			{
				await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + ReturnIdSend, true);
				await MessageBox.Show(LabelError, response.errors.faultString ?? string.Empty, MessageBoxTypes.Error, ChangeCallBack);
			}
		}

		/// <summary>
		/// Ignores which button was pressed: it always clears the busy flag and goes back to the
		/// return code stage.
		/// </summary>
		private async Task ChangeCallBack(CallBackTypes callBack)
		{
			IsBusy = false;
			await OpenNextReturn();
		}

		public bool StopReturnCanExecute()
        {
			return IsNotBusy && IsVerificationOpen;
		}

		/// <summary>
		/// Abandons the open return without sending anything. Unlike the send path, it does not
		/// call DeleteVerifySave.
		/// </summary>
		private async Task StopReturnProc()
		{
			if (!StopReturnCanExecute())
			{
				return;
			}

            ReturnId = string.Empty;
			await OpenNextReturn();
		}

		private async Task ProductListProc()
		{
			if (!CanExecute())
			{
				return;
			}

			IsBusy = true;

			// The product list page is bound to the helper itself, so it shows the helper's live
			// state.
			await detailPage.Navigation.PushAsync(new OrderProductsPage { BindingContext = Helper }, Settings.WithAnimatePage);

			IsBusy = false;
		}

		public bool NextProductCanExecute()
		{
			// Skipping is offered only in the serial number stage.
			return IsNotBusy && IsVerificationOpen && IsSerialNumberOpen;
		}

		private async Task NextProductProc()
		{
			if (!NextProductCanExecute())
			{
				return;
			}

			// Tells the helper to stop asking for serial numbers for the current product before
			// the screen moves on to the next product code.
			Helper.StopAskSerialNumber();
			await NextProduct();
			OnPropertyChanged(nameof(Helper));
		}

		private async Task ChangeProductProc()
		{
			if (!CanExecute())
			{
				return;
			}

			// decimal.TryParse follows the current culture; a count that does not parse, such as
			// "abc", is passed to the helper as 0 and left to it to judge.
			if (!decimal.TryParse(ProductCount, out decimal productCount))
			{
				productCount = 0;
			}

			// A null serial number tells the helper that only the product and its count are being
			// checked.
			OrderOperations verifyError = await Helper.Verify(ProductId, productCount, null);

			await Verify(verifyError);
		}

		/// <summary>
		/// Maps each helper result to the next screen state or to an error message, and then
		/// refreshes bindings that depend on Helper. Any OrderOperations value not listed here
		/// throws.
		/// </summary>
		private async Task Verify(OrderOperations verifyError)
		{
			switch (verifyError)
			{
				case OrderOperations.NextOrder:
					await ChangeStatusReturnProc();
					break;

				case OrderOperations.NextProduct:
					await NextProduct();
					break;

				case OrderOperations.NextSerialNumber:
					await NextSerialNumber();
					break;

				case OrderOperations.QuantityToLess:
					await QuantityToLess();
					break;

				case OrderOperations.QuantityTooLarge:
					await QuantityTooLarge();
					break;

				case OrderOperations.QuantityUnitFraction:
					await QuantityUnitFraction();
					break;

				case OrderOperations.SerialNumberToLess:
					await SerialNumberToLess();
					break;

				case OrderOperations.SerialNumberTooMuch:
					await SerialNumberTooMuch();
					break;

				case OrderOperations.SerialNumberDifference:
					await SerialNumberDifference();
					break;

				case OrderOperations.ProductNotFound:
					await ProductNotFound();
					break;

				default:
					throw new NotImplementedException();
			}

			OnPropertyChanged(nameof(Helper));
		}

		private async Task QuantityToLess()
		{
			await MessageBox.Show(LabelError, LabelQuantityToLess(ProductId), MessageBoxTypes.Error, BackToQuantityCallBack);
		}

		private async Task QuantityTooLarge()
		{
			await MessageBox.Show(LabelError, LabelQuantityTooLarge(ProductId, ReturnId), MessageBoxTypes.Error, BackToQuantityCallBack);
		}

		private async Task QuantityUnitFraction()
		{
			await MessageBox.Show(LabelError, LabelQuantityUnitFraction(ProductId), MessageBoxTypes.Error, BackToQuantityCallBack);
		}

		/// <summary>
		/// Example: a product with quantity 5 and 3 recorded serial numbers gives 5 - 3 = 2
		/// missing, shown as "2/5".
		/// </summary>
		private async Task SerialNumberToLess()
		{
			var serialNumberAll = Helper.Product.quantity;
			var serialNumberMissing = serialNumberAll - Helper.Product.serial_numbers.Count();
			await MessageBox.Show(LabelError, LabelSerialNumberToLess(ProductId, serialNumberMissing.ToString(), serialNumberAll.ToString()), MessageBoxTypes.Error, BackToProductCallBack);
		}

		private async Task SerialNumberTooMuch()
		{
			await MessageBox.Show(LabelError, LabelSerialNumberTooLarge(ProductId), MessageBoxTypes.Error, BackToProductCallBack);
		}

		private async Task SerialNumberDifference()
		{
			await MessageBox.Show(LabelError, LabelSerialNumberDifference, MessageBoxTypes.Error, SerialNumberCallBack);
		}

		private async Task ProductNotFound()
		{
			await MessageBox.Show(LabelError, LabelProductNotFound(ProductId, ReturnId), MessageBoxTypes.Error, BackToProductCallBack);
		}

		/// <summary>
		/// Return code stage: clears the product fields and both flags, then focuses the ReturnId
		/// entry.
		/// </summary>
		private async Task OpenNextReturn()
		{
			ProductId = string.Empty;
			ProductCount = "1";
			SerialNumber = string.Empty;
			IsVerificationOpen = false;
			IsSerialNumberOpen = false;
			await EntryFocus(nameof(ReturnId));
		}

		/// <summary>
		/// Product stage: clears the product, count and serial fields, restores the count to "1"
		/// and focuses ProductId.
		/// </summary>
		private async Task NextProduct()
		{
			ProductId = string.Empty;
			ProductCount = "1";
			SerialNumber = string.Empty;
			IsVerificationOpen = true;
			IsSerialNumberOpen = false;
			await EntryFocus(nameof(ProductId));
		}

		/// <summary>
		/// Serial number stage: only the serial field is cleared, so the product and count already
		/// entered stay in place.
		/// </summary>
		private async Task NextSerialNumber()
		{
			SerialNumber = string.Empty;
			IsSerialNumberOpen = true;
			await EntryFocus(nameof(SerialNumber));
		}

		/// <summary>
		/// Re-checks the current product and count together with the serial number entered, using
		/// the same count parsing as ChangeProductProc.
		/// </summary>
		private async Task ChangeSerialNumberProc()
		{
			if (!CanExecute())
			{
				return;
			}

			if (!decimal.TryParse(ProductCount, out decimal productCount))
			{
				productCount = 0;
			}

			OrderOperations verifyError = await Helper.Verify(ProductId, productCount, SerialNumber);

			await Verify(verifyError);
		}

		/// <summary>
		/// Runs after the return lookup, either directly with Ok on success or as the callback of
		/// an error message. With Ok and saved progress, the user is asked whether to continue it.
		/// With Ok and none, the product stage starts. Any other button drops the code and returns
		/// to the return code stage. IsBusy is cleared in every case.
		/// </summary>
		private async Task ChangeReturnIdCallBack(CallBackTypes callBack)
		{
			if (callBack == CallBackTypes.Ok)
			{
				if (Helper != null && await Helper.CheckVerifySave())
				{
					await MessageBox.Show(LabelReturnId + " - " + ReturnId, LabelVerifyReturnIsSave + LabelAskContinue,
						MessageBoxTypes.Question, VerifySaveCallBack);
				}
				else
				{
					await NextProduct();
				}
			}
			else
			{
				ReturnId = string.Empty;
				await OpenNextReturn();
			}

			IsBusy = false;
		}

		/// <summary>
		/// Ok restores the saved progress into the helper; any other answer deletes it. Either way
		/// the product stage starts fresh.
		/// </summary>
		private async Task VerifySaveCallBack(CallBackTypes callBack)
		{
			if (callBack == CallBackTypes.Ok)
            {
				Helper.RestoreVerifyOrder();
			}
			else
            {
				await Helper.DeleteVerifySave();
			}

			await NextProduct();
			OnPropertyChanged(nameof(Helper));
		}

		/// <summary>
		/// Used after product-level errors: clears the product and serial fields but keeps the
		/// count, then focuses the product entry.
		/// </summary>
		private async Task BackToProductCallBack(CallBackTypes callBack)
		{
			ProductId = string.Empty;
			SerialNumber = string.Empty;
			IsVerificationOpen = true;
			IsSerialNumberOpen = false;
			await EntryFocus(nameof(ProductId));
		}

		/// <summary>
		/// Keeps both the product code and the count so that the user only has to correct the
		/// count.
		/// </summary>
		private async Task BackToQuantityCallBack(CallBackTypes callBack)
		{
			SerialNumber = string.Empty;
			IsVerificationOpen = true;
			IsSerialNumberOpen = false;
			await EntryFocus(nameof(ProductCount));
		}

		private async Task SerialNumberCallBack(CallBackTypes callBack)
		{
			await NextSerialNumber();
		}

		/// <summary>
		/// Opens the camera scanner as a modal page; the scanned text comes back through
		/// ScanningReturnFinish.
		/// </summary>
		private async Task ScanningReturnProc()
		{
			if (!ScanningCanExecute())
			{
				return;
			}

			ScannerViewModel scannerViewModel = new ScannerViewModel
			{
				ScanningFinish = ScanningReturnFinish
			};

			ScannerPage scannerPage = new ScannerPage
			{
				BindingContext = scannerViewModel
			};

			await detailPage.Navigation.PushModalAsync(scannerPage, Settings.WithAnimatePage);
		}

		/// <summary>
		/// Closes the scanner on the UI thread first. An empty result, as when the scan is
		/// cancelled, stops there. Otherwise the code is set and handled just like a typed one.
		/// </summary>
		private async Task ScanningReturnFinish(string result)
		{
			await RunOnUIThread(() => detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage));

			if (string.IsNullOrEmpty(result))
			{
				return;
			}

			await RunOnUIThread(async () =>
			{
				ReturnId = result;
				await OpenReturnProc();
			});
		}

		private async Task ScanningProductProc()
		{
			if (!ScanningCanExecute())
			{
				return;
			}

			ScannerViewModel scannerViewModel = new ScannerViewModel
			{
				ScanningFinish = ScanningProductFinish
			};

			ScannerPage scannerPage = new ScannerPage
			{
				BindingContext = scannerViewModel
			};

			await detailPage.Navigation.PushModalAsync(scannerPage, Settings.WithAnimatePage);
		}

		/// <summary>
		/// Same pattern as ScanningReturnFinish, but the result becomes the product code and is
		/// checked through ChangeProductProc.
		/// </summary>
		private async Task ScanningProductFinish(string result)
		{
			await RunOnUIThread(() => detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage));

			if (string.IsNullOrEmpty(result))
			{
				return;
			}

			await RunOnUIThread(async () =>
			{
				ProductId = result;
				await ChangeProductProc();
			});
		}

		private async Task ScanningSerialNumberProc()
		{
			if (!ScanningCanExecute())
			{
				return;
			}

			ScannerViewModel scannerViewModel = new ScannerViewModel
			{
				ScanningFinish = ScanningSerialNumberFinish
			};

			ScannerPage scannerPage = new ScannerPage
			{
				BindingContext = scannerViewModel
			};

			await detailPage.Navigation.PushModalAsync(scannerPage, Settings.WithAnimatePage);
		}

		/// <summary>
		/// Same pattern as ScanningReturnFinish, but the result becomes the serial number and is
		/// checked through ChangeSerialNumberProc.
		/// </summary>
		private async Task ScanningSerialNumberFinish(string result)
		{
			await RunOnUIThread(() => detailPage.Navigation.PopModalAsync(Settings.WithAnimatePage));

			if (string.IsNullOrEmpty(result))
			{
				return;
			}

			await RunOnUIThread(async () =>
			{
				SerialNumber = result;
				await ChangeSerialNumberProc();
			});
		}

		/// <summary>
		/// Keeps the page that is appearing and, if there is one, moves focus to the return code
		/// entry.
		/// </summary>
		private async Task AppearingProc(ContentPage page)
		{
			Page = page;

			if (Page == null)
			{
				return;
			}

			await EntryFocus("ReturnId");
		}

		/// <summary>
		/// Maps the function keys to screen actions unless they are turned off in the
		/// configuration. Each action checks its own preconditions, so a key pressed in the wrong
		/// stage does nothing, except Home, which resets the screen. The base handler runs after
		/// every key.
		/// </summary>
		protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
		{
			if (!Config.DisabledFunctionKeys)
			{
				if (e.Key == Keys.Esc)
				{
					await StopReturnProc();
				}
				else if (e.Key == Keys.Home)
				{
					await ChangeStatusReturnProcQuestion();
				}
				else if (e.Key == Keys.End)
				{
					await ProductListProc();
				}
				else if (e.Key == Keys.Delete)
				{
					await NextProductProc();
				}
			}

			await base.OnKeyPress(e);
		}
	}
}
