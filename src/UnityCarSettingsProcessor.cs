/*
 * Applies a serialized setup string to a car. It adds a temporary Setup component to the car's
 * GameObject, lets it load the data, then removes it at once with DestroyImmediate.
 */
using System.Collections.Generic;

public class UnityCarSettingsProcessor
{
    public List<CarSetting> settings = new List<CarSetting>();
    
    private readonly string defaultSettingsPath = "Assets/CarSettings/";

    public void LoadSetting(string data, CarDynamics carDynamics)
    {
        var carSetup = carDynamics.gameObject.AddComponent<Setup>();
        carSetup.LoadSetup(data);
        UnityEngine.Object.DestroyImmediate(carSetup);
    }

    public class CarSetting
    {
        public string settingName;
        public CarDynamics carDynamics;

        public CarSetting()
        {
            settingName = string.Empty;
        }
    }
}
