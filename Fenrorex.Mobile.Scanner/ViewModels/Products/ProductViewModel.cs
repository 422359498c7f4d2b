/*
 * Products menu in which each of three choices, made by command or by F1 to F3, follows the same
 * steps. The busy flag is raised and the choice's help is shown through MessageBox.Help. The
 * help's callback then pushes the matching screen and lowers the flag. The details and
 * check-location screens are pushed with no binding context set here, while the assign-location
 * screen gets a new AssignLocationViewModel carrying the same help identifier.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Views.Products;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Products
{
    /// <summary>
    /// Products menu: product details, checking a product's location and assigning one. Each
    /// choice shows its help first and then opens its screen.
    /// </summary>
    public class ProductViewModel : BaseScannerViewModel
    {
        public string LabelTitle => Loc.ByKeyDefault("Towary", "Towary");
        /// <summary>
        /// Each label appends FunctionKey's text for the key that OnKeyPress maps to the same
        /// action, so F1 here matches DetailsProductProc.
        /// </summary>
        public string LabelDetailsProduct => Loc.ByKeyDefault("SzczegolyTowaru", "Szczegóły towaru") + FunctionKey(Keys.F1);
        public string LabelCheckLocation => Loc.ByKeyDefault("SprawdzLokalizacje", "Sprawdź lokalizację") + FunctionKey(Keys.F2);
        public string LabelAssignLocation => Loc.ByKeyDefault("PrzypiszLokalizacje", "Przypisz lokalizację") + FunctionKey(Keys.F3);

        CommandAsync detailsProductCommand;
        /// <summary>
        /// The command is built on first read and the same instance is returned afterwards, with
        /// CanExecute as its can-execute check.
        /// </summary>
        public ICommand DetailsProductCommand => detailsProductCommand ?? (detailsProductCommand = new CommandAsync(DetailsProductProc, CanExecute));

        CommandAsync checkLocationCommand;
        public ICommand CheckLocationCommand => checkLocationCommand ?? (checkLocationCommand = new CommandAsync(CheckLocationProc, CanExecute));

        CommandAsync assignLocationCommand;
        public ICommand AssignLocationCommand => assignLocationCommand ?? (assignLocationCommand = new CommandAsync(AssignLocationProc, CanExecute));

        public async Task DetailsProductProc()
        {
            // Checked again inside the method because OnKeyPress calls it directly rather than
            // through the command.
            if (!CanExecute())
                return;

            // IsBusy is cleared in the callback, after the screen has been pushed.
            IsBusy = true;
            await MessageBox.Help(HelpMessageIdents.ProductDetails, DetailsProductCallBack);
        }

        public async Task CheckLocationProc()
        {
            if (!CanExecute())
                return;

            IsBusy = true;
            await MessageBox.Help(HelpMessageIdents.ProductCheckLocation, CheckLocationCallBack);
        }

        public async Task AssignLocationProc()
        {
            if (!CanExecute())
                return;

            IsBusy = true;
            await MessageBox.Help(HelpMessageIdents.ProductAssignLocation, AssignLocationCallBack);
        }

        async Task DetailsProductCallBack(CallBackTypes callBack)
        {
            // The page is pushed whatever CallBackTypes value the help passes, and IsBusy is
            // lowered only after the push completes.
            await detailPage.Navigation.PushAsync(new SearchProductPage(), Settings.WithAnimatePage);
            IsBusy = false;
        }

        async Task CheckLocationCallBack(CallBackTypes callBack)
        {
            await detailPage.Navigation.PushAsync(new CheckLocationPage(), Settings.WithAnimatePage);
            IsBusy = false;
        }

        async Task AssignLocationCallBack(CallBackTypes callBack)
        {
            await detailPage.Navigation.PushAsync(new AssignLocationPage()
            {
                BindingContext = new AssignLocationViewModel { HelpId = HelpMessageIdents.ProductAssignLocation }
            }, Settings.WithAnimatePage);
            IsBusy = false;
        }

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // When Config.DisabledFunctionKeys is set, F1 to F3 do nothing here; base.OnKeyPress
            // still runs afterwards for every key, including the ones handled above.
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                    await DetailsProductProc();
                else if (e.Key == Keys.F2)
                    await CheckLocationProc();
                else if (e.Key == Keys.F3)
                    await AssignLocationProc();
            }

            await base.OnKeyPress(e);
        }
    }
}
