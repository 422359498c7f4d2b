/*
 * Pairs an Assembly with a resource name prefix for looking up resources.
 */
using System.Reflection;

namespace Fenrorex.Mobile.Common.Localize
{
    public interface IL10n
    {
        string ResourcePrefix { get; }
        Assembly GetAssembly();
    }
}
