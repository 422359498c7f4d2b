namespace Fenrorex.Mobile.Scanner.Controls
{
    /// <summary>
    /// Typ dokumentu kontroli produktów
    /// </summary>
    public enum DocumentProductOperationTypes
    {
        /// <summary>
        /// Zlecenie WMS
        /// </summary>
        Order,

        /// <summary>
        /// Zasób
        /// </summary>
        Stock,

        /// <summary>
        /// Lokalizacja
        /// </summary>
        Location,

        /// <summary>
        /// Inwentaryzacja
        /// </summary>
        Stocktaking
    }
}
