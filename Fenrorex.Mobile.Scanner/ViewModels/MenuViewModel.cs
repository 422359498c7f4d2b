/*
 * Holds the side menu entries and forwards a chosen entry to MainViewModel. Refresh rebuilds
 * ItemsSource with one HomeMenuItem per menu target and raises a change for Config. The
 * constructor calls Refresh once, and calling it again reads the localized titles anew. Picking an
 * entry runs ItemSelectedCommand, which clears the selection and awaits
 * MainViewModel.NavigateFromMenu with the entry's Id while the menu is busy.
 */
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// The side menu; a chosen entry is handed to MainViewModel.NavigateFromMenu.
    /// </summary>
    public class MenuViewModel : BaseScannerViewModel
    {
        public string LabelTitle => Loc.ByKeyDefault("Menu", "Menu");

        private List<HomeMenuItem> itemsSource;
        public List<HomeMenuItem> ItemsSource { get => itemsSource; set => SetProperty(ref itemsSource, value); }

        private HomeMenuItem selectedItem;
        public HomeMenuItem SelectedItem { get => selectedItem; set => SetProperty(ref selectedItem, value); }

        private CommandAsync itemSelectedCommand;
        public ICommand ItemSelectedCommand => itemSelectedCommand ?? (itemSelectedCommand = new CommandAsync(ItemSelectedProc));

        public MenuViewModel()
        {
            Refresh();
        }

        /// <summary>
        /// Builds the entries again and re-reads the user and stock shown in the header.
        /// </summary>
        public void Refresh()
        {
            // A new list is assigned rather than edited in place, because a plain List raises no
            // change events and only the property's own notification makes the view redraw. The
            // list order is the order shown.
            ItemsSource = new List<HomeMenuItem>
            {
                new HomeMenuItem { Id = MenuItemType.Start, Title = Loc.ByKeyDefault("PanelGlowny", "Panel główny") },
                new HomeMenuItem { Id = MenuItemType.Synchronization, Title = Loc.ByKeyDefault("SynchronizacjaKodowTowarow", "Synchronizacja kodów towarów") },
                new HomeMenuItem { Id = MenuItemType.Settings, Title = Loc.ByKeyDefault("UstawieniaAplikacji", "Ustawienia aplikacji") },
                new HomeMenuItem { Id = MenuItemType.PrinterSettings, Title = Loc.ByKeyDefault("UstawieniaDrukarek", "Ustawienia drukarek") },
                new HomeMenuItem { Id = MenuItemType.PanelLogin, Title = Loc.ByKeyDefault("DaneDostepoweDoPanelu", "Dane dostępowe do panelu") },
                new HomeMenuItem { Id = MenuItemType.EventLog, Title = Loc.ByKeyDefault("DziennikZdarzen", "Dziennik zdarzeń") },
                new HomeMenuItem { Id = MenuItemType.About, Title = Loc.ByKeyDefault("OAplikacji", "O aplikacji") },
                new HomeMenuItem { Id = MenuItemType.Demo, Title = Loc.ByKeyDefault("Demo", "Demo") },
                new HomeMenuItem { Id = MenuItemType.LogoutFromApp, Title = Loc.ByKeyDefault("WylogujSie", "Wyloguj się") },
                new HomeMenuItem { Id = MenuItemType.LogoutFromPanel, Title = Loc.ByKeyDefault("WylogujZPanelu", "Wyloguj się z panelu") },
                new HomeMenuItem { Id = MenuItemType.CloseApp, Title = Loc.ByKeyDefault("ZamknijAplikacje", "Zamknij aplikację") },
            };
            // Raising a change for Config makes every binding that goes through Config, such as
            // the header's user, read its value again.
            OnPropertyChanged(nameof(Config));
        }

        private async Task ItemSelectedProc()
        {
            // Clearing the selection raises ItemSelected again with no item, which is ignored.
            var item = SelectedItem;
            // With no item, or when the main page's BindingContext is not a MainViewModel, the
            // method returns without clearing the selection.
            if (item == null || !(mainPage?.BindingContext is MainViewModel mainViewModel))
                return;

            SelectedItem = null;
            // The busy flag covers the whole awaited navigation.
            IsBusy = true;
            await mainViewModel.NavigateFromMenu(item.Id);
            IsBusy = false;
        }
    }
}
