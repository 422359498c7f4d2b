/*
 * Base view model for scanner screens. It supplies localized labels, help text tied to HelpId,
 * navigation push and pop, and focusing or unfocusing of entry controls found by name on Page.
 * Page must be assigned by a derived class before EntryFocus or Unfocus is used, because both look
 * controls up through it. Config is resolved from the Xamarin.Forms DependencyService in the
 * constructor, and FunctionKey and ScanningCanExecute read it later. Both commands are built on
 * first access and share CanExecute as their guard.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Behaviors;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Extensions;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// klasa bazowa dla wszystkich viewmodeli związanych z aplikacją skanera
    /// posiada obsługę klawiszy funkcyjnych wykorzystywanych przez wiele viewmodeli oraz metody obługujące wejście 
    /// na wybraną stroną.
    /// </summary>
    public class BaseScannerViewModel : BaseViewModel
    {
        /// <summary>
        /// Appended to labels as a key hint, so Keys.F5 gives " (F5)" from the enum name.
        /// </summary>
        private const string functionKeyFormat = " ({0})";
        private string helpId;
        #region Labels
        /// <summary>
        /// Reads "Anuluj (F5)" when function keys are enabled, or just "Anuluj" when
        /// Config.DisabledFunctionKeys is true.
        /// </summary>
        public string LabelBack => Loc.ByKeyDefault("Anuluj", "Anuluj") + FunctionKey(Keys.F5);
        public string LabelInProgress => Loc.ByKeyDefault("OperacjaWToku", "Operacja w toku");
        public string LabelError => Loc.ByKeyDefault("WystapilBladBlad", "Wystąpił błąd");
        public string LabelWarning => Loc.ByKeyDefault("Ostrzezenie", "Ostrzeżenie");
        public string LabelConnectionError => Loc.ByKeyDefault("BladPolaczenia", "Błąd połączenia");
        public string LabelErrorPrinting => Loc.ByKeyDefault("BladWydrukuDokumentow", "Błąd wydruku dokumentów");
        /// <summary>
        /// The localized text is followed by a period added here, not taken from the resource.
        /// </summary>
        public string LabelEmpty => $"{Loc.ByKeyDefault("BramkaNieZwrocilaWynikow", "Bramka nie zwróciła wyników")}.";
        public string LabelQuestion => Loc.ByKeyDefault("Pytanie", "Pytanie");
        public string LabelInformation => Loc.ByKeyDefault("Informacja", "Informacja");
        public string LabelGetProductInfoErrorTitleSmall => $"{Loc.ByKeyDefault("PrzyProbiePobraniaInformacjiOTowrzeWystapilBlad", "Przy próbie pobrania informacji o towarze wystąpił błąd")}.";
        public string LabelNull => null;
        #endregion Labels
        public IConfig Config { get; protected set; }

        public BaseScannerViewModel()
        {
            Config = DependencyService.Get<IConfig>();
        }

        protected ContentPage Page;

        public string HelpId
        {
            get => helpId;
            // Help is computed from HelpId, so bindings to Help are told to refresh whenever the
            // id changes.
            set { SetProperty(ref helpId, value); OnPropertyChanged(nameof(Help)); }
        }

        public HelpMessageItem Help => HelpMessageHelper.GetHelpItem(HelpId);

        /// <summary>
        /// Creates a fresh T on each call and pushes it, with IsBusy set for the duration of the
        /// push.
        /// </summary>
        protected async Task PageProc<T>() where T : Xamarin.Forms.Page, new()
        {
            // Does nothing when CanExecute reports false.
            if (!CanExecute())
            {
                return;
            }
            IsBusy = true;
            await detailPage.Navigation.PushAsync(new T(), Settings.WithAnimatePage);
            IsBusy = false;
        }

        protected async Task EntryFocus(string propertyName)
        {
            // Searches the page's visual tree, so the control does not need to be in the page's
            // name scope.
            object element = Page.FindByNameInVisualTree(propertyName);
            Entry entry = element as Entry;
            if (entry != null)
            {
                await EntryFocus(entry);
            }
            else
            {
                // A wrapper control implementing ICustomFenrorexEntry is focused through its inner
                // Entry; any other element type is ignored.
                if (element is ICustomFenrorexEntry customEntry)
                {
                    await EntryFocus(customEntry.GetEntry());
                }
            }
        }

        protected string FunctionKey(Keys key) => Config.DisabledFunctionKeys ?string.Empty: string.Format(functionKeyFormat, key.ToString());

        /// <summary>
        /// A null entry is ignored, and exceptions from the delay or the focus call are swallowed.
        /// </summary>
        private async Task EntryFocus(Entry entry)
        {
            if (entry == null)
            {
                return;
            }
            try
            {
                // Waits 50 ms before focusing.
                await Task.Delay(50);
                await RunOnUIThread(() =>
                {
                    entry.Focus();
                    if (string.IsNullOrEmpty(entry.Text))
                    {
                        entry.CursorPosition = 0;
                    }
                    else
                    {
                        // The cursor goes to the end of the existing text, so "ABC" puts it at
                        // position 3.
                        entry.CursorPosition = entry.Text.Length;
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        protected void Unfocus(string propertiesName)
        {
            // Unlike EntryFocus, this uses FindByName, so only controls registered under that name
            // on the page are found.
            object element = Page.FindByName(propertiesName);
            if (element == null)
            {
                return;
            }
            Entry entry = element as Entry;
            if (entry != null)
            {
                try
                {
                    RunOnUIThread(() => entry.Unfocus());
                }
                catch (Exception)
                {
                }
            }
            else
            {
                ICustomFenrorexEntry customEntry = element as ICustomFenrorexEntry;
                if (customEntry != null)
                {
                    try
                    {
                        RunOnUIThread(() => customEntry.GetEntry().Unfocus());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        #region COMMands
        private CommandAsync<Entry> cleanCommand;
        /// <summary>
        /// The command is created once and the same instance is returned afterwards.
        /// </summary>
        public ICommand CleanCommand => cleanCommand ?? (cleanCommand = new CommandAsync<Entry>(CleanProc, CanExecute));

        private async Task CleanProc(Entry entry)
        {
            // Clears the entry's text and then focuses it again, so the user can type or scan into
            // it straight away.
            entry.Text = string.Empty;
            await EntryFocus(entry);
        }

        private CommandAsync backCommand;
        public ICommand BackCommand => backCommand ?? (backCommand = new CommandAsync(BackProc, CanExecute));
        protected async Task BackProc()
        {
            await detailPage.Navigation.PopAsync(Settings.WithAnimatePage);
        }
        #endregion COMMands

        /// <summary>
        /// Scanning is allowed only when the view model is not busy, the navigation object exists,
        /// and Config.IsScanner is true.
        /// </summary>
        public bool ScanningCanExecute() => !IsBusy && detailPage.Navigation != null && Config.IsScanner;
    }
}
