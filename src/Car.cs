using UnityEngine;

/// <summary>
/// The player's car: a vehicle that is held still until it may drive, with the UnityCar drivetrain on its object.
/// </summary>
public class Car : ParkingGame.Vehicle
{
    public bool CanDrive { get; set; }

    public Drivetrain Drivetrain
    {
        get { return GetComponent<Drivetrain>(); }
    }
}
