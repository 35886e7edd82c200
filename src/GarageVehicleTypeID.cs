/*
 * Tags a scene object with a vehicle type set in the inspector.
 */
using Garage;
using UnityEngine;

public class GarageVehicleTypeID : MonoBehaviour
{
    public VehicleType vehicleType;
}
