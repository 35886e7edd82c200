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
}
