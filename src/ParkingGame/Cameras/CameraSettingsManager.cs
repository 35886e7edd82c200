using System;
using UnityEngine;

namespace ParkingGame.Cameras
{
    /// <summary>
    /// Holds the player's camera: its type and the outside camera's position round the car, which
    /// it applies to the car camera rig, and tells the listeners of each change.
    /// </summary>
    public class CameraSettingsManager : MonoBehaviour
    {
        public static CameraSettingsManager Instance { get; private set; }

        public event Action<RelativeCameraPosition, CameraType> CameraPositionChanged = delegate { };

        /// <summary>
        /// The car camera rig of the scene.
        /// </summary>
        public CarCameras carCamera;

        /// <summary>
        /// The pitch of the outside camera behind or before the car.
        /// </summary>
        public float outsidePitchAngle = 25f;

        /// <summary>
        /// True while the car camera is held on a fixed target instead of the car.
        /// </summary>
        public bool isInLockedState;

        public CarCameras CarCamera
        {
            get { return carCamera; }
        }

        public CameraType CurrentCamType { get; private set; }

        public RelativeCameraPosition CurrentCameraPosition { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        public void ChangeCameraType(CameraType cameraType)
        {
            CurrentCamType = cameraType;
            CameraPositionChanged(CurrentCameraPosition, CurrentCamType);
        }

        /// <summary>
        /// Puts the outside camera behind or before the car at its pitch, at once.
        /// </summary>
        public void SetOutsideCameraPosition(RelativeCameraPosition position)
        {
            carCamera.yawAngle = position == RelativeCameraPosition.Front ? 180f : 0f;
            carCamera.pitchAngle = outsidePitchAngle;
            CurrentCameraPosition = position;
            CameraPositionChanged(CurrentCameraPosition, CurrentCamType);
        }

        /// <summary>
        /// The player's choice of position: Free leaves the camera where it was dragged.
        /// </summary>
        public void SetCameraPosition(RelativeCameraPosition position)
        {
            if (position != RelativeCameraPosition.Free)
            {
                SetOutsideCameraPosition(position);
                return;
            }
            CurrentCameraPosition = position;
            CameraPositionChanged(CurrentCameraPosition, CurrentCamType);
        }
    }
}
