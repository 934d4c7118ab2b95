// Stand-in for DOTween (DG.Tweening): four scripts import the namespace and call nothing from it.
// A namespace is seen from another assembly only through a type in it, hence this empty one.
namespace DG.Tweening {
    internal static class DOTween {
    }
}
