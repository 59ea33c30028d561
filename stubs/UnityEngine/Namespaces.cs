// Stand-in for UnityEngine.Rendering and UnityEngine.Android (Unity engine): src only names them in `using` lines.
namespace UnityEngine.Rendering
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Android
{
    internal static class NamespaceMarker
    {
    }
}
