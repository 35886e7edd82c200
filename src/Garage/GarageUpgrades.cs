/*
 * Maps a vehicle's upgrade level to a text resource in a per-vehicle folder and passes its text,
 * plus an optional trailer companion file, to SettingsLoader.LoadCar. The current and maximum
 * levels live in the garage config's per-vehicle parameters. Upgrading and downgrading move the
 * level within 0..max and save the config right away. The level count for a vehicle is the number
 * of matching resources in its folder.
 */
using System.Linq;
using Garage;
using ParkingGame.GameConfiguration;
using UnityEngine;

namespace Garage
{
    public static class GarageUpgrades
    {
        private const string resourcesBasePath = "UnityCarSettingsUpgrades/";
        private const string filename = "upgradeLevel";

       
        /// <summary>
        /// Returns null for levels below 1. Otherwise it zero-pads the level to two digits, so
        /// level 3 gives `&lt;folder&gt;/upgradeLevel03`.
        /// </summary>
        private static string GetResourcesFilePath( VehicleType vehicleType, int level )
        {
            if (level < 1)
            {
                return null;
            }

            return GetResourcesDirectoryPath(vehicleType) + "/" + filename + level.ToString("D2");
        }

        private static string GetResourcesDirectoryPath(VehicleType vehicleType)
        {
            // The folder name is the enum member's name, produced by string concatenation.
            return resourcesBasePath + vehicleType ;
        }

        public static void LoadUpgradedUnityCarSettings(VehicleType vehicleType)
        {
            int upgradeLevel = GarageConfigDataManager.Instance.Config.GetSerializableParameters(vehicleType).upgradeLevel;
            LoadUpgradedUnityCarSettings(vehicleType, upgradeLevel);
        }
        
        public static void LoadUpgradedUnityCarSettings(VehicleType vehicleType, int level)
        {
            // A level of 0 or below loads nothing.
            if (level > 0)
            {
              
                var textAsset = Resources.Load(GetResourcesFilePath(vehicleType, level)) as TextAsset;
                // The trailer file uses the same path with SettingsLoader.trailerAppendix
                // appended. When that file is absent, LoadCar receives null for the trailer text.
                var textAssetTrailer = Resources.Load ( GetResourcesFilePath ( vehicleType, level ) + SettingsLoader.trailerAppendix ) as TextAsset;
                if (textAsset != null)
                {
                    if(textAssetTrailer != null)
                        SettingsLoader.LoadCar(textAsset.text, textAssetTrailer.text );
                    else
                        SettingsLoader.LoadCar(textAsset.text, null );
                }
                else
                {
                    Debug.LogWarning("GarageUpgrade: trying to load settings at path \"" + GetResourcesFilePath(vehicleType, level) + "\" - file is missing");
                }
            }
        }

        public static int GetMaxUpgradeLevelForVehicle(VehicleType vehicleType)
        {
            var objects = Resources.LoadAll(GetResourcesDirectoryPath(vehicleType));
            // Trailer companions are filtered out, so each level is counted once. The sort does
            // not change the count.
            string[] paths = objects.Select(x=>x.name).OrderBy(x=>x).ToArray<string>();
            string[] UnityCarSettingsUpgradesPaths = paths
                .Where(x=>!x.EndsWith(SettingsLoader.trailerAppendix) && x.StartsWith(filename) ).Select(x=>x).ToArray();

            return UnityCarSettingsUpgradesPaths.Length;
        }
        
        public static bool UpgradeVehicle(VehicleType vehicleType)
        {
            GarageVehicleSerializableParameters parameters = GarageConfigDataManager.Instance.Config.GetSerializableParameters(vehicleType);
            
            // Refuses at or above maxUpgradeLevel. A successful change is saved immediately.
            if (parameters.upgradeLevel >= parameters.maxUpgradeLevel)
                return false;
            parameters.upgradeLevel++;
            GarageConfigDataManager.Instance.SaveGarageConfig();
            return true;

        }

        public static bool DowngradeVehicle(VehicleType vehicleType)
        {
            GarageVehicleSerializableParameters parameters = GarageConfigDataManager.Instance.Config.GetSerializableParameters(vehicleType);

            if (parameters.upgradeLevel <= 0)
                return false;
            parameters.upgradeLevel--;
            GarageConfigDataManager.Instance.SaveGarageConfig();
            return true;
        }
    }
}
