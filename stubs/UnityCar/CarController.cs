// Stand-in for the UnityCar asset's CarController: the driver's steering input and the steering it results in, set by the host.
using UnityEngine;

public class CarController : MonoBehaviour
{
    /// <summary>The player's steering input, -1 (left) to 1 (right).</summary>
    public float steerInput;

    /// <summary>Seconds the steering takes to go from centre to full lock.</summary>
    public float steerTime = 1f;

    /// <summary>The steering the wheels have reached, -1 to 1.</summary>
    public float steering;
}
