// Stand-in for the touch framework's DragObserver: the singleton that turns drags on the screen into camera moves through its camera.
using UnityEngine;

public class DragObserver : MonoBehaviour
{
    public static DragObserver Instance { get; private set; }

    public Camera Cam;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>Raised as a touch drags over the screen, with its move in pixels.</summary>
    public event System.Action<Vector2> Dragged;

    /// <summary>The framework's call when a touch moves over the screen.</summary>
    public void OnDrag(Vector2 pixels)
    {
        if (Dragged != null)
        {
            Dragged(pixels);
        }
    }
}

