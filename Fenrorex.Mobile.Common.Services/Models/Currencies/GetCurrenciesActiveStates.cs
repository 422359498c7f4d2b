/*
 * Currency filter states all, panel and n. Reordering the members changes their numbers.
 */
namespace Fenrorex.Mobile.Common.Services.Models.Currencies
{
    public enum GetCurrenciesActiveStates
    {
        all,
        panel,
        n
    }
}
