// Stand-in for Pigeon Coop Toolkit (PigeonCoopToolkit.UI): only the namespace, which src/ names in a `using` and never uses.
namespace PigeonCoopToolkit.UI
{
    internal static class NamespaceMarker { }
}
