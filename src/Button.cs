using System;
using UnityEngine;

/// <summary>
/// The game's on-screen button: a touch that starts on its collider puts it down, the touch ending
/// puts it up again. A button that is disabled while held is cancelled instead.
/// </summary>
[RequireComponent(typeof(ObserverCollider))]
public class Button : MonoBehaviour
{
    public enum ButtonState
    {
        Up,
        Down
    }

    public ButtonState buttonState;

    public event Action<Button> ButtonDown;

    public event Action<Button> ButtonUp;

    public event Action<Button> ButtonCancel;

    protected virtual void Awake()
    {
        ObserverCollider observer = GetComponent<ObserverCollider>();
        observer.TouchDown += HandleTouchDown;
        observer.TouchUp += HandleTouchUp;
    }

    void HandleTouchDown(ObserverTouch touch)
    {
        buttonState = ButtonState.Down;
        Raise(ButtonDown);
    }

    void HandleTouchUp(ObserverTouch touch)
    {
        if (buttonState == ButtonState.Down)
        {
            buttonState = ButtonState.Up;
            Raise(ButtonUp);
        }
    }

    void OnDisable()
    {
        if (buttonState == ButtonState.Down)
        {
            buttonState = ButtonState.Up;
            Raise(ButtonCancel);
        }
    }

    private void Raise(Action<Button> handler)
    {
        if (handler != null)
        {
            handler(this);
        }
    }
}
