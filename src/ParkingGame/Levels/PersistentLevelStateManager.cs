/*
 * Keeps per-level state of registered objects across plays in a file per level and mode under the
 * data path. Objects register, get their stored state back by GUID, and report changes into an
 * in-memory list. The list is written out when the pause menu opens in the game scene, when the
 * game finishes and when it restarts. A level load discards the list, so the next registration
 * reads the file again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using ParkingGame.Gameplay;
using Settings;
using UnityEngine;

namespace ParkingGame.Levels
{
    public class PersistentLevelStateManager
    {
        private static PersistentLevelStateManager instance;
        private readonly string scorePath = "LevelState/";
        private readonly string fileExtension = ".txt";

        /// <summary>
        /// Subscribes to the menu and the level manager at once, but to GameManager events only
        /// once a GameManager exists, either now or through InstanceInit.
        /// </summary>
        private PersistentLevelStateManager()
        {
            PersistentObjects = new List<IPersistentLevelObject>();
            GameManager.InstanceInit += HandleInstanceInit;
            MenuManager.Instance.MenuOpened += HandleMenuOpened;
            // Clears without saving, so only the saves at pause, finish and restart reach the
            // file.
            LevelDataManager.Instance.LevelLoadingStarted += () => ObjectsLevelState = null;
            if (GameManager.Instance != null)
            {
                HandleInstanceInit();
            }
        }

        public static PersistentLevelStateManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PersistentLevelStateManager();
                }
                return instance;
            }
        }

        public List<IPersistentLevelObject> PersistentObjects { get; private set; }

        private PersistentLevelState ObjectsLevelState { get; set; }
        
        private void HandleMenuOpened(MenuWindow menu)
        {
            // Saves only for the menu named PauseMenu while the game scene is current.
            if (menu.name == "PauseMenu" && UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
            {
                SaveCurrentLevelPickupState();
            }
        }

        private void HandleInstanceInit()
        {
            GameManager.Instance.GameFinished += HandleGameFinished;
            GameManager.Instance.GameRestart += HandleGameRestart;
        }

        private void HandleGameRestart()
        {
            SaveCurrentLevelPickupState();
        }

        private void HandleGameFinished()
        {
            SaveCurrentLevelPickupState();
        }

        public object GetObjectState(string persistentObjectGUID)
        {
            var persistentObjectState = ObjectsLevelState.ObjectsState.FirstOrDefault(x => x.ObjectGUID == persistentObjectGUID);
            return persistentObjectState.ObjectState;
        }
        
        /// <summary>
        /// The level state is loaded lazily on the first registration after a level starts
        /// loading, for the level and mode GameSettings names at that moment.
        /// </summary>
        public void RegisterClient(IPersistentLevelObject persistentObject)
        {
            PersistentObjects.Add(persistentObject);
            if (ObjectsLevelState == null)
            {
                ObjectsLevelState = LoadCurrentLevelPickupState();
            }

            // A GUID seen for the first time gets a new entry with null state, so the object
            // receives null and later changes have an entry to update.
            var persistentObjectState = ObjectsLevelState.ObjectsState.FirstOrDefault(x => x.ObjectGUID == persistentObject.ElementGUID);
            if (persistentObjectState == null)
            {
                persistentObjectState = new PersistentObjectState
                {
                    ObjectGUID = persistentObject.ElementGUID,
                    ObjectState = null
                };
                ObjectsLevelState.ObjectsState.Add(persistentObjectState);
            }
            persistentObject.SetObjectState(persistentObjectState.ObjectState);
            persistentObject.StateChanged += HandleStateChange;
        }

        public void RemoveClient(IPersistentLevelObject persistentObject)
        {
            PersistentObjects.Remove(persistentObject);
            persistentObject.StateChanged -= HandleStateChange;
        }

        private void HandleStateChange(IPersistentLevelObject persistentObject, object state)
        {
            // Updates the entry RegisterClient created for this GUID; the change reaches disk only
            // at the next save.
            PersistentObjectState persistentObjectState = ObjectsLevelState.ObjectsState.FirstOrDefault(x => x.ObjectGUID == persistentObject.ElementGUID);
            persistentObjectState.ObjectState = state;
        }

        private PersistentLevelState LoadCurrentLevelPickupState()
        {
            return LoadLevelState(GameSettings.Instance.levelSettings.LevelName, GameSettings.Instance.levelSettings.GameMode);
        }

        private void SaveCurrentLevelPickupState()
        {
            SaveLevelState(ObjectsLevelState, GameSettings.Instance.levelSettings.LevelName, GameSettings.Instance.levelSettings.GameMode);
        }

        private PersistentLevelState LoadLevelState(string levelName, GameMode gameMode)
        {
            CreatePathIfNotExists();
            var path = CreateScoreFilePath(levelName, gameMode);
            PersistentLevelState state = null;
            if (File.Exists(path))
            {
                var data = File.ReadAllBytes(path);
                state = Serializer.Deserialize<PersistentLevelState>(data);
            }
            // A missing file or a null deserialize result gives an empty state with an empty list.
            if(state == null)
            {
                state = new PersistentLevelState();
                state.ObjectsState = new List<PersistentObjectState>();
            }

            return state;
        }

        private void SaveLevelState(PersistentLevelState state, string levelName, GameMode gameMode)
        {
            var data = Serializer.Serialize(state);
            File.WriteAllBytes(CreateScoreFilePath(levelName, gameMode), data);
        }

        private void CreatePathIfNotExists()
        {
            IOUtils.CreateDirectoryInDataPath(scorePath);
        }

        private string CreateScoreFilePath(string levelName, GameMode gameMode)
        {
            // Example: level L1 in mode M gives DataPath + "LevelState/L1_M.txt".
            return IOUtils.DataPath + scorePath + levelName + "_" + gameMode + fileExtension;
        }
    }

    [Serializable]
    public class PersistentLevelState
    {
        public List<PersistentObjectState> ObjectsState { get; set; }
    }

    [Serializable]
    public class PersistentObjectState
    {
        public string ObjectGUID { get; set; }
        
        /// <summary>
        /// Untyped, so each object's state must be a value Serializer can round-trip.
        /// </summary>
        public object ObjectState { get; set; }
    }
}
