// Stand-in for the Unity engine's static batching (UnityEngine.StaticBatchingUtility): nothing is rendered, so combining
// only marks the renderers as part of a static batch.
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
            foreach (Renderer renderer in staticBatchRoot.GetComponentsInChildren<Renderer>())
            {
                renderer.isPartOfStaticBatch = true;
            }
        }
    }
}
