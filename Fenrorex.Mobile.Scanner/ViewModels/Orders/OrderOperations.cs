/*
 * Results of an order step: move to the next order, product or serial number, stay on the current
 * product, or report a quantity, serial-number or missing-product problem.
 */
namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    public enum OrderOperations
    {
        NextOrder,
        NextProduct,
        NextSerialNumber,
        ProductNotFound,
        QuantityToLess,
        QuantityTooLarge,
        QuantityUnitFraction,
        SerialNumberDifference,
        SerialNumberToLess,
        SerialNumberTooMuch,
        CurrentProduct
    }
}
