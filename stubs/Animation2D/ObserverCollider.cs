// Stand-in for the touch framework's collider observer (ObserverCollider, ObserverTouch): the host reports touches on the object's collider.
using UnityEngine;

public delegate void ObserverColliderTouchEventHandler(ObserverTouch touch);

/// <summary>A touch on the screen.</summary>
public class ObserverTouch
{
}

public class ObserverCollider : MonoBehaviour
{
    public event ObserverColliderTouchEventHandler TouchDown;

    public event ObserverColliderTouchEventHandler TouchUp;

    /// <summary>The framework's call when a touch starts on this collider.</summary>
    public void OnTouchDown(ObserverTouch touch)
    {
        if (TouchDown != null)
        {
            TouchDown(touch);
        }
    }

    /// <summary>The framework's call when a touch that started on this collider ends.</summary>
    public void OnTouchUp(ObserverTouch touch)
    {
        if (TouchUp != null)
        {
            TouchUp(touch);
        }
    }
}
