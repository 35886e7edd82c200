/*
 * Ends a level once the vehicle drives into this trigger zone after every waypoint has been
 * visited. An optional visuals prefab is instantiated in Awake and fitted to the box collider in
 * Start. Those visuals are shown only while all waypoints count as visited, which is checked on
 * level load and on each waypoint visit, and they are hidden again when the game finishes.
 * wasVisited is the only end condition CanEndGame reports to the base monitor. EndGame then
 * switches the vehicle to remote input with full brakes until HandleGameFinished hands control
 * back.
 */
using UnityEngine;
using ParkingGame.Waypoints;
using ParkingGame.Gameplay;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Enter zone finish.
	/// </summary>
    public class EnterZoneFinish : GameFinishMonitor
    {
        public GameObject zoneVisuals;
		
		
		GameObject zoneVisualsInstance;
		Vector3 visualsSize;
		Vector3 visualAnchorOffset;
        
        bool wasVisited;
        
        int vehicleLayer;


		/// <summary>
		/// All setup is skipped outside play mode, so the component can sit in an edited scene
		/// without subscribing to any manager.
		/// </summary>
		protected override void Awake ()
		{
			if (Application.isPlaying) {
				base.Awake ();

				GameManager.Instance.GameFinished += HandleGameFinished;

				vehicleLayer = LayerMask.NameToLayer ("Vehicle");
				if (zoneVisuals != null) {
					zoneVisualsInstance = GameObject.Instantiate (zoneVisuals);
				}
				WaypointManager.Instance.WaypointVisited += HandleWaypointVisited;
				
				GameManager.Instance.LevelLoaded += HandleLevelLoaded;
			}
		}

		void Start ()
		{
			if (Application.isPlaying && zoneVisualsInstance != null) {
				SetupVisuals ();
			}
		}

		protected override void OnDestroy ()
		{
			if (Application.isPlaying) {
				base.OnDestroy ();

				if (WaypointManager.Instance != null) {
					WaypointManager.Instance.WaypointVisited -= HandleWaypointVisited;
				}
				if (zoneVisualsInstance != null) {
					Destroy (zoneVisualsInstance);
				}
				if (GameManager.Instance != null) {
					GameManager.Instance.GameFinished -= HandleGameFinished;
					GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
				}
			}
		}

        void OnTriggerEnter(Collider collider)
        {
			// An entry before the last waypoint is visited is ignored; since this fires only on
			// entering, a vehicle already inside must leave and come back.
			if (collider.gameObject.layer == vehicleLayer && WaypointManager.Instance.VisitedAll)
            {
                wasVisited = true;
            }
        }
        
        void HandleLevelLoaded()
        {
			if (zoneVisualsInstance != null) {
                // Keeps the visuals in step with waypoint progress carried into a freshly loaded
                // level.
                if(WaypointManager.Instance.VisitedAll)
                {
				    zoneVisualsInstance.SetActive(true);
                }
                else
                {
				    zoneVisualsInstance.SetActive(false);                    
                }
            }
        }
        
		void HandleWaypointVisited(Waypoint waypoint, bool inOrder)
        {
			if (WaypointManager.Instance.VisitedAll && zoneVisualsInstance != null) {
                zoneVisualsInstance.SetActive(true);
			}
        }
        
        void HandleGameFinished()
        {
            // Clears the flag so the next run needs a fresh entry, and returns input from remote
            // control to the player.
            wasVisited = false;
			PlayerInput.Instance.UseRemote = false;

			if (zoneVisualsInstance != null) {
				zoneVisualsInstance.SetActive (false);
			}
        }

        protected override bool CanEndGame ()
        {
            return wasVisited;
        }

        protected override void EndGame ()
        {
            base.EndGame ();
            
            // Remote input with full brakes holds the vehicle still while the end of the level
            // plays out.
            PlayerInput.Instance.UseRemote = true;
            PlayerInput.Instance.Brakes = 1.0f;
        }

		void SetupVisuals ()
		{
			// Stretches the visuals in x and z to the collider's scaled size while keeping their
			// own y scale. Example: a 2 by 2 box collider on an object scaled 3 gives a 6 by 6
			// footprint; visuals measuring 1.5 in both directions get x and z scale 4.
			var bounds = Util.CalculateObjectBounds (zoneVisualsInstance);
			visualsSize = bounds.size;
			visualAnchorOffset = zoneVisualsInstance.transform.position - bounds.center;

			BoxCollider collider = (BoxCollider)GetComponent<Collider> ();
			Vector3 colliderScale = Vector3.Scale (collider.size, transform.localScale);

			Vector3 scale = new Vector3 (colliderScale.x / visualsSize.x, zoneVisualsInstance.transform.localScale.y, colliderScale.z / visualsSize.z);

			zoneVisualsInstance.transform.localScale = scale;
			// Moves the visuals to this object's position minus the anchor offset, then down by
			// half the measured height less 0.05. The offset and height were both measured before
			// the rescale above.
			zoneVisualsInstance.transform.position = transform.position - visualAnchorOffset + Vector3.down * (visualsSize.y / 2.0f - 0.05f);
			zoneVisualsInstance.transform.localRotation = transform.localRotation;
		}
	}
}
