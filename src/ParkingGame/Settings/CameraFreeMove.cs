using System;
using ParkingGame.Cameras;
using UnityEngine;

namespace ParkingGame.Settings
{
    /// <summary>
    /// Lets the player drag the orbit camera round the car: a drag over the screen turns it, and
    /// its position becomes Free.
    /// </summary>
    public class CameraFreeMove : MonoBehaviour
    {
        public static CameraFreeMove Instance { get; private set; }

        public event Action CameraMoved = delegate { };

        /// <summary>
        /// Degrees the camera turns for a drag of one pixel.
        /// </summary>
        public float degreesPerPixel = 0.2f;

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            DragObserver.Instance.Dragged += HandleDragged;
        }

        void OnDestroy()
        {
            if (DragObserver.Instance != null)
            {
                DragObserver.Instance.Dragged -= HandleDragged;
            }
        }

        void HandleDragged(Vector2 pixels)
        {
            CameraSettingsManager settings = CameraSettingsManager.Instance;
            if (settings.CurrentCamType != CameraType.Orbit)
            {
                return;
            }
            settings.CarCamera.yawAngle += pixels.x * degreesPerPixel;
            settings.CarCamera.pitchAngle -= pixels.y * degreesPerPixel;
            settings.SetCameraPosition(RelativeCameraPosition.Free);
            CameraMoved();
        }
    }
}
