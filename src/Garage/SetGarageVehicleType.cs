/*
 * On button release, after base handling, makes the inspector-set vehicle type the garage config's
 * current type.
 */
namespace Garage
{
    public class SetGarageVehicleType : ButtonCommand
    {
        public VehicleType vehicleType;
        protected override void HandleButtonUp(Button button)
        {
            base.HandleButtonUp(button);

            GarageConfigDataManager.Instance.Config.CurrentVehicleType = vehicleType;
        }
    }
}
