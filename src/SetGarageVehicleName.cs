/*
 * Displays the name of the selected garage vehicle on a Label and keeps it current. Awake finds
 * the label, Start subscribes to the config's vehicle-change event and sets the first text, and
 * OnDestroy unsubscribes.
 */
using UnityEngine;
using Settings;
using Garage;
using System.Collections.Generic;

public class SetGarageVehicleName : MonoBehaviour
{
	public Label label;
	/// <summary>
	/// Shared by all instances; any type without an entry, Unknown included, shows its enum name
	/// instead.
	/// </summary>
	private static Dictionary<VehicleType, string> aliases = new Dictionary<VehicleType, string>()
	{
		{ VehicleType.Car0, "CEMENT MIXER" },
		{ VehicleType.Car1, "4x4 PICKUP" },
		{ VehicleType.Car2, "DIGGER TRUCK" },
		{ VehicleType.Car3, "FORK LIFT" },
		{ VehicleType.Car4, "SITE TRUCK" },
		{ VehicleType.Car5, "EXCAVATOR" },
		{ VehicleType.Car6, "UTILITY TRUCK" },
		{ VehicleType.Car7, "GIANT HAULER" },
		{ VehicleType.Car8, "DRILLING TRUCK" },
		{ VehicleType.Car9, "FREIGHT TRUCK" },
	};

    void Awake()
    {
        if (label == null)
        {
            // Awake runs before Start, so the label is already resolved when Start first writes
            // the text.
            label = GetComponent<Label>();
        }
    }

    void Start()
    {
        // The config is a singleton that can outlive this component, so this handler must be
        // removed again in OnDestroy.
        GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged += HandleCurrentGarageVehicleTypeChanged;
        // Unknown (nothing chosen yet) or a stored value outside the enum, which formats as a
        // number and fails IsDefined, falls back to the level's default vehicle.
        if (GarageConfigDataManager.Instance.Config.CurrentVehicleType != VehicleType.Unknown && System.Enum.IsDefined(typeof(VehicleType), GarageConfigDataManager.Instance.Config.CurrentVehicleType.ToString()))
        {
            HandleCurrentGarageVehicleTypeChanged(GarageConfigDataManager.Instance.Config.CurrentVehicleType); // initialize 
        }
        else
        {
            HandleCurrentGarageVehicleTypeChanged(GameSettings.Instance.levelSettings.VehicleType);
        }
    }

    void HandleCurrentGarageVehicleTypeChanged(VehicleType vehicleType)
    {
		string alias;
		// For example, Car3 shows "FORK LIFT".
		if(aliases.TryGetValue(vehicleType, out alias))
		{
			label.Text = alias;
		}
		else
		{
			label.Text = vehicleType.ToString();
		}
    }

    void OnDestroy()
    {
        // Without this, the event would keep calling into a destroyed component.
        GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged -= HandleCurrentGarageVehicleTypeChanged;
    }
}
