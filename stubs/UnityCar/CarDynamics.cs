// Stand-in for the UnityCar asset's CarDynamics and Drivetrain: the car's physics components, holders of the values the scripts read.
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
}

public class Drivetrain : MonoBehaviour
{
    public int gear;

    /// <summary>The engine's peak power and torque, which car setups set.</summary>
    public float maxPower;
    public float maxTorque;
}
