// Stand-in for LibWeb (a web request library): only the namespace, which src/ names in a `using` and never uses.
namespace LibWeb
{
    internal static class NamespaceMarker { }
}
