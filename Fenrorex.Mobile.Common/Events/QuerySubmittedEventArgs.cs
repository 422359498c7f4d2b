using System;

namespace Fenrorex.Mobile.Common.Events
{
    /// <summary>
    /// Text typed into an AutoCompleteSearch, handed to the handler that returns the suggestions.
    /// </summary>
    public class QuerySubmittedEventArgs : EventArgs
    {
        public string QueryText { get; set; }
    }
}
