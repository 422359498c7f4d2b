/*
 * Presents a searchable popup over a caller-supplied list and reports the outcome through a
 * callback. Callers set ItemSource, SearchPropertyName and CallBack before showing it.
 * QuerySubmittedProc filters the list by the text of the named property on each item. Choosing a
 * suggestion or cancelling both end in Close, which removes the popup and then calls CallBack with
 * Ok and the item, or with Cancel and null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.ViewModels;
using Rg.Plugins.Popup.Services;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    public class AutoCompleteSearchPopupViewModel : BaseScannerViewModel
    {
        private CommandAsync _canceledCommand;
        private CommandAsync<object> _suggestionChosenCommand;

        public string LabelCancel => Loc.ByKeyDefault("Anuluj", "Anuluj") + FunctionKey(Keys.Cancel);
        public string LabelSearchBarPlaceholder => Loc.ByKeyDefault("WpiszPoszukiwanaFraze", "Wpisz poszukiwaną frazę");
        public IEnumerable<object> ItemSource { get; set; }
        public string SearchPropertyName { get; set; }
        public Func<CallBackTypes, object, Task> CallBack { get; set; }

        public ICommand CanceledCommand =>
            _canceledCommand ??
            (_canceledCommand = new CommandAsync(CanceledProc, CanExecute)
            );

        public ICommand SuggestionChosenCommand =>
            _suggestionChosenCommand ??
            (_suggestionChosenCommand = new CommandAsync<object>(SuggestionChosenProc, CanExecute)
            );

        public async Task CanceledProc()
        {
            if (!CanExecute())
                return;

            IsBusy = true;
            await Close();
            IsBusy = false;
        }

        /// <summary>
        /// Matching ignores case because both the query and each property text are lowered.
        /// Example: "  Box " becomes "box" and matches an item whose property reads "Big BOX". An
        /// empty or null query matches every item whose property is non-null, since Contains("") is
        /// true. Items whose property value is null are dropped by the "?? false".
        /// </summary>
        public async Task<IEnumerable<object>> QuerySubmittedProc(string value)
        {
            if (ItemSource == null)
                return null;

            if (value == null)
                value = string.Empty;

            value = value.Trim().ToLower();

            // The property is looked up on each item's runtime type, so items of different classes
            // can be mixed if each has that property. Sorting uses the raw property value, not its
            // lowered text.
            return ItemSource
                .Where(x => x.GetType().GetRuntimeProperty(SearchPropertyName).GetValue(x)?.ToString().ToLower().Contains(value) ?? false)
                .OrderBy(x => x.GetType().GetRuntimeProperty(SearchPropertyName).GetValue(x));
        }

        public async Task SuggestionChosenProc(object item)
        {
            if (!CanExecute())
                return;

            IsBusy = true;
            await Close(CallBackTypes.Ok, item);
            IsBusy = false;
        }

        /// <summary>
        /// The default arguments make a bare Close() a cancel with no item. The popup is popped
        /// before CallBack runs, so the callback sees the popup already gone.
        /// </summary>
        public async Task Close(CallBackTypes type = CallBackTypes.Cancel, object item = null)
        {
            await PopupNavigation.Instance.PopAsync(Fenrorex.Mobile.Common.Settings.WithAnimatePage);

            if (CallBack != null)
                await CallBack(type, item);
        }

        /// <summary>
        /// The Cancel key closes the popup only when function keys are enabled. Base key handling
        /// runs afterwards either way.
        /// </summary>
        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            if(!Config.DisabledFunctionKeys && e.Key == Keys.Cancel)
            {
                await CanceledProc();
            }
            await base.OnKeyPress(e);
        }
    }
}
