/*
 * Presents one product from a panel product-info response. Setting Product also raises a change
 * for Quantities, because that list is read from the product. DescriptionProc pushes a popup with
 * its own BaseMessageViewModel holding the description. QuantitiesProc pushes a popup bound to
 * this view model, so CancelProc pops the top popup only when its binding context is this
 * instance. Both popup commands need the view model to be idle, DetailProductCommandEnable to be
 * true and a product to be set. Unless Config.DisabledFunctionKeys is set, the keys F1, F2 and
 * Cancel call the same procedures, and the base key handler always runs afterwards.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Views.Products;
using Rg.Plugins.Popup.Services;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Fenrorex.Mobile.Scanner.ViewModels.Products
{
    /// <summary>
    /// Shows a product found in the panel: its names, codes, prices and location, with popups for
    /// its description and its stock quantities in each warehouse.
    /// </summary>
    public class ProductDetailViewModel : BaseScannerViewModel
    {
        GetProductsInfoResponseProduct product;
        /// <summary>
        /// Starts true; setting it to false turns off both popup commands through
        /// CanExecuteDetailProduct.
        /// </summary>
        bool detailProductCommandEnable = true;

        #region Labels

        public string LabelTitle => Loc.ByKeyDefault("SzczegolyTowaru", "Szczegóły towaru");
        public string LabelProductName => Loc.ByKeyDefault("Nazwa", "Nazwa");
        public string LabelSizeName => Loc.ByKeyDefault("NazwaRozmiaru", "Nazwa rozmiaru");
        public string LabelCodeFenrorex => Loc.ByKeyDefault("KodFENROREX", "Kod FENROREX");
        public string LabelCodeProducer => Loc.ByKeyDefault("KodProducenta", "Kod producenta");
        public string LabelCodeExternal => Loc.ByKeyDefault("KodZewnetrznegoSystemu", "Kod zewnętrznego systemu");
        public string LabelProducer => Loc.ByKeyDefault("Producent", "Producent");
        public string LabelDeliverer => Loc.ByKeyDefault("Dostawca", "Dostawca");
        public string LabelRetailPrice => Loc.ByKeyDefault("CenaDetaliczna", "Cena detaliczna");
        public string LabelWholesalePrice => Loc.ByKeyDefault("CenaHurtowa", "Cena hurtowa");
        public string LabelVat => Loc.ByKeyDefault("StawkaVAT", "Stawka VAT");
        public string LabelWeight => Loc.ByKeyDefault("Waga", "Waga");
        public string LabelLocation => Loc.ByKeyDefault("LokalizacjaWMagazynie", "Lokalizacja w magazynie");
        /// <summary>
        /// The label text ends with the hint for the function key that opens the popup.
        /// </summary>
        public string LabelDescription => Loc.ByKeyDefault("Opis", "Opis") + FunctionKey(Keys.F1);
        public string LabelQuantities => Loc.ByKeyDefault("StanyMagazynowe", "Stany magazynowe") + FunctionKey(Keys.F2);
        public string LabelStockId => Loc.ByKeyDefault("Magazyn", "Magazyn");
        public string LabelQuantity => Loc.ByKeyDefault("Stan", "Stan");
        public string LabelDisposition => Loc.ByKeyDefault("Dyspozycje", "Dyspozycje");
        public string LabelCancel => Loc.ByKeyDefault("Zamknij", "Zamknij") + FunctionKey(Keys.Cancel);

        #endregion

        public GetProductsInfoResponseProduct Product
        {
            get => product;
            set
            {
                SetProperty(ref product, value);
                // Quantities is computed from the product, so without this line the quantities
                // list would not refresh when the product changes.
                OnPropertyChanged(nameof(Quantities));
            }
        }

        /// <summary>
        /// Null while no product is set.
        /// </summary>
        public List<GetProductsInfoQuantity> Quantities => Product?.quantities;

        /// <summary>
        /// Allows opening the description and quantities popups.
        /// </summary>
        public bool DetailProductCommandEnable
        {
            get => detailProductCommandEnable;
            set => SetProperty(ref detailProductCommandEnable, value);
        }

        #region Commands

        private CommandAsync descriptionCommand;
        public ICommand DescriptionCommand => descriptionCommand ?? (descriptionCommand = new CommandAsync(DescriptionProc, CanExecuteDetailProduct));

        private CommandAsync quantitiesCommand;
        public ICommand QuantitiesCommand => quantitiesCommand ?? (quantitiesCommand = new CommandAsync(QuantitiesProc, CanExecuteDetailProduct));

        private CommandAsync cancelCommand;
        public ICommand CancelCommand => cancelCommand ?? (cancelCommand = new CommandAsync(CancelProc, CanExecute));

        #endregion

        bool CanExecuteDetailProduct()
        {
            // Product must not be null, because both popups read from it.
            return IsNotBusy && DetailProductCommandEnable && Product != null;
        }

        async Task DescriptionProc()
        {
            if (!CanExecuteDetailProduct())
                return;

            await PopupNavigation.Instance.PushAsync(new ProductDetailDescriptionPage
            {
                BindingContext = new BaseMessageViewModel { Title = Loc.ByKeyDefault("Opis", "Opis"), Message = Product.product_description }
            }, Settings.WithAnimatePage);
        }

        async Task QuantitiesProc()
        {
            if (!CanExecuteDetailProduct())
                return;

            // The popup binds to this view model, so it uses LabelStockId, Quantities and
            // CancelCommand from here.
            await PopupNavigation.Instance.PushAsync(new ProductDetailQuantitiesPage { BindingContext = this }, Settings.WithAnimatePage);
        }

        /// <summary>
        /// Closes the quantities popup, which has this view model as its binding context.
        /// </summary>
        async Task CancelProc()
        {
            // Only a popup owned by this view model is closed; the description popup has its own
            // binding context, so Cancel leaves it open.
            if (PopupNavigation.Instance.PopupStack.LastOrDefault()?.BindingContext == this)
                await PopupNavigation.Instance.PopAsync(Settings.WithAnimatePage);
        }

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // When function keys are disabled, none of these keys act here, but the base handler
            // still gets the key.
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.F1)
                    await DescriptionProc();
                else if (e.Key == Keys.F2)
                    await QuantitiesProc();
                else if (e.Key == Keys.Cancel)
                    await CancelProc();
            }

            // The base handler runs for every key, whether or not it was handled above.
            await base.OnKeyPress(e);
        }
    }
}
