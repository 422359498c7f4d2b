/*
 * Drives a developer test page. Some buttons set LoginResultMsg and raise one of five
 * NotificationRequest objects; others play a sound, show a popup, or run a tool through Run, which
 * keeps the page busy and turns any exception into an error box. The tools load the current
 * panel's products into an autocomplete popup, copy the local database file, count ProductFull
 * rows with raw SQL, and take a rear-camera picture. Another tool deletes the current user's
 * HelpSettings rows for this panel so help windows appear again.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.BehaviorsPack;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// Developer page that tries out the messages, sounds, popups, camera and local database.
    /// </summary>
    public class DemoViewModel : BaseScannerViewModel
    {
        #region Labels
        public string LabelTitle => Loc.ByKeyDefault("Demo", "Demo");
        public string LabelTitleFirst => Loc.ByKeyDefault("Komunikaty", "Komunikaty");
        public string LabelTitleSecond => Loc.ByKeyDefault("Narzedzia", "Narzędzia");
        public string LabelOk => Loc.ByKeyDefault("OK", "OK");
        public string LabelCancel => Loc.ByKeyDefault("Anuluj", "Anuluj");
        public string LabelAlert => Loc.ByKeyDefault("Alert", "Alert");
        public string LabelSheet => Loc.ByKeyDefault("Wybor", "Wybór");
        public string LabelPopup => Loc.ByKeyDefault("Popup", "Popup");
        public string LabelDestruction => Loc.ByKeyDefault("Usun", "Usuń");
        public string LabelFirstActionSheet => Loc.ByKeyDefault("Pierwszy", "Pierwszy");
        public string LabelSecondActionSheet => Loc.ByKeyDefault("Drugi", "Drugi");
        public string LabelCopy => Loc.ByKeyDefault("KopiujBazeDanych", "Kopiuj bazę danych");
        public string LabelHelpSettingsReset => Loc.ByKeyDefault("PrzywrocWyswietlanieOkienPomocy", "Przywróć wyświetlanie okien pomocy");
        #endregion Labels

        /// <summary>
        /// Information is shared by the OK, destruction and both sheet-choice commands, so all four
        /// raise the same request with different text.
        /// </summary>
        public NotificationRequest Error { get; } = new NotificationRequest();
        public NotificationRequest Alert { get; } = new NotificationRequest();
        public NotificationRequest Information { get; } = new NotificationRequest();
        public NotificationRequest Question { get; } = new NotificationRequest();
        public NotificationRequest Sheet { get; } = new NotificationRequest();

        private string loginResultMsg;
        public string LoginResultMsg { get => loginResultMsg; set => SetProperty(ref loginResultMsg, value); }

        private string rowNumber;
        public string RowNumber { get => rowNumber; set => SetProperty(ref rowNumber, value); }

        /// <summary>
        /// These plain commands are built anew on each read of the property and carry no CanExecute
        /// check, unlike the CommandAsync ones below.
        /// </summary>
        public ICommand ErrorCommand => new Command(() => Notify(Error, LabelError));
        public ICommand AlertCommand => new Command(() => Notify(Alert, LabelAlert));
        public ICommand QuestionCommand => new Command(() => Notify(Question, LabelQuestion));
        public ICommand SheetCommand => new Command(() => Notify(Sheet, LabelSheet));
        public ICommand QuestionOkCommand => new Command(() => Notify(Information, LabelOk));
        public ICommand DestructionCommand => new Command(() => Notify(Information, LabelDestruction));
        public ICommand FirstActionSheetCommand => new Command(() => Notify(Information, LabelFirstActionSheet));
        public ICommand SecondActionSheetCommand => new Command(() => Notify(Information, LabelSecondActionSheet));
        public ICommand PlaySoundCommand => new Command(() => SoundHelper.Play(SoundType.Success));
        public ICommand PlaySoundErrorCommand => new Command(() => SoundHelper.Play(SoundType.Error));

        private CommandAsync popupCommand;
        public ICommand PopupCommand => popupCommand ?? (popupCommand = new CommandAsync(() => MessageBox.Show(LabelPopup, LabelInformation, MessageBoxTypes.Information), CanExecute));

        private CommandAsync documentNoteCommand;
        public ICommand DocumentNoteCommand => documentNoteCommand ?? (documentNoteCommand = new CommandAsync(() => MessageBox.Show(LabelInformation, LabelOk, MessageBoxTypes.Information), CanExecute));

        private CommandAsync autoCompleteSearchCommand;
        public ICommand AutoCompleteSearchCommand => autoCompleteSearchCommand ?? (autoCompleteSearchCommand = new CommandAsync(AutoCompleteSearchProc, CanExecute));

        private CommandAsync cameraCommand;
        /// <summary>
        /// The picture callback shows only the picture's Length. The whole call is wrapped in Run,
        /// so a camera failure becomes an error box.
        /// </summary>
        public ICommand CameraCommand => cameraCommand ?? (cameraCommand = new CommandAsync(() => Run(() => new CameraHelper().TakePictureWithRearCamera(async picture => await MessageBox.Show(LabelInformation, picture.Length.ToString(), MessageBoxTypes.Information))), CanExecute));

        private CommandAsync copyCommand;
        public ICommand CopyCommand => copyCommand ?? (copyCommand = new CommandAsync(() => Run(CopyProc), CanExecute));

        private CommandAsync liteDbCommand;
        public ICommand LiteDbCommand => liteDbCommand ?? (liteDbCommand = new CommandAsync(() => Run(LiteDbProc), CanExecute));

        private CommandAsync helpSettingsResetCommand;
        public ICommand HelpSettingsResetCommand => helpSettingsResetCommand ?? (helpSettingsResetCommand = new CommandAsync(() => Run(HelpSettingsResetProc), CanExecute));

        private void Notify(NotificationRequest request, string message)
        {
            // Set before Raise, so whatever reacts to the request already sees the new message.
            LoginResultMsg = message;
            request.Raise();
        }

        /// <summary>
        /// Runs a tool with the page busy and shows its error, if any.
        /// </summary>
        private async Task Run(Func<Task> action)
        {
            try
            {
                IsBusy = true;
                await action();
            }
            catch (Exception ex)
            {
                // Cleared before the error box is awaited, so the page is not busy while the user
                // reads the error. The finally block clears it again on the success path.
                IsBusy = false;
                // The inner exception's message is used when there is one; otherwise the
                // exception's own message is used.
                await MessageBox.Show(LabelError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task AutoCompleteSearchProc()
        {
            // Copied into a local so the filter expression captures a plain string instead of a
            // Config property access.
            var panelName = Config.PanelName;
            var products = await DependencyService.Get<IProductsSqlHelper>().GetItemsAsync(x => x.PanelName == panelName);
            // Choosing an entry shows its NameLanguage. If the item is not a ProductFull or has no
            // name, the callback type's text is shown instead.
            await AutoCompleteSearchPopup.Show(LabelTitle, products, nameof(ProductFull.NameLanguage),
                async (type, item) => await MessageBox.Show(LabelInformation, (item as ProductFull)?.NameLanguage ?? type.ToString(), MessageBoxTypes.Information));
        }

        private async Task CopyProc()
        {
            var dbHelper = DependencyService.Get<IDbHelper>();
            // CopyFile returns the path the copy was written to, and that path is shown to the
            // user.
            var path = await DependencyService.Get<IDevice>().CopyFile(dbHelper.DatabaseName, LabelTitle);
            await MessageBox.Show(LabelCopy, path, MessageBoxTypes.Information);
        }

        private async Task LiteDbProc()
        {
            // The ? placeholder is bound to the panel name, so only that panel's rows are counted.
            var count = await DependencyService.Get<IDbHelper>().Database.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM [ProductFull] WHERE [PanelName] = ?", Config.PanelName);
            // Stored in RowNumber first, so a bound label keeps the count after the box closes.
            RowNumber = count.ToString();
            await MessageBox.Show(LabelInformation, RowNumber, MessageBoxTypes.Information);
        }

        private async Task HelpSettingsResetProc()
        {
            var helpSettings = new SqlHelper<HelpSettings>();
            var user = Config.User;
            var panelName = Config.PanelName;
            // Rows are fetched for the current panel and user and then deleted one at a time. If
            // none match, nothing changes.
            foreach (var item in await helpSettings.GetItemsAsync(x => x.PanelName == panelName && x.User == user))
            {
                await helpSettings.DeleteItemAsync(item);
            }
        }
    }
}
