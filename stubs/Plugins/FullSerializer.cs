// Stand-in for FullSerializer (the FullSerializer JSON serializer): only the namespace, which src/ names in a `using` and never uses.
namespace FullSerializer
{
    internal static class NamespaceMarker { }
}
