using System;

namespace Fenrorex.Mobile.Scanner.Controls
{
    /// <summary>
    /// Typ strony w kontrolce listy produktów
    /// </summary>
    public enum ProductListPages
    {
        /// <summary>
        /// Poprzredni produkt
        /// </summary>
        Before,

        /// <summary>
        /// Aktualny produkt
        /// </summary>
        After,

        /// <summary>
        /// Sam produkt
        /// </summary>
        Single
    }
}
