namespace Fenrorex.Mobile.Common.Services.Models.Users
{
    /// <summary>
    /// Asks for all panel users with their stock rights; it carries only the authenticate block.
    /// </summary>
    public class GetRequest : BaseRequestOld
    {
    }
}
