/*
 * Stock document modes: new, edit, verify, verify issuance, or verify acceptance.
 */
namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public enum DocumentOperationTypes
    {
        New,
        Edit,
        Verify,
        VerifyIssuance,
        VerifyAcceptance
    }
}
