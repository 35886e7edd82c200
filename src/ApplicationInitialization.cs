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
        IsInitialized = true;
        if (InitializedEvent != null)
        {
            InitializedEvent();
        }
    }
}
