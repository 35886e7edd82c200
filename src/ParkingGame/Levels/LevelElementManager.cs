/*
 * Holds one shared list of live level elements, created on first use; each LevelElement adds
 * itself in Awake and removes itself in OnDestroy, and ClearElements destroys them all.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ParkingGame.Levels
{
    /// <summary>
    /// The elements of the level in play, in the order they were placed.
    /// </summary>
    public class LevelElementManager
    {
        private static LevelElementManager instance;

        private readonly List<LevelElement> elements = new List<LevelElement>();

        public static LevelElementManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LevelElementManager();
                }
                return instance;
            }
        }

        public IEnumerable<LevelElement> Elements
        {
            get { return elements; }
        }

        public void Add(LevelElement element)
        {
            elements.Add(element);
        }

        public void Remove(LevelElement element)
        {
            elements.Remove(element);
        }

        /// <summary>
        /// Destroys every element of the level.
        /// </summary>
        public void ClearElements()
        {
            // Loops over a copy so the list can change under the loop without breaking
            // enumeration.
            foreach (var element in elements.ToList())
            {
                Object.Destroy(element.gameObject);
            }
            // Object.Destroy waits until the frame ends, so the list is emptied here at once; the
            // later OnDestroy removals then find nothing.
            elements.Clear();
        }
    }
}
