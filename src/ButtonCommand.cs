using UnityEngine;

/// <summary>
/// Base of the actions that a Button on the same object runs: releasing the button presses the
/// command.
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonCommand : MonoBehaviour
{
    protected virtual void Awake()
    {
        GetComponent<Button>().ButtonUp += HandleButtonUp;
    }

    protected virtual void OnDestroy()
    {
        GetComponent<Button>().ButtonUp -= HandleButtonUp;
    }

    protected virtual void HandleButtonUp(Button button)
    {
        HandlePressed(button);
    }

    protected virtual void HandlePressed(Button button)
    {
    }
}
