using System.Collections;
using UnityEngine;

namespace ParkingGame
{
    public static class Util
    {
        /// <summary>
        /// The bounds of all renderers of the object and its children; an empty box at the
        /// object's position when it has none.
        /// </summary>
        public static Bounds CalculateObjectBounds(GameObject gameObject)
        {
            var renderers = gameObject.GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0)
            {
                return new Bounds(gameObject.transform.position, Vector3.zero);
            }
            var bounds = renderers[0].bounds;
            foreach (var renderer in renderers)
            {
                bounds.Encapsulate(renderer.bounds);
            }
            return bounds;
        }

        /// <summary>
        /// Waits the given number of frames.
        /// </summary>
        public static IEnumerator WaitForFrames(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Whether the device has less memory than the given megabytes.
        /// </summary>
        public static bool IsLoMemory(int thresholdRam)
        {
            return SystemInfo.systemMemorySize < thresholdRam;
        }
    }
}
