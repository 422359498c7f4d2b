/*
 * Fills an observable list with the current panel's events through IEventLogSqlHelper and opens a
 * detail page for a chosen event. LoadItemsCommand replaces the whole list on each run.
 * EvenDetailCommand reads SelectedItem, clears it and pushes EventDetailPage onto detailPage's
 * navigation stack.
 */
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Fenrorex.Mobile.Scanner.Views;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// The local event log of the current panel, newest first; a chosen event opens its details.
    /// </summary>
    public class EventLogViewModel : BaseScannerViewModel
    {
        private readonly IEventLogSqlHelper eventHelper;

        public string LabelTitle => Loc.ByKeyDefault("DziennikZdarzen", "Dziennik zdarzeń");
        public string LabelNumberOfAllEvens => Loc.ByKeyDefault("LiczbaWszystkichZdarzen", "Liczba wszystkich zdarzeń");

        public ObservableCollection<EventLog> EventList { get; } = new ObservableCollection<EventLog>();

        private EventLog selectedItem;
        public EventLog SelectedItem { get => selectedItem; set => SetProperty(ref selectedItem, value); }

        private CommandAsync loadItemsCommand;
        public ICommand LoadItemsCommand => loadItemsCommand ?? (loadItemsCommand = new CommandAsync(LoadItemsProc));

        private CommandAsync evenDetailCommand;
        public ICommand EvenDetailCommand => evenDetailCommand ?? (evenDetailCommand = new CommandAsync(EvenDetailProc));

        /// <summary>
        /// The parameterless constructor resolves both services from DependencyService; the other
        /// constructor lets callers pass their own.
        /// </summary>
        public EventLogViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        public EventLogViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            eventHelper = eventLogSqlHelper;
        }

        private async Task LoadItemsProc()
        {
            // If a load is already running, a second call returns at once instead of filling the
            // list twice.
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                var panelName = Config.PanelName;
                var items = await eventHelper.GetItemsAsync(x => x.PanelName == panelName, x => x.Id, false);
                // Cleared only after the query returns, so the old events stay visible while
                // loading. Clear and Add raise change events that the bound list follows.
                EventList.Clear();
                foreach (var item in items)
                {
                    EventList.Add(item);
                }
            }
            finally
            {
                // Reset in finally so a failing query still lets the next load run; the exception
                // itself still propagates out of this method.
                IsBusy = false;
            }
        }

        private async Task EvenDetailProc()
        {
            // Clearing the selection raises ItemSelected again with no item, which is ignored.
            var item = SelectedItem;
            if (item == null)
                return;

            // Cleared before navigating, so the list shows no selection when the user comes back.
            SelectedItem = null;
            await detailPage.Navigation.PushAsync(new EventDetailPage { BindingContext = new EventDetailViewModel(item) }, Fenrorex.Mobile.Common.Settings.WithAnimatePage);
        }
    }
}
