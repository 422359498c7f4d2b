/*
 * The two VAT-free rate kinds, zero and exempt, in declaration order.
 */
namespace Fenrorex.Mobile.Common.Services.Models.Fiskalizator
{
    public enum GetPanelPrintersVatFreeRate
    {
        zero,
        exempt
    }
}
