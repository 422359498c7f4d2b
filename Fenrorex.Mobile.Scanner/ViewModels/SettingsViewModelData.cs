using System;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models.Fiskalizator;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Services.Api;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// The data actions of the settings page: fetching the panel data again and the database backup.
    /// </summary>
    public partial class SettingsViewModel
    {
        /// <summary>
        /// Fetches the shop data (users, stocks), the users' rights, the printers and the locations of
        /// the current stock again, as at start-up.
        /// </summary>
        public async Task ShopDataProc()
        {
            if (!CanExecute()) return;

            try
            {
                IsBusy = true;
                var session = new Session(Config.PanelUser, Config.PanelPassword, Config.PanelName);
                Config.ShopData = await new ScannerApi(session).GetShopData(new GetShopDataRequest { return_courier = true, return_fiscal = true });
                Config.UsersData = await new UsersApi(session).Get(new Fenrorex.Mobile.Common.Services.Models.Users.GetRequest());
                Config.Printers = await new FiskalizatorApi(session).GetPanelPrinters(new GetPanelPrintersRequest());
                // Locations are read with the app user's login, so only once a user is logged in.
                if (Config.StockId > 0 && !string.IsNullOrEmpty(Config.User) && !string.IsNullOrEmpty(Config.Password))
                    await LocationHelper.GetLocationListProc(forceUpdate: true);

                stocksAvailable = null;
                stockName = null;
                OnPropertyChanged(nameof(StocksAvailable));
                OnPropertyChanged(nameof(StockName));
                IsBusy = false;
                await MessageBox.Show(LabelRefresh, LabelShopData, MessageBoxTypes.Information);
            }
            catch (Exception e)
            {
                var msg = e.InnerException?.Message ?? e.Message;
                await eventHelper.AddEvent(EventCode.scanner_app_error, msg);
                IsBusy = false;
                await MessageBox.Show(LabelConnectionError, msg, MessageBoxTypes.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Packs a copy of the database without passwords, hands it to the device to keep and puts
        /// its path in the clipboard.
        /// </summary>
        public async Task BackupDataProc()
        {
            if (!CanExecute()) return;

            try
            {
                IsBusy = true;
                var dbHelper = DependencyService.Get<IDbHelper>();
                await dbHelper.Backup();
                var path = await DependencyService.Get<IDevice>().CopyFile(dbHelper.DatabaseZipName, LabelAppName);
                await Clipboard.SetTextAsync(path);
                IsBusy = false;
                await MessageBox.Show(LabelBackupData, LabelDataBaseCopyName + path + LabelDataBaseCopyInfo, MessageBoxTypes.Information);
            }
            catch (Exception e)
            {
                var msg = e.InnerException?.Message ?? e.Message;
                await eventHelper.AddEvent(EventCode.scanner_app_error, msg);
                IsBusy = false;
                await MessageBox.Show(LabelError, msg, MessageBoxTypes.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
