/*
 * Image categories product, package and other, numbered 0 to 2.
 */
namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public enum OrdersImageTypes
    {
        product,
        package,
        other
    }
}
