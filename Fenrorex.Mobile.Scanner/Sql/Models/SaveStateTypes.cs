/*
 * Kinds of saved work state; No comes first, so it is the zero default of an uninitialized field,
 * and the rest name workflows such as verification, packaging, stocktaking and stock documents.
 */
namespace Fenrorex.Mobile.Scanner.Sql.Models
{
    public enum SaveStateTypes
    {
        No,
        Verify,
        Package,
        Returns,
        SerialNumber,
        Stocktaking,
        Pz,
        PzVerify,
        Mm,
        MmVerifyIssuance,
        Pw,
        Px,
        Rx,
        Rw,
        PwVerify,
        PxVerify,
        RxVerify,
        RwVerify,
        MmVerifyAcceptance
    }
}
