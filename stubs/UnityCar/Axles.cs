// Stand-in for the UnityCar asset's Axles, Axle and Wheel: the car's wheels, front axle first, left wheel before right.
using System;
using System.Linq;
using UnityEngine;

public class Axles : MonoBehaviour
{
    public Axle frontAxle = new Axle();
    public Axle rearAxle = new Axle();

    public Wheel[] allWheels
    {
        get { return new[] { frontAxle, rearAxle }.SelectMany(a => new[] { a.leftWheel, a.rightWheel }).Where(w => w != null).ToArray(); }
    }

    public int NumberOfAllWheels()
    {
        return allWheels.Length;
    }
}

[Serializable]
public class Axle
{
    public Wheel leftWheel;
    public Wheel rightWheel;
}

/// <summary>A wheel; its first child is the wheel mesh.</summary>
public class Wheel : MonoBehaviour
{
}
