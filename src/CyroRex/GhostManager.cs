/*
 * Spawns a replay car and attaches a recorder to the player's vehicle in response to game events,
 * then decides at game end whether the recording is kept. When the vehicle loads, it instantiates
 * a ghost prefab chosen by vehicle type, loads its data through the GhostPlayer and may schedule
 * playback; game start may begin recording and playback. Recorded bytes are written under the
 * persistent data path with a name built from the current level settings and are optionally
 * uploaded. They are read back either from that folder or from Resources, and subscribers learn of
 * loads and saves through two events.
 */
using System;
using CyroRex;
using ParkingGame.Scoring;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using Settings;
using UnityEngine;

namespace CyroRex{
    /// <summary>
    /// Ghost manager. This script is not neccessary. 
    /// It helps to manager UI and loading this plugin.
    /// It also provide some methods to help easy control ghost cars
    /// </summary>
    public class GhostManager : MonoBehaviour
    {
        /// <summary>
        /// Cache filled lazily by the Instance getter from a scene search.
        /// </summary>
        static GhostManager _instance;
        /// <summary>
        /// Created only in HandleVehicleLoaded when recording is requested; HandleGameStarted and
        /// HandleGameFinished act on it.
        /// </summary>
        GhostRecorder currentGhostRecorder = null;

        public bool recordGhost = false;

        public bool recordOnStart = false;
        public bool playOnStart = false;
        public bool saveOnGameFinish = false;
        public bool loadGhostAssetOnStart = false;

        /// <summary>
        /// Combined with a VehicleType name to form a Resources path, such as this prefix followed
        /// by the enum member's name.
        /// </summary>
        private string ghostPrefabPrefix = "Ghosts/Ghost_";

        /// <summary>
        /// Chooses the longer file name that also carries difficulty and vehicle type; see
        /// filename.
        /// </summary>
        public bool includeLvlSpecificData = true;

        public float ghostSpeed = 1;

        public static GhostManager Instance
        {
            get
            {
                // The scene is searched only while the cache compares equal to null, which in
                // Unity also covers a destroyed instance, so a replaced manager is found again.
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(GhostManager)) as GhostManager;
                }

