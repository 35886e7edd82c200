/*
 * Each physics step, eases the camera toward a point `height` above and `distance` behind or ahead
 * of the target, in the target's local space, and then aims the camera at the target.
 */
using UnityEngine;


    public class CameraSmoothFollow : MonoBehaviour {
	
        public Transform target;
        public float distance = 6.0f;
        public float height = 6.0f;
        public float damping = 5.0f;
        public bool smoothRotation = true;
        public bool followBehind = true;
        public float rotationDamping = 10.0f;

        void FixedUpdate () {
	
            Vector3 wantedPosition;
            if(followBehind)
                wantedPosition = target.TransformPoint(0, height, -distance);
            else
                wantedPosition = target.TransformPoint(0, height, distance);
		
            // Closes deltaTime × damping of the remaining gap per step. For example, 0.02 × 5
            // closes 10% of the gap.
            transform.position = Vector3.Lerp (transform.position, wantedPosition, Time.deltaTime * damping);
		
            transform.LookAt(new Vector3(target.position.x, target.position.y, target.position.z ), target.up);
		
        }

    }
