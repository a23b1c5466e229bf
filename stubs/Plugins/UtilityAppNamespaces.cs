// Stand-in for the app framework's Utility.AppGlobalData and Utility.Architecture (not in src/): only the namespaces, which src/ names in `using` lines and never uses.
namespace Utility.AppGlobalData
{
    internal static class NamespaceMarker { }
}

namespace Utility.Architecture
{
    internal static class NamespaceMarker { }
}
