/*
 * Verify order option choices: take a photo, get a photo, or close.
 */
namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    public enum VerifyOrderOptionsCallBackTypes
    {
        TakePhoto,
        Close,
        GetPhoto
    }
}
