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
    }
}
