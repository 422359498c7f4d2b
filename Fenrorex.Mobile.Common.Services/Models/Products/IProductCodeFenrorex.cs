/*
 * Lets any model expose its CodeFenrorex string through one read-only property.
 */
namespace Fenrorex.Mobile.Common.Services.Models.Products
{
    public interface IProductCodeFenrorex
    {
        string CodeFenrorex { get; }
    }
}
