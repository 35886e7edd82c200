using UnityEngine;

/// <summary>
/// One named input channel of the helicopter's controls. The name is the channel's own, not its
/// object's, so that several channels can sit on one object.
/// </summary>
public class InputControll : MonoBehaviour
{
    public new string name;

    /// <summary>
    /// From -1 to 1.
    /// </summary>
    public float Value;
}
