/*
 * Platform hooks for a device identifier, closing the application and asynchronous file copying.
 */
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Common
{
    public interface IDevice
    {
        string GetIdentifier();
        void CloseApplication();
        Task<string> CopyFile(string fileName, string appName);
    }
}
