/// <summary>
/// The menus that sell items for the game's currency.
/// </summary>
public static class CurrencyMenus
{
    /// <summary>
    /// The vehicle the currency menus were last opened for.
    /// </summary>
    public static VehicleType vehicleType;
}
