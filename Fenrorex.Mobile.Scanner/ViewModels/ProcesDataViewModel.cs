/*
 * Holds six flags for the start-up load steps, each raising change notifications so the page can
 * mark steps as done. Construction copies the flags from the instance currently held in
 * Config.ProgressBar and then puts itself there. As a result, steps already finished under an
 * earlier page stay marked on a new one. Code that updates progress through Config.ProgressBar
 * therefore reaches the newest instance.
 */
using Fenrorex.Mobile.Common.Localize;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// Progress of the start-up loads shown on the ProcesData page. The newest page's view model is
    /// the one in Config.ProgressBar; it takes over the flags of the one before.
    /// </summary>
    public class ProcesDataViewModel : BaseScannerViewModel
    {
        #region Labels
        public string LabelTitle => Loc.ByKeyDefault("PobieranieDanych", "Pobieranie danych");
        public string LabelCheckingLicense => Loc.ByKeyDefault("SprawdzanieLicencji", "Sprawdzanie licencji");
        public string LabelShopData => Loc.ByKeyDefault("PobieranieDanychSklepu", "Pobieranie danych sklepu");
        public string LabelUsersData => Loc.ByKeyDefault("PobieranieDanychUzytkownikow", "Pobieranie danych użytkowników");
        public string LabeStockLocationsData => Loc.ByKeyDefault("PobieranieLokalizacjiMagazynowych", "Pobieranie lokalizacji magazynowych");
        public string LabelPrintersData => Loc.ByKeyDefault("PobieranieDanychDrukarek", "Pobieranie danych drukarek");
        public string LabelSendingLog => Loc.ByKeyDefault("WysylanieDziennikaZdarzen", "Wysyłanie dziennika zdarzeń");
        #endregion Labels

        /// <summary>
        /// Each flag starts false unless it is copied from a previous instance in the constructor.
        /// </summary>
        private bool checkLicenseOk;
        public bool CheckLicenseOk { get => checkLicenseOk; set => SetProperty(ref checkLicenseOk, value); }

        private bool shopDataOk;
        public bool ShopDataOk { get => shopDataOk; set => SetProperty(ref shopDataOk, value); }

        private bool usersDataOk;
        public bool UsersDataOk { get => usersDataOk; set => SetProperty(ref usersDataOk, value); }

        private bool stockLocationsDataOk;
        public bool StockLocationsDataOk { get => stockLocationsDataOk; set => SetProperty(ref stockLocationsDataOk, value); }

        private bool printersDataOk;
        public bool PrintersDataOk { get => printersDataOk; set => SetProperty(ref printersDataOk, value); }

        private bool sendLogOk;
        public bool SendLogOk { get => sendLogOk; set => SetProperty(ref sendLogOk, value); }

        public ProcesDataViewModel()
        {
            // When no earlier instance exists, every flag stays false.
            var previous = Config.ProgressBar;
            if (previous != null)
            {
                // The backing fields are copied directly, so no change events fire during
                // construction, before anything is bound.
                checkLicenseOk = previous.CheckLicenseOk;
                shopDataOk = previous.ShopDataOk;
                usersDataOk = previous.UsersDataOk;
                stockLocationsDataOk = previous.StockLocationsDataOk;
                printersDataOk = previous.PrintersDataOk;
                sendLogOk = previous.SendLogOk;
            }
            // The instance registers itself after copying; from then on the previous instance no
            // longer gets updates through Config.ProgressBar.
            Config.ProgressBar = this;
        }
    }
}
