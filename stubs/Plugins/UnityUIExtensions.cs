// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): only the namespace, which src/ names in a `using` and never uses.
namespace UnityEngine.UI.Extensions
{
    internal static class NamespaceMarker { }
}
