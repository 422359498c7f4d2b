/*
 * View model for a login form that collects a user, password and stock, checks them against a
 * remote session and saves them in Config on success. Display names picked in UserName and
 * StockName are turned back into keys through dictionaries from Config, and those keys set User
 * and StockId. User, Password and StockId together decide whether LoginCommand can run. Login
 * opens a Session, checks the stock permission, saves the credentials, logs an event and calls
 * Close, which runs CallBack before popping the page when it is shown modally. Function keys start
 * Login or LogoutFromPanelProc unless Config disables them.
 */
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using ModuleCommon = Fenrorex.Mobile.Common.Settings;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using System;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    public class LoginViewModel : BaseScannerViewModel
    {
        private readonly IEventLogSqlHelper eventHelper;
		/// <summary>
		/// Close awaits this before any modal pop; when it is null, nothing runs.
		/// </summary>
		public Func<Task> CallBack = null;

		#region Labels

		public string LabelTitle => Loc.ByKeyDefault("DaneDostepoweDoAplikacjiIdoSellScaner", "Dane dostępowe do aplikacji IdoSell Scaner");

		public string LabelPanelName => Loc.ByKeyDefault("DomenaPaneluIdoSellShop", "Domena panelu IdoSell Shop");

		public string LabelLogin => Loc.ByKeyDefault("Login", "Login");

		public string LabelPassword => Loc.ByKeyDefault("Haslo", "Hasło");

		public string LabelStock => Loc.ByKeyDefault("Magazyn", "Magazyn");

		public string LabelRememberCredentials => Loc.ByKeyDefault("ZapamietajDaneLogowania", "Zapamiętaj dane logowania");

		/// <summary>
		/// The appended hint comes from FunctionKey for the same key that OnKeyPress maps to Login.
		/// </summary>
		public string LabelLoginButton => Loc.ByKeyDefault("ZalogujSie", "Zaloguj się") + FunctionKey(Keys.Login);

		public string LabelLogoutFromPanel => Loc.ByKeyDefault("WylogujZPanelu", "Wyloguj się z panelu") + FunctionKey(Keys.Logout);

		public string LabelloginInfoOk => Loc.ByKeyDefault("StanPolaczenia", "Stan połączenia") + ": " + Loc.ByKeyDefault("Polaczono", "Połączono");

		public string LabelloginInfoNotOk => Loc.ByKeyDefault("StanPolaczenia", "Stan połączenia") + ": " + Loc.ByKeyDefault("NiePolaczono", "Nie połączono");

		public string LabelIsScanner => Loc.ByKeyDefault("AktywujFunkcjeKameryJakoCzytnikaKodowKreskowych", "Aktywuj funkcję kamery jako czytnika kodów kreskowych");

		public string LabelStockPermissionsError => Loc.ByKeyDefault("BrakUprawnienDoMagazynu", "Brak uprawnień do magazynu");

		public string LabelButtonSave => Loc.ByKeyDefault("Zapisz", "Zapisz");

		public string LabelOk => Loc.ByKeyDefault("OK", "OK");

		#endregion

		private int? stockId = null;
		public int? StockId
		{
			get => stockId;
			set => SetProperty(ref stockId, value);
		}

		private string user = null;
		public string User
		{
			get => user;
			set
			{
				SetProperty(ref user, value);
				// Raised because the stock list depends on User, so bound views re-read
				// StocksAvailable for the new user.
				OnPropertyChanged(nameof(StocksAvailable));
			}	
		}

		private string password = null;
		public string Password
		{
			get => password;
			set => SetProperty(ref password, value);
		}

		private string loginInfo = null;
		public string LoginInfo
		{
			get => loginInfo;
			set => SetProperty(ref loginInfo, value);
		}

		private string loginResultMsg = string.Empty;
		public string LoginResultMsg
		{
			get => loginResultMsg;
			set => SetProperty(ref loginResultMsg, value);
		}

		public bool IsModal => mainPage?.Navigation?.ModalStack?.Count >= 1;

		private string userName = null;
		public string UserName {
			get
			{
				// When nothing is cached, reads fall back to Config.UserName, so an empty value
				// set here is replaced by Config on the next read.
				if (string.IsNullOrEmpty(userName))
				{
					userName = Config.UserName;
				}
				return userName;
			}
			set
			{
				// The dictionary maps key to display name, and the key whose name equals the value
				// becomes User. For example, with {"k1":"name1"}, setting "name1" sets User to
				// "k1", while an unknown or empty name sets User to null.
				var usersDict = Config.GetUsers();
				if (string.IsNullOrEmpty(value) || !usersDict.Where(x => x.Value == value).Select(x => x.Key).Any())
				{
					User = null;
				}
				else
				{
					User = usersDict.Where(x => x.Value == value).Select(x => x.Key).First();
				}
				SetProperty(ref userName, value);
			}
		}

		private Dictionary<string, string> users = null;
		public List<string> Users
		{
			get
			{
				if (users == null)
				{
					// Loaded once per instance, so later changes to Config's user list are not
					// picked up here.
					users = Config.GetUsers();
				}
				return users.Values.Select(x => x).ToList();
			}
		}

		private string stockName = null;
		public string StockName
		{
			get
			{
				if (string.IsNullOrEmpty(stockName))
				{
					stockName = Config.StockName;
				}
				return stockName;
			}
			set
			{
				// The lookup uses the current User, so User must already be set for the matching
				// stock list to be searched. A name that is not found clears StockId.
				var stocks = Config.GetStocksAvailable(User);
				if (string.IsNullOrEmpty(value) || !stocks.Where(x => x.Value == value).Select(x => x.Key).Any())
				{
					StockId = null;
				}
				else
				{
					StockId = stocks.Where(x => x.Value == value).Select(x => x.Key).First();
				}
				SetProperty(ref stockName, value);
			}
		}

		public List<string> StocksAvailable
		{
			get
			{
				// Clearing the cached name makes the next StockName read fall back to
				// Config.StockName. StockId is left as it was.
				stockName = null;
				return Config.GetStocksAvailable(User).Values.Select(x => x).ToList();
			}
		}


		private Command appearingCommand;
		public ICommand AppearingCommand
		{
			get
			{
				return appearingCommand ?? (appearingCommand = new Command(AppearingProc));
			}
		}

		private CommandAsync loginCommand;
		public CommandAsync LoginCommand
		{
			get
			{
				// Whether the command can run is decided by LoginCanExecute.
				return loginCommand ?? (loginCommand = new CommandAsync(() => Login(), () => LoginCanExecute()));
			}
		}

		private CommandAsync logoutFromPanelCommand;
		public ICommand LogoutFromPanelCommand
		{
			get
			{
				return logoutFromPanelCommand ?? (logoutFromPanelCommand = new CommandAsync(() => LogoutFromPanelProc(), () => CanExecute()));
			}
		}

		public LoginViewModel()
            : this(DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
		{
			
		}

		public LoginViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper)
		{
			Config = config;
            eventHelper = eventLogSqlHelper;
			// The backing field is assigned directly, so no change notification is raised during
			// construction.
			loginInfo = LabelloginInfoNotOk;
		}

		private async Task Close()
		{
			if (CallBack != null)
			{
				await CallBack();
			}

			// The page is popped only when at least one page sits on the modal stack.
			if (IsModal)
			{
				await mainPage.Navigation.PopModalAsync(ModuleCommon.WithAnimatePage);
			}
		}

		private void AppearingProc()
		{
			// IsModal is computed rather than stored, so it is re-announced when the page appears.
			OnPropertyChanged("IsModal");
		}

		private bool LoginCanExecute()
		{
			// Login needs the view model not busy, a non-empty user and password, and a chosen
			// stock. It reads the backing fields, not the properties.
			return !(IsBusy || string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password) || !stockId.HasValue);
		}

		public async Task Login()
		{
			// The check is repeated because OnKeyPress calls Login directly, bypassing the
			// command's own gate.
			if (!LoginCanExecute())
			{
				return;
			}

			try
			{
				IsBusy = true;
				LoginResultMsg = string.Empty;

				Session session = new Session(User, Password, Config.PanelName, 60);
				if (await session.Login())
				{
					// Credentials are written to Config only after both the session login and the
					// stock permission check pass.
					if (StockId.HasValue && Config.CheckStockPermissions(User, StockId))
					{			
						LoginInfo = LabelloginInfoOk;
						Config.User = User;		
						Config.StockId = StockId.Value;
						Config.Password = Password;
						await eventHelper.AddEvent(EventCode.scanner_app_info, User + " - " + LoginInfo);
						await Close();
					}
					else
					{
						// For example, StockId 3 and User "k1" give "M3 (k1) - " followed by the
						// permission label.
						LoginResultMsg = string.Format("M{0} ({1}) - {2}", StockId, User, LabelStockPermissionsError);
						await eventHelper.AddEvent(EventCode.scanner_app_warning, LoginResultMsg);
						await MessageBox.Show(LabelConnectionError, LoginResultMsg, MessageBoxTypes.Error);
					}
				}
				else
				{
					LoginInfo = LabelloginInfoNotOk;
					// A failed login with fault code zero shows no message; only LoginInfo
					// changes.
					if (session.LastError.faultCode != 0)
					{
						LoginResultMsg = session.LastError.faultString;
						await eventHelper.AddEvent(EventCode.scanner_app_warning, User + " - " + LoginResultMsg);
						await MessageBox.Show(LabelConnectionError, LoginResultMsg, MessageBoxTypes.Error);
					}
				}
			}
			catch (Exception ex)
			{
				LoginInfo = LabelloginInfoNotOk;
				// The inner exception's message is used when one exists; otherwise the outer
				// message is shown.
				LoginResultMsg = ex.InnerException?.Message ?? ex.Message;
				await eventHelper.AddEvent(EventCode.scanner_app_error, User + " - " + LoginResultMsg);
				await MessageBox.Show(LabelConnectionError, LoginResultMsg, MessageBoxTypes.Error);
			}
			finally
			{
				// Runs even after an exception, so the command can be used again.
				IsBusy = false;
			}
		}

		
		public async Task LogoutFromPanelProc()
		{
			if (!CanExecute())
			{
				return;
			}
			
			// Acts only when the main page's binding context is a MainViewModel; otherwise the
			// call does nothing.
			var mainViewModel = mainPage.BindingContext as MainViewModel;
			if (mainViewModel != null)
			{
				IsBusy = true;
				await mainViewModel.LogoutFromPanel();
				IsBusy = false;
			}
		}

		protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
		{
			// Even when function keys are disabled, the event is still handed to the base class.
			if (!Config.DisabledFunctionKeys)
			{
				if (e.Key == Keys.Login)
				{
					await Login();
				}
				else if (e.Key == Keys.Logout)
				{
					await LogoutFromPanelProc();
				}
			}

			await base.OnKeyPress(e);
		}
	}
}
