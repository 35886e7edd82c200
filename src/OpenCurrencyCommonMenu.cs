/// <summary>
/// Opens the currency menu for a vehicle.
/// </summary>
public class OpenCurrencyCommonMenu : ButtonCommand
{
    public string menuName = "CurrencyCommon";
    public VehicleType vehicleType;

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);
        CurrencyMenus.vehicleType = vehicleType;
        MenuManager.Instance.OpenMenu(menuName, true);
    }
}
