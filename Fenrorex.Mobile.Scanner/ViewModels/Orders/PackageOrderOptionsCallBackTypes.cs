/*
 * Package order option choices: take or get a photo, mark packed or unpacked, or close.
 */
namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    public enum PackageOrderOptionsCallBackTypes
    {
        TakePhoto,
        MarkAsPacked,
        MarkAsUnpacked,
        Close,
        GetPhoto
    }
}
