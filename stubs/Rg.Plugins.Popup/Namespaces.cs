// Stand-in for Rg.Plugins.Popup: keeps the package's namespaces that the app imports, which hold
// nothing the app uses.
namespace Rg.Plugins.Popup.Extensions
{
    internal static class NamespaceMarker { }
}

namespace Rg.Plugins.Popup.Converters.TypeConverters
{
    internal static class NamespaceMarker { }
}
