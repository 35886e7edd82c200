using System;
using UnityEngine;

/// <summary>
/// Sits in the first scene: marks the application initialized on its first frame and tells the
/// listeners; when the application comes back to the front afterwards, it tells them to refresh
/// what depends on its remote parameters.
/// </summary>
public class ApplicationInitialization : MonoBehaviour
{
    public static bool IsInitialized { get; private set; }

    public static event Action InitializedEvent;

    public static event Action Refresh;

    void Start()
    {
        // Start runs once the first scene's managers have woken, which the stats tracking needs.
        if (!IsInitialized)
        {
            PluginAgents.StatsTrackingController.Instance.Init();
        }
        IsInitialized = true;
        if (InitializedEvent != null)
        {
            InitializedEvent();
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus && IsInitialized && Refresh != null)
        {
            Refresh();
        }
    }
}
