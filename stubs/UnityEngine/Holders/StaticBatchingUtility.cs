// Stand-in for the Unity engine's static batching (UnityEngine.StaticBatchingUtility): does nothing, nothing is rendered.
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}
