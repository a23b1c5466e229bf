// Stand-in for EZ Pooling (the EZ_Pooling object pool asset): only the namespace, which src/ names in a `using` and never uses.
namespace EZ_Pooling
{
    internal static class NamespaceMarker { }
}
