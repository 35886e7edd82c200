using UnityEngine;
using ParkingGame.Levels;

namespace CyroRex
{
    public class GhostTrigger : LevelElement
    {

        void OnTriggerEnter(Collider otherCollider)
        {
            // Ignores anything that isn't on the Vehicle layer or belongs to a Trailer. The
            // colliding object needs a grandparent transform, or this throws.
            if (otherCollider.transform.parent.transform.parent.name.Equals("Trailer") || otherCollider.gameObject.layer != LayerMask.NameToLayer("Vehicle"))
                return;

            GhostManager.Instance.PlayGhost();
        }

    }
}
