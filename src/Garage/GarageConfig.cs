using System;
using System.Collections.Generic;

namespace Garage
{
    /// <summary>
    /// The vehicle chosen in the garage and the settings each vehicle keeps.
    /// </summary>
    public class GarageConfig
    {
        private VehicleType currentVehicleType = VehicleType.Unknown;

        /// <summary>
        /// Raised whenever CurrentVehicleType is set.
        /// </summary>
        public event Action<VehicleType> CurrentGarageVehicleTypeChanged = delegate { };

        /// <summary>
        /// Unknown until a vehicle has been chosen.
        /// </summary>
        public VehicleType CurrentVehicleType
        {
            get { return currentVehicleType; }
            set
            {
                currentVehicleType = value;
                CurrentGarageVehicleTypeChanged(value);
            }
        }

        public Dictionary<VehicleType, GarageVehicleSerializableParameters> VehicleParameters { get; set; }

        /// <summary>
        /// The vehicle's stored settings, made on first use; its maximum upgrade level is the number
        /// of upgrade setups shipped for it.
        /// </summary>
        public GarageVehicleSerializableParameters GetSerializableParameters(VehicleType vehicleType)
        {
            GarageVehicleSerializableParameters parameters;
            if (!VehicleParameters.TryGetValue(vehicleType, out parameters))
            {
                parameters = VehicleParameters[vehicleType] = new GarageVehicleSerializableParameters();
            }
            parameters.maxUpgradeLevel = GarageUpgrades.GetMaxUpgradeLevelForVehicle(vehicleType);
            return parameters;
        }
    }

    public class GarageVehicleSerializableParameters
    {
        public int upgradeLevel;
        public int maxUpgradeLevel;
        public int currentColorID;
    }
}
