/*
 * Shows a modal autocomplete search popup over a caller-supplied list of items. Show builds the
 * page, sets a view model holding the items, search property name, title and callback as its
 * binding context, chooses the row template, then pushes the page onto the popup navigation stack.
 * Submitted queries go from the page to the view model's QuerySubmittedProc.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoCompleteSearchPopup : PopupPage
    {
        public AutoCompleteSearchPopup()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button never
            // closes the popup.
            return true;
        }

        async Task<IEnumerable<object>> AutoCompleteSearch_QuerySubmitted(object sender, QuerySubmittedEventArgs e)
        {
            var viewModel = BindingContext as AutoCompleteSearchPopupViewModel;
            // Without the expected view model there is nothing to search, so null is returned
            // instead of results.
            if (viewModel == null)
                return null;

            return await viewModel.QuerySubmittedProc(e.QueryText);
        }

        public static async Task Show(string title, IEnumerable<object> itemSource, string searchPropertyName, Func<CallBackTypes, object, Task> callBack = null, DataTemplate dataTemplate = null)
        {
            var popup = new AutoCompleteSearchPopup
            {
                BindingContext = new AutoCompleteSearchPopupViewModel
                {
                    ItemSource = itemSource,
                    SearchPropertyName = searchPropertyName,
                    CallBack = callBack,
                    Title = title
                }
            };

            // With no template supplied, each row is a label bound to the item's
            // searchPropertyName, with a 20-unit margin.
            if (dataTemplate == null)
            {
                var template = new DataTemplate(() =>
                {
                    var label = new Label();
                    label.SetBinding(Label.TextProperty, searchPropertyName);
                    label.Margin = new Thickness(20);
                    return new ViewCell
                    {
                        View = label
                    };
                });
                popup.Resources["AutoCompleteSearchItemTemplate"] = template;
            }
            else
            {
                popup.Resources["AutoCompleteSearchItemTemplate"] = dataTemplate;
            }

            // Show returns no selection itself; the callback is the only caller hook handed to the
            // view model.
            await PopupNavigation.Instance.PushAsync(popup, Settings.WithAnimatePage);
        }
    }
}