                return _instance;
            }
        }
        GhostPlayer _ghostCar;
        public GhostPlayer ghostCar {
            get {
                return _ghostCar;
            }
        }

        /// <summary>
        /// Set to true in OnGhostLoaded and never set back to false in this class.
        /// </summary>
        public bool IsLoaded { get; private set; }

        void Awake()
        {
            GameManager.Instance.GameStarted += HandleGameStarted;
            GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;

            // When an end-game animation exists, game end is handled on its finish or cancel
            // instead of on GameFinished, so saving waits for the animation.
            if (GameManager.Instance.EndGameAnimation != null) {
                GameManager.Instance.EndGameAnimation.AnimationFinished += HandleGameFinished;
                GameManager.Instance.EndGameAnimation.AnimationCanceled += HandleGameFinished;
            } else {
                GameManager.Instance.GameFinished += HandleGameFinished;
            }
        }

        void OnDestroy() {
            // Removes every handler that Awake or Save may have added. GameFinished is removed in
            // both branches, and removing a handler that was never added has no effect.
            ServerConnect.FailedWhenConnectingWithServer -= HandleFailedWhenConnectingWithServer;
            if (GameManager.Instance) {
                GameManager.Instance.GameStarted -= HandleGameStarted;
                GameManager.Instance.GameFinished -= HandleGameFinished;
                GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;

                if (GameManager.Instance.EndGameAnimation != null) {
                    GameManager.Instance.EndGameAnimation.AnimationFinished -= HandleGameFinished;
                    GameManager.Instance.EndGameAnimation.AnimationCanceled -= HandleGameFinished;
                }
            }
        }

        void HandleVehicleLoaded () {
            // A GhostLevelElement anywhere in the scene, or loadGhostAssetOnStart, is what
            // triggers spawning a ghost.
            GhostLevelElement gle = FindObjectOfType(typeof(GhostLevelElement)) as GhostLevelElement;

            GameObject ghostInstance = null;
            if (gle || loadGhostAssetOnStart){
                try{
                    // A missing prefab makes Instantiate throw. The catch below turns that into a
                    // warning, so the recorder setup that follows still runs.
                    var t = GameManager.Instance.Vehicle.transform;
                    if(gle != null)
                    {
                        // With a level element present, the prefab keeps its own authored
                        // position.
                        ghostInstance = Instantiate(Resources.Load(ghostPrefabPrefix + GameSettings.Instance.levelSettings.VehicleType.ToString())) as GameObject;
                    }
                    // Otherwise, or if the first attempt produced nothing, the ghost is placed at
                    // the vehicle's current position and rotation.
                    if (ghostInstance == null)
                    {
                        ghostInstance = Instantiate(Resources.Load(ghostPrefabPrefix + GameSettings.Instance.levelSettings.VehicleType.ToString()), t.position, t.rotation) as GameObject;
                    }
                }
                catch (Exception e) {
                    Debug.LogWarning("GHOST ASSET NOT FOUND!!! " + e);
                }           
            }

            // A recorder is added to the vehicle's own GameObject when the level element asks for
            // recording or either manager flag is on.
            if ((gle != null && gle.recordGhostData) || recordOnStart || recordGhost)
            {
                currentGhostRecorder = GameManager.Instance.Vehicle.gameObject.AddComponent<GhostRecorder>();
            }

            if (ghostInstance != null) {
                
                // The previous ghost is destroyed so that _ghostCar tracks only the new instance.
                if (ghostCar) {
                    DestroyCurrentGhost();
                }

                _ghostCar = ghostInstance.GetComponentInChildren<GhostPlayer>();
                // GhostLoaded fires before LoadGhostDataFile runs, so handlers see the GhostPlayer
                // before its data is loaded.
                OnGhostLoaded();

                _ghostCar.LoadGhostDataFile();
                // A positive delay from the level element schedules playback. PlayGhost still does
                // nothing when playOnStart is set, which leaves playback to HandleGameStarted.
                if(gle != null && gle.delayStart > 0)
                {
                    PlayGhost(gle.delayStart);
                }
            }
        }

        private void HandleGameFinished () {
            // Keeps a recording only if it is at least as good as the stored best. On success, it
            // is saved when no best time exists (TimeBest <= 0) or when elapsed plus penalty time
            // does not exceed the best. For example, a best of 60 with 55 elapsed and a penalty of
            // 3 gives 58, which is saved, while a total of 62 is cancelled. On failure, it is
            // saved only when no best time exists yet.
            if ( saveOnGameFinish) {
                LevelScoreData levelScoreData = GameManager.Instance.CurrentScoreData;
                if (GameManager.Instance.GameResult == GameResult.Success) {
                    if (levelScoreData.TimeBest <= 0 || levelScoreData.TimeBest >= GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime ) {
                        currentGhostRecorder.Save();
                    } else {
                        currentGhostRecorder.Cancel();
                    }
                } else {
                    //fail
                    if(levelScoreData.TimeBest <= 0){
                        currentGhostRecorder.Save();
                    }
                }
            }
        }

        private void HandleGameStarted () {
            // Recording starts here only with recordOnStart. A recorder created because of
            // recordGhost or the level element is not started by this method.
            if (currentGhostRecorder && recordOnStart){
                currentGhostRecorder.Record();
            }

            if (ghostCar && playOnStart) {
                ghostCar.Play();
            }
        }

        public void PlayGhost () {
            PlayGhost(0);
        }

        public void PlayGhost (float delay) {
            // Calls Play on the GhostPlayer through Invoke after delay seconds. It does so only
            // when the ghost is idle and playOnStart is off, so a call made while the ghost is not
            // idle has no effect.
            if (!playOnStart && ghostCar && ghostCar.state == GhostPlayer.State.idle) {
                ghostCar.Invoke("Play", delay);
            }
        }

        private static string docsPath {
            // Folder under the persistent data path; Save creates it on first use.
            get { return Application.persistentDataPath + "/Ghosts/"; }
        }

		private string filename
		{
			get
			{
                // The name is built from the current level settings with a fixed Normal
                // difficulty. For example, mode M, vehicle V and level L give ghost_Normal_M_V_L,
                // or ghost_M_L without level-specific data. Save and both branches of LoadFromFile
                // use this name.
                if (includeLvlSpecificData)
                {
                    return "ghost_" + GameDifficulty.Normal + "_" + GameSettings.Instance.levelSettings.GameMode + "_" + GameSettings.Instance.levelSettings.VehicleType + "_" + GameSettings.Instance.levelSettings.LevelName;
                }

                return "ghost_" + GameSettings.Instance.levelSettings.GameMode + "_" + GameSettings.Instance.levelSettings.LevelName;
			}
		}

		/// <summary>
		/// Save the specified dataToSave in a file.
		/// </summary>
		/// <param name="dataToSave">Data to save.</param>
		public void Save (byte[] dataToSave,string fileExtension,bool saveOnServer)
        {
            Debug.Log(docsPath + filename + fileExtension);
            // WriteAllBytes overwrites any earlier file of the same name, so each name holds one
            // ghost at a time.
            if (!System.IO.Directory.Exists(docsPath)) {
                System.IO.Directory.CreateDirectory(docsPath);
            }
            System.IO.File.WriteAllBytes(docsPath + filename + fileExtension, dataToSave);            

            if (saveOnServer) {
                // Subscribed once however many saves upload; OnDestroy removes the handler.
                ServerConnect.FailedWhenConnectingWithServer -= HandleFailedWhenConnectingWithServer;
                ServerConnect.FailedWhenConnectingWithServer += HandleFailedWhenConnectingWithServer;
                // UploadFile receives only the path parts and not the bytes, so the file has to be
                // written before this call.
                ServerConnect.UploadFile(docsPath, filename, fileExtension, "application/bin");
            }
            OnGhostSaved();
            Debug.Log("=-->FILE SAVED<--=");
        }

        private void HandleFailedWhenConnectingWithServer(string error) {
            Debug.LogWarning("Error while uploading data " + error);
        }

        /// <summary>
        /// Loads the ghost data from file.
        /// </summary>
        /// <returns>The ghost data from file.</returns>
        public byte[] LoadFromFile (string fileExtension) {

            GhostLevelElement gle = FindObjectOfType(typeof(GhostLevelElement)) as GhostLevelElement;

            // Resources assets are looked up without the extension, because Resources.Load paths
            // omit it, while disk files append fileExtension. Both branches return null when
            // nothing is found.
            if ((gle != null && gle.loadGhostFileFromResources) || loadGhostAssetOnStart){
                TextAsset ghostAsset = Resources.Load("Ghosts/GhostsFiles/" + filename) as TextAsset;
                if(ghostAsset != null)
                {
                    return ghostAsset.bytes;
                }
                else
                {
                    Debug.Log("File: " + "Ghosts/GhostsFiles/" + filename + " not exist!");
                    return null;
                }
            }
            else
            {
                if (!System.IO.File.Exists(docsPath + filename + fileExtension))
                {
                    Debug.Log("File: " + docsPath + filename + fileExtension + " not exist!");
                    return null;
                }
                return System.IO.File.ReadAllBytes(docsPath + filename + fileExtension);
            }
        }
        
        /// <summary>
        /// Load the ghost from a record table.
        /// </summary>
        /// <param name="recordsTable">Records table.</param>
        public void LoadGhost (VehicleType vehicleType, GhostRecordsTable recordsTable) {
            // The old ghost is destroyed before the prefab is checked, so a missing prefab leaves
            // no ghost at all.
            DestroyCurrentGhost();
            
            string prefabPath = string.Concat(ghostPrefabPrefix,vehicleType.ToString());
            UnityEngine.Object ghostPrefab = Resources.Load(prefabPath);
            if (ghostPrefab != null) {
                GameObject instance = Instantiate(ghostPrefab) as GameObject;
                GhostPlayer playerInstance = instance.GetComponentInChildren<GhostPlayer>();                
                // Data comes from the passed table rather than from a file, and GhostLoaded is not
                // raised on this path.
                playerInstance.LoadGhostData(recordsTable);              
                _ghostCar = playerInstance;
            }
            else
            {
                Debug.LogWarning("Unable to load ghost for " + vehicleType);
            }
        }

        //can be used to destroy current ghost
        public void DestroyCurrentGhost () {
            if (_ghostCar != null){
                // GhostPlayer may sit on a child of the prefab, since it was found with
                // GetComponentInChildren, so its direct parent is destroyed to remove the whole
                // instance. Destroy is deferred, and once the object is gone _ghostCar compares
                // equal to null.
                GameObject ghostRoot = (_ghostCar.transform.parent != null) ? _ghostCar.transform.parent.gameObject : _ghostCar.gameObject;
                Destroy(ghostRoot);
            }
        }

        /// <summary>
        /// Gets the current saved data.
        /// </summary>
        /// <returns>The ghost saved data.</returns>
        public GhostRecordsTable GetRecordedGhost () {
            // Returns null when no recorder was created for the current vehicle.
            if (currentGhostRecorder != null){
                return currentGhostRecorder.GetGhostSavedData();
            }
            return null;
        }

        public event Action GhostSaved;
        private void OnGhostSaved () {
            if (GhostSaved != null) {
                GhostSaved();
            }
        }

        public event Action GhostLoaded;
        private void OnGhostLoaded () {
            // IsLoaded is set before notifying so that handlers can already read it.
            IsLoaded = true;
            if (GhostLoaded != null) {
                GhostLoaded();
            }
        }
    }
}
