// Stand-in for the Dynamic D-Pad asset's on-screen d-pad: the host sets where the thumb is.
using UnityEngine;

public class DynamicDpad : MonoBehaviour
{
    /// <summary>The thumb's offset from the pad's centre, each axis -1 to 1.</summary>
    public Vector2 Axes { get; set; }

    public bool HasNonZeroInput
    {
        get { return Axes.x != 0f || Axes.y != 0f; }
    }
}
