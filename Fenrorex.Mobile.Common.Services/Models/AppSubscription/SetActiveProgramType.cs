/*
 * Program variants normal and professional, with values 0 and 1 in declaration order.
 */
namespace Fenrorex.Mobile.Common.Services.Models.AppSubscription
{
    public enum SetActiveProgramType
    {
        normal,
        professional
    }
}
