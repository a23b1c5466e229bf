// Stand-in for DOTween (DG.Tweening): only the namespace so far.
namespace DG.Tweening
{
    internal static class NamespaceMarker { }
}
