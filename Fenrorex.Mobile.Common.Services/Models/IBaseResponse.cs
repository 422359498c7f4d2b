namespace Fenrorex.Mobile.Common.Services.Models
{
    /// <summary>
    /// Marks a type that BasePanelApi.PostAsync can return as a response.
    /// </summary>
    public interface IBaseResponse
    {
    }
}
