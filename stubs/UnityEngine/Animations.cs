// Stand-in for the Unity engine: the UnityEngine.Animations namespace (imported by scripts, nothing of it is used).
namespace UnityEngine.Animations
{
    internal static class NamespacePlaceholder { }
}
