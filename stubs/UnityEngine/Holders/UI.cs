// Stand-in for the Unity engine's UI namespace (UnityEngine.UI): empty, so that `using UnityEngine.UI;` compiles.
namespace UnityEngine.UI
{
    internal class UINamespaceMarker
    {
    }
}
