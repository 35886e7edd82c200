// Stand-in for the UnityCar asset's CarCameras: the camera rig round the car, a holder of the angles and mode the scripts set.
using UnityEngine;

public class CarCameras : MonoBehaviour
{
    public enum CameraMode
    {
        /// <summary>The angles are measured from the world's axes.</summary>
        WorldRelative,
        /// <summary>The angles are measured from the target's heading.</summary>
        TargetRelative
    }

    /// <summary>What the rig looks at.</summary>
    public Transform target;

    /// <summary>The rig's camera.</summary>
    public Camera camera;

    public CameraMode cameraMode;

    /// <summary>Degrees the camera looks down at the target.</summary>
    public float pitchAngle;

    /// <summary>Degrees the camera is turned round the target, 0 behind it.</summary>
    public float yawAngle;
}
