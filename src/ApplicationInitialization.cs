using System;
using UnityEngine;

/// <summary>
/// Sits in the first scene: marks the application initialized on its first frame and tells the
/// listeners.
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
}
