// Stand-in for DragonBones (the DragonBones skeletal animation runtime): only the namespace, which src/ names in a `using` and never uses.
namespace DragonBones
{
    internal static class NamespaceMarker { }
}
