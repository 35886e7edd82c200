using System;
using UnityEngine;

/// <summary>
/// Sits in the first scene: marks the application initialized on its first frame and tells the
/// listeners; when the application regains focus afterwards it asks them to refresh.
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

    void OnApplicationFocus(bool focus)
    {
        if (focus && IsInitialized && Refresh != null)
        {
            Refresh();
        }
    }
}
