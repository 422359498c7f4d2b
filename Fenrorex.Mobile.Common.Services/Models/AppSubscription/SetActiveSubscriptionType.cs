/*
 * Subscription states demo, full and disable, numbered 0 to 2 by position.
 */
namespace Fenrorex.Mobile.Common.Services.Models.AppSubscription
{
    public enum SetActiveSubscriptionType
    {
        demo,
        full,
        disable
    }
}
