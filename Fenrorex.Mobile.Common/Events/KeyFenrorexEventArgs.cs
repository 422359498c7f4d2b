using System;

namespace Fenrorex.Mobile.Common.Events
{
    /// <summary>
    /// Function key pressed on the scanner, sent to the view model that has the focus.
    /// </summary>
    public class KeyFenrorexEventArgs : EventArgs
    {
        public Keys Key { get; set; }
    }
}
