using System;
using UnityEngine;

/// <summary>
/// A slider dragged between 0 and 1: it tells of each value a drag sets, and can be moved without
/// telling. It comes back to defaultValue when it is enabled.
/// </summary>
public class DragSlider : MonoBehaviour
{
    public float defaultValue;

    public event Action<float> ValueChanged = delegate { };

    public float Value { get; private set; }

    void OnEnable()
    {
        SetValueWithoutEvent(defaultValue);
    }

    public void SetValue(float value)
    {
        SetValueWithoutEvent(value);
        ValueChanged(Value);
    }

    public void SetValueWithoutEvent(float value)
    {
        Value = Mathf.Clamp01(value);
    }
}
