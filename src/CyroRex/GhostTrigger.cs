using UnityEngine;
using ParkingGame.Levels;

namespace CyroRex
{
    public class GhostTrigger : LevelElement
    {

        void OnTriggerEnter(Collider otherCollider)
        {
            // Ignores anything that isn't on the Vehicle layer or belongs to a Trailer. A collider
            // on the Vehicle layer needs a grandparent transform, or this throws.
            if (otherCollider.gameObject.layer != LayerMask.NameToLayer("Vehicle") || otherCollider.transform.parent.transform.parent.name.Equals("Trailer"))
                return;

            GhostManager.Instance.PlayGhost();
        }

    }
}
