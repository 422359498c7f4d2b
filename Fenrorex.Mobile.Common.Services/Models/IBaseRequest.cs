namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Marks a type that BasePanelApi.PostAsync accepts as a request.
    /// </summary>
    public interface IBaseRequest
    {
    }
}
