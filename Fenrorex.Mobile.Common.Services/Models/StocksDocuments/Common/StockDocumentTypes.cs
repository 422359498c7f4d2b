/*
 * Six stock document type codes, pz through mm, valued 0 to 5.
 */
namespace Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common
{
    public enum StockDocumentTypes
    {
        pz,
        pw,
        px,
        rx,
        rw,
        mm
    }
}
