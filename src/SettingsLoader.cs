using ParkingGame.Gameplay;

/// <summary>
/// Applies car setup texts to the player's vehicle: one to the car and one to its trailer, the
/// second car body under it.
/// </summary>
public static class SettingsLoader
{
    /// <summary>
    /// Ends the name of a trailer's setup, after the name of its car's setup.
    /// </summary>
    public static readonly string trailerAppendix = "_Trailer";

    public static void LoadCar(string carSettings, string trailerSettings)
    {
        var processor = new UnityCarSettingsProcessor();
        CarDynamics[] bodies = GameManager.Instance.Vehicle.GetComponentsInChildren<CarDynamics>();
        processor.LoadSetting(carSettings, bodies[0]);
        if (trailerSettings != null && bodies.Length > 1)
        {
            processor.LoadSetting(trailerSettings, bodies[1]);
        }
    }
}
