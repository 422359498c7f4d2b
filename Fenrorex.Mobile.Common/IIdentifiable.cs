/*
 * Marks an object that carries a settable integer identifier.
 */
namespace Fenrorex.Mobile.Common
{
    public interface IIdentifiable
    {
        int Id { get; set; }
    }
}
