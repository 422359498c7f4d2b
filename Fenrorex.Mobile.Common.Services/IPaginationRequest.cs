/*
 * Paging inputs for a request. Both are nullable, so either can be left unset.
 */
namespace Fenrorex.Mobile.Common.Services
{
    public interface IPaginationRequest
    {
        int? results_page { get; set; }
        int? results_limit { get; set; }
    }
}
