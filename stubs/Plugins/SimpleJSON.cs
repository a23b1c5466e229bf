// Stand-in for SimpleJSON (the SimpleJSON parser): only the namespace, which src/ names in a `using` and never uses.
namespace SimpleJSON
{
    internal static class NamespaceMarker { }
}
