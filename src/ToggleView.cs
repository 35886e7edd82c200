/*
 * A button that cycles the camera through a list of views, each pairing a camera type with a
 * relative position. The index resets to the first entry when a vehicle loads, can be set directly
 * by ChangeCamera and advances on each press. The stored position is applied only for orbit
 * cameras. After a free camera move, a press can reapply the current entry instead of advancing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using ParkingGame.Settings;
using ParkingGame.Gameplay;
using ParkingGame.Cameras;

using CameraType = ParkingGame.Cameras.CameraType;
using IntroCameraAnimation = ParkingGame.IntroCameraAnimation;

public class ToggleView : ButtonCommand
{
    public CameraType defaultCamera;
    /// <summary>
    /// Cleared on vehicle load and in ChangeCamera, and set by a press or a free camera move. It
    /// decides whether a press may skip advancing.
    /// </summary>
    bool init;

    [Serializable]
    public struct ViewType
    {
        public CameraType cameraType;
        public RelativeCameraPosition cameraPosition;

        public ViewType(CameraType cameraType, RelativeCameraPosition cameraPosition)
        {
            this.cameraType = cameraType;
            this.cameraPosition = cameraPosition;
        }
    }

    public List<ViewType> views;
    /// <summary>
    /// Index into views of the active entry.
    /// </summary>
    int counter;

    public event Action<CameraType> OnToggled;
    protected override void Awake()
    {
        base.Awake();

        GameManager.Instance.VehicleLoaded += OnVehicleLoaded;
        CameraFreeMove.Instance.CameraMoved += CameraFreeMove_Instance_CameraMoved;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (GameManager.Instance != null)
        {
            GameManager.Instance.VehicleLoaded -= OnVehicleLoaded;
        }
        if (CameraFreeMove.Instance != null)
        {
            CameraFreeMove.Instance.CameraMoved -= CameraFreeMove_Instance_CameraMoved;
        }
    }

    private void OnVehicleLoaded()
    {
        init = false;
        counter = 0;

        // Unlike HandlePressed, this indexes views without an empty check, so views needs at least
        // one entry.
        CameraSettingsManager.Instance.ChangeCameraType(views[counter].cameraType);
        if (views[counter].cameraType == CameraType.Orbit)
        {
            // For an orbit view, the position is applied only when no intro camera animation will
            // run: there is no intro instance, the intro is not due, or it is disabled for the
            // level.
            if (IntroCameraAnimation.IntroCameraAnimations.Instance == null || (IntroCameraAnimation.IntroCameraAnimations.Instance != null && !IntroCameraAnimation.IntroCameraAnimations.Instance.ShouldShowIntro) || (GameManager.Instance.CurrentLevelSettings != null && !GameManager.Instance.CurrentLevelSettings.EnableIntroCameraAnim))
                CameraSettingsManager.Instance.SetCameraPosition(views[counter].cameraPosition);
        }
    }

    private void CameraFreeMove_Instance_CameraMoved()
    {
        init = true;
    }

    public void ChangeCamera(CameraType cameraType, RelativeCameraPosition cameraPosition)
    {
        // Picks the last entry whose position matches. With no match, counter keeps its previous
        // value.
        for (int i = 0; i < views.Count; i++)
        {
            if (views[i].cameraPosition == cameraPosition)
            {
                counter = i;
            }
        }

        init = false;
        CameraSettingsManager.Instance.ChangeCameraType(views[counter].cameraType);

        if (views[counter].cameraType == CameraType.Orbit)
        {
            CameraSettingsManager.Instance.SetCameraPosition(views[counter].cameraPosition);
        }

        if (OnToggled != null)
        {
            OnToggled(views[counter].cameraType);
        }

    }

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);
        if (views.Count == 0)
        {
            return;
        }

        // Advances unless init is set, the camera is in the free position and the view is not
        // cabin; in that case the current entry is reapplied. For example, with three views and
        // counter at 2, an advancing press makes it 3, which the check below wraps to 0.
        if (!init || CameraSettingsManager.Instance.CurrentCameraPosition != RelativeCameraPosition.Free || CameraSettingsManager.Instance.CurrentCamType == CameraType.Cabin)
        {
            counter++;
        }
        init = true;

        // Prevent counter from go over views count
        if (counter >= views.Count)
        {
            counter = 0;
        }

        CameraSettingsManager.Instance.ChangeCameraType(views[counter].cameraType);

        if (views[counter].cameraType == CameraType.Orbit)
        {
            CameraSettingsManager.Instance.SetCameraPosition(views[counter].cameraPosition);
        }

        if (OnToggled != null)
        {
            OnToggled(views[counter].cameraType);
        }
    }
}
