/*
 * Builds a search entry and cancel button above a suggestion list, with an Indicator drawn over
 * the list. Keystrokes call Submit with the Wait delay and the return key calls it with none.
 * Submit first cancels the previous call through the shared waiting source. It then awaits the
 * QuerySubmitted handler on the main thread and shows the items it returns. The searching counter
 * tracks handler calls still running, so the indicator spins while any of them is unfinished.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Behaviors;
using Fenrorex.Mobile.Common.Events;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Controls
{
    /// <summary>
    /// Search box with suggestions: Wait ms after the last keystroke (or at once on return) the
    /// text goes to QuerySubmitted, whose returned items are listed with ItemTemplate. Tapping an
    /// item raises SuggestionChosen, the cancel button raises Canceled.
    /// </summary>
    public class AutoCompleteSearch : ContentView, ICustomFenrorexEntry
    {
        public static readonly BindableProperty CancelButtonLabelProperty =
            BindableProperty.Create(nameof(CancelButtonLabel), typeof(string), typeof(AutoCompleteSearch));

        public static readonly BindableProperty CancelButtonStyleProperty =
            BindableProperty.Create(nameof(CancelButtonStyle), typeof(Style), typeof(AutoCompleteSearch));

        public static readonly BindableProperty IndicatorTitleProperty =
            BindableProperty.Create(nameof(IndicatorTitle), typeof(string), typeof(AutoCompleteSearch));

        public static readonly BindableProperty ShowIndicatorProperty =
            BindableProperty.Create(nameof(ShowIndicator), typeof(bool), typeof(AutoCompleteSearch), true);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(AutoCompleteSearch));

        public static readonly BindableProperty SearchBarPlaceholderProperty =
            BindableProperty.Create(nameof(SearchBarPlaceholder), typeof(string), typeof(AutoCompleteSearch));

        public static readonly BindableProperty SearchBarStyleProperty =
            BindableProperty.Create(nameof(SearchBarStyle), typeof(Style), typeof(AutoCompleteSearch));

        /// <summary>
        /// The default of 0 makes every keystroke submit at once, because Submit skips the delay
        /// when it is not positive.
        /// </summary>
        public static readonly BindableProperty WaitProperty =
            BindableProperty.Create(nameof(Wait), typeof(int), typeof(AutoCompleteSearch), 0);

        private readonly Entry searchEntry = new Entry();
        private readonly Indicator indicator = new Indicator();
        private readonly ListView suggestions = new ListView { HasUnevenRows = true, VerticalOptions = LayoutOptions.FillAndExpand };
        /// <summary>
        /// Source of the newest Submit call. Each call cancels the one before it, which is how
        /// older delays and results get dropped.
        /// </summary>
        private CancellationTokenSource waiting;
        /// <summary>
        /// Number of QuerySubmitted handler calls not yet finished. It is changed only inside the
        /// main-thread part of Submit.
        /// </summary>
        private int searching;

        public event EventHandlerAsyncItemsSource<QuerySubmittedEventArgs> QuerySubmitted;

        public event EventHandler<SuggestionChosenEventArgs> SuggestionChosen;

        public event EventHandler Canceled;

        public string CancelButtonLabel
        {
            get => (string)GetValue(CancelButtonLabelProperty);
            set => SetValue(CancelButtonLabelProperty, value);
        }

        public Style CancelButtonStyle
        {
            get => (Style)GetValue(CancelButtonStyleProperty);
            set => SetValue(CancelButtonStyleProperty, value);
        }

        public string IndicatorTitle
        {
            get => (string)GetValue(IndicatorTitleProperty);
            set => SetValue(IndicatorTitleProperty, value);
        }

        public bool ShowIndicator
        {
            get => (bool)GetValue(ShowIndicatorProperty);
            set => SetValue(ShowIndicatorProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public string SearchBarPlaceholder
        {
            get => (string)GetValue(SearchBarPlaceholderProperty);
            set => SetValue(SearchBarPlaceholderProperty, value);
        }

        public Style SearchBarStyle
        {
            get => (Style)GetValue(SearchBarStyleProperty);
            set => SetValue(SearchBarStyleProperty, value);
        }

        /// <summary>
        /// Milliseconds without typing before the text is submitted.
        /// </summary>
        public int Wait
        {
            get => (int)GetValue(WaitProperty);
            set => SetValue(WaitProperty, value);
        }

        public AutoCompleteSearch()
        {
            var cancelButton = new Button();
            cancelButton.SetBinding(Button.TextProperty, new Binding(nameof(CancelButtonLabel), source: this));
            cancelButton.SetBinding(StyleProperty, new Binding(nameof(CancelButtonStyle), source: this));
            cancelButton.Clicked += (sender, e) => Canceled?.Invoke(this, EventArgs.Empty);

            searchEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            searchEntry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(SearchBarPlaceholder), source: this));
            searchEntry.SetBinding(StyleProperty, new Binding(nameof(SearchBarStyle), source: this));
            // Keystrokes wait Wait ms before submitting. The return key below submits with no
            // delay and cancels any keystroke submit still pending.
            searchEntry.TextChanged += (sender, e) => Submit(e.NewTextValue, Wait);
            searchEntry.Completed += (sender, e) => Submit(searchEntry.Text, 0);

            indicator.SetBinding(Indicator.TitleProperty, new Binding(nameof(IndicatorTitle), source: this));

            suggestions.SetBinding(ItemsView<Cell>.ItemTemplateProperty, new Binding(nameof(ItemTemplate), source: this));
            suggestions.ItemTapped += (sender, e) =>
            {
                // Clearing the selection keeps the tapped row from staying highlighted.
                suggestions.SelectedItem = null;
                SuggestionChosen?.Invoke(this, new SuggestionChosenEventArgs { SelectedItem = e.Item });
            };

            var grid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Star } },
            };
            grid.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { searchEntry, cancelButton } }, 0, 0);
            grid.Children.Add(suggestions, 0, 1);
            // The indicator shares row 1 with the list and is added after it, so it is drawn over
            // the suggestions.
            grid.Children.Add(indicator, 0, 1);
            Content = grid;
        }

        public Entry GetEntry()
        {
            return searchEntry;
        }

        /// <summary>
        /// Submits the text after delay ms, unless more text comes first; only the newest query
        /// fills the list.
        /// </summary>
        private async void Submit(string text, int delay)
        {
            // Example with Wait 300: typing a, then ab 100 ms later, makes the second call cancel
            // the first source. The first Task.Delay then throws and returns, and only ab is
            // submitted 300 ms later.
            waiting?.Cancel();
            // Kept in a local so later checks test this call's own source, even after waiting has
            // been replaced.
            var current = waiting = new CancellationTokenSource();
            try
            {
                if (delay > 0)
                {
                    await Task.Delay(delay, current.Token);
                }
            }
            catch (TaskCanceledException)
            {
                return;
            }

            await Xamarin.Forms.Device.InvokeOnMainThreadAsync(async () =>
            {
                var handler = QuerySubmitted;
                // Checked again on the main thread because a newer Submit may have cancelled this
                // source after the delay ended. With no handler attached, nothing is searched.
                if (current.IsCancellationRequested || handler == null)
                {
                    return;
                }

                // Counts this call as running before the handler is awaited, so the indicator
                // shows during the search.
                SetSearching(1);
                try
                {
                    IEnumerable<object> items = await handler(this, new QuerySubmittedEventArgs { QueryText = text });
                    // An older query that finishes after a newer one has started has a cancelled
                    // source, so its items never replace the newer results. For example, a
                    // Completed submit of ab that is still running when abc is typed is ignored
                    // when it returns.
                    if (!current.IsCancellationRequested)
                    {
                        suggestions.ItemsSource = items;
                    }
                }
                finally
                {
                    // In finally so the count still drops when the handler throws. Otherwise the
                    // indicator would keep running.
                    SetSearching(-1);
                }
            });
        }

        private void SetSearching(int change)
        {
            searching += change;
            // With two handlers running at once the count is 2, and the indicator stops only when
            // both have finished and the count is back to 0. ShowIndicator false keeps it off
            // throughout.
            indicator.IsRunning = ShowIndicator && searching > 0;
        }
    }
}
