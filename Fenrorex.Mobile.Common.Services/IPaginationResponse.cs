/*
 * Paging figures returned with a list reply: overall count, count on this page, page number and
 * limit. All are nullable.
 */
namespace Fenrorex.Mobile.Common.Services
{
    public interface IPaginationResponse
    {
        int? results_number_all { get; set; }
        int? results_number_page { get; set; }
        int? results_page { get; set; }
        int? results_limit { get; set; }
    }
}
