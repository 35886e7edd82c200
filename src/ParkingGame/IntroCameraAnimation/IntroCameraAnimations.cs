using System.Collections;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using UnityEngine;

namespace ParkingGame.IntroCameraAnimation
{
    /// <summary>
    /// Plays the level's intro camera animation when its vehicle loads: the car camera swings from
    /// the animation's start angles to its place behind the car.
    /// </summary>
    public class IntroCameraAnimations : MonoBehaviour
    {
        public static IntroCameraAnimations Instance { get; private set; }

        /// <summary>
        /// True when the level in play turns its intro on and names an animation that loads.
        /// </summary>
        public bool ShouldShowIntro
        {
            get { return LoadLevelAnim() != null; }
        }

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
        }

        void OnDestroy()
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
            }
        }

        IntroCameraAnimData LoadLevelAnim()
        {
            LevelSettings level = GameManager.Instance.CurrentLevelSettings;
            if (level == null || !level.EnableIntroCameraAnim || string.IsNullOrEmpty(level.LastSelectedIntroCameraAnimation))
            {
                return null;
            }
            return IntroCameraAnimDataManager.Instance.LoadAnim(level.LastSelectedIntroCameraAnimation);
        }

        void HandleVehicleLoaded()
        {
            StopAllCoroutines();
            IntroCameraAnimData anim = LoadLevelAnim();
            if (anim != null)
            {
                StartCoroutine(Play(anim));
            }
        }

        /// <summary>
        /// Each enabled angle starts at its start value and turns at its speed, in degrees a second.
        /// </summary>
        IEnumerator Play(IntroCameraAnimData anim)
        {
            CameraSettingsManager settings = CameraSettingsManager.Instance;
            CarCameras cam = settings.CarCamera;
            cam.pitchAngle = anim.pitchAnimEnable ? anim.pitchAngleStart : settings.outsidePitchAngle;
            cam.yawAngle = anim.yawAnimEnable ? anim.yawAngleStart : 0f;
            while (cam.pitchAngle != settings.outsidePitchAngle || cam.yawAngle != 0f)
            {
                yield return null;
                cam.pitchAngle = Mathf.MoveTowards(cam.pitchAngle, settings.outsidePitchAngle, anim.pitchSpeed * Time.deltaTime);
                cam.yawAngle = Mathf.MoveTowards(cam.yawAngle, 0f, anim.yawSpeed * Time.deltaTime);
            }
            settings.SetOutsideCameraPosition(RelativeCameraPosition.Back);
        }
    }
}
