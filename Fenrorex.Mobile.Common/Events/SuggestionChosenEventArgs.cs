using System;

namespace Fenrorex.Mobile.Common.Events
{
    /// <summary>
    /// Suggestion the user tapped in an AutoCompleteSearch.
    /// </summary>
    public class SuggestionChosenEventArgs : EventArgs
    {
        public object SelectedItem { get; set; }
    }
}
