/*
 * How an inserted image is supplied: inline base64 data or a url.
 */
namespace Fenrorex.Mobile.Common.Services.Models.OrdersImages
{
    public enum OrdersImagesInsertSourceType
    {
        base64,
        url
    }
}
