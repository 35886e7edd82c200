/*
 * Builds a level in the scene from stored LevelData read at Levels/<mode>/<level>. For each
 * element path it loads a prefab and instantiates one copy per stored element. Prefabs are cached
 * by path except the vehicle, whose /Car path is swapped for one built from the vehicle type and
 * difficulty in GameSettings. LevelLoadingStarted and LevelLoadingFinished bracket each load, and
 * the data is kept so the vehicle can be rebuilt alone.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ParkingGame.Performance;
using Settings;
using UnityEngine;

namespace ParkingGame.Levels
{
    public class LevelDataManager : DataManagement.BinaryResourcesDataManager
    {
        private static LevelDataManager instance;
        
        private LevelElement vehicleElement;
        
        public static readonly string vehiclePlacementID = "/Car";
        public static readonly string elementsResourcePath = "Prefabs/PerLevel/";
        public static readonly string carFolder = "Vehicles/";
        public static readonly string levelsResourceFolder = "Levels";

        /// <summary>
        /// Prefab components cached per path and never cleared in this class, so each non-vehicle
        /// prefab loads from Resources once.
        /// </summary>
        private Dictionary<string, LevelElement>  elementInstances = new Dictionary<string, LevelElement>();
        private List<LevelElement> currentLevelElements = new List<LevelElement>();
        /// <summary>
        /// Sorted level names per mode, filled on the first GetLevelList call for that mode and not
        /// refreshed after.
        /// </summary>
        private Dictionary<GameMode, string[]> levelListCache = new Dictionary<GameMode, string[]>();
        
        public static LevelDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LevelDataManager();
                }
                return instance;
            }
        }

        public LevelData LastLoadedLevelData { get; set; }

        public LevelSettings LoadLevel(string levelName, GameMode gameMode)
        {
            return LoadLevel(levelName, gameMode, GameSettings.Instance.levelSettings.VehicleType);
        }

        public LevelSettings LoadLevel(string levelName, GameMode gameMode, VehicleType carType)
        {

            return LoadLevel(GetLevelData(levelName, gameMode));
        }

        public LevelSettings LoadLevel(LevelData levelData)
        {
            // A failed load keeps the last loaded level's data, so ReloadVehicle still finds it.
            if (levelData == null)
            {
                return null;
            }
            LastLoadedLevelData = levelData;
            // Raised before the old elements are cleared, so subscribers such as triggers and the
            // persistent state manager reset first.
            OnLevelLoadingStarted();
            currentLevelElements.Clear();
            LevelElementManager.Instance.ClearElements();
            
            Resources.UnloadUnusedAssets();
            
            // Elements are created in dictionary order, one instance per stored entry under its
            // path key.
            foreach (var keyValuePair in levelData.Elements)
            {
                foreach (var element in keyValuePair.Value)
                {
                    LoadLevelElement(element, keyValuePair.Key);
                }
            }

            OnLevelLoadingFinished();

            return levelData.Settings;
        }


        private LevelElement LoadLevelElementInstance(string elementPath)
        {
            LevelElement levelElement;
            // The vehicle prefab is loaded each time and not cached, so a change of vehicle type
            // or difficulty shows on the next load.
            if (IsCarPath(elementPath))
            {
                elementPath = CreateVehiclePath(GameSettings.Instance.levelSettings.VehicleType, GameSettings.Instance.levelSettings.GameDifficulty);

                levelElement = CreateElementInstance(elementPath);
            }
            else if (!elementInstances.TryGetValue(elementPath, out levelElement))
            {
                var instance = CreateElementInstance(elementPath);

                elementInstances[elementPath] = instance;
                levelElement = instance;
            }
            return levelElement;
        }

        private LevelElement LoadLevelElement(LevelElementSerializable element, string elementPath)
        {
            // Skips the element when DevicePerformance.ClassSlowerEqual holds for its stored
            // minimum class; in edit mode every element loads. The value is cast directly, so it
            // must have been stored as a DevicePerformanceClass.
            if (Application.isPlaying && element.ElementParameters != null && element.ElementParameters.ContainsKey(LevelElementParameters.MinimumPerformanceClass))
            {
                var minimumPerformanceClass = (DevicePerformanceClass)element.ElementParameters[LevelElementParameters.MinimumPerformanceClass];
                if (DevicePerformance.Instance.ClassSlowerEqual(minimumPerformanceClass))
                {
                    return null;
                }
            }
            return LoadLevelElement(element, LoadLevelElementInstance(elementPath), elementPath);
        }
        
        private LevelElement LoadLevelElement(LevelElementSerializable element, LevelElement currentElementInstance, string elementPath)
        {
            if (currentElementInstance != null)
            {
                var el = GameObject.Instantiate(currentElementInstance);
                // Copying the prefab's name drops the "(Clone)" suffix Unity adds to instantiated
                // objects.
                el.name = currentElementInstance.name;
                el.ElementSerializable = element;

                el.elementPath = elementPath;
                currentLevelElements.Add(el);
             
                return el;
            }
            else
            {
                Debug.LogWarning("Element instance not found " + elementPath);
            }
            return null;
        }

        public LevelElement LoadLevelElement(string elementPath, GameDifficulty gameDifficulty, VehicleType vehicleType)
        {
            var levelElement = new LevelElementSerializable();
            levelElement.TransformValue = new TransformValue();
            return LoadLevelElement(levelElement, elementPath);
        }

        private LevelElement CreateElementInstance(string elementPath)
        {
            var res = Resources.Load(elementsResourcePath + elementPath);
            if (res != null)
            {
                // Returns the component on the prefab asset itself; callers instantiate it.
                return (res as GameObject).GetComponent<LevelElement>();
            }
            else
            {
                Debug.LogWarning("Element not found at " + elementPath);
            }
            return null;
        }
        
        public LevelElement ReloadVehicle()
        {
            // Needs a level loaded first. Rebuilds from the first stored entry of the first
            // vehicle path, with the current type and difficulty, and returns null if the level
            // has no vehicle path.
            foreach (var path in LastLoadedLevelData.Elements.Keys)
            {
                if (IsCarPath(path))
                {
                    var vehiclePath = CreateVehiclePath(GameSettings.Instance.levelSettings.VehicleType, GameSettings.Instance.levelSettings.GameDifficulty);
                    return LoadLevelElement(LastLoadedLevelData.Elements[path][0],CreateElementInstance(vehiclePath), vehiclePath);
                }
            }
            return null;
        }
        
        public void DestroyVehicle()
        {
            foreach(var element in LevelElementManager.Instance.Elements)
            {
                if (IsCarPath(element.elementPath))
                {
                    DestroyLevelElement(element);
                    return;
                }
            }
        }
        
        private string CreateVehiclePath(VehicleType vehicleType, GameDifficulty gameDifficulty)
        {
            // Example: type T and difficulty D give Vehicles/T/D/Car, which still ends in /Car and
            // so passes IsCarPath for DestroyVehicle.
            return carFolder + vehicleType.ToString() + "/" + gameDifficulty.ToString() + "/Car";
        }
        
        public bool IsCarPath(string elementID)
        {
            return elementID.EndsWith(vehiclePlacementID);
        }

        public void DestroyLevelElement(LevelElement element)
        {
            currentLevelElements.Remove(element);
            GameObject.Destroy(element.gameObject);
        }

        /// <summary>
        /// The empty delegate means raising the event needs no null check.
        /// </summary>
        public event Action LevelLoadingStarted = delegate {};

        private void OnLevelLoadingStarted()
        {
            LevelLoadingStarted();
        }

        public event Action LevelLoadingFinished = delegate {};

        private void OnLevelLoadingFinished()
        {
            LevelLoadingFinished();
        }

        public LevelData GetLevelData(string levelName, GameMode mode)
        {
            return LoadData<LevelData>(CreateDataPath(levelName, mode));
        }

        private string CreateDataPath(string levelName, GameMode gameMode)
        {
            return levelsResourceFolder + "/" + gameMode + "/" + levelName;
        }
        
        public string[] GetLevelList(GameMode gameMode)
        {
            string[] sortedLevels;

            
            if (!levelListCache.TryGetValue(gameMode, out sortedLevels))
            {

                var levelAssets = Resources.LoadAll(levelsResourceFolder + "/" + gameMode.ToString());

                // Uses the default string ordering, so Level10 sorts before Level2.
                sortedLevels = levelAssets.Select(x => x.name).OrderBy(x => x).ToArray();
                levelListCache[gameMode] = sortedLevels;
            }

            return sortedLevels;
        }
    }
}
