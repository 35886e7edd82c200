/*
 * Runs a tailing mission in which the player must keep a recorded ghost car within a distance band
 * until its playback ends. When GhostManager reports a loaded ghost and the level is not recording
 * one, the ghost becomes followedVehicle, is marked as a radar target and the FollowIndicator bar
 * is set up. Each Update while the game is playing or waiting for the player, the distance to the
 * player's vehicle is mapped onto that bar. FollowIndicator reports bracket changes and timer
 * expiry back here, and these warn or fail depending on gameFinishType. Success comes only from
 * playback ending inside the JustRight bracket, which CanEndGame then passes to the base monitor.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ParkingGame.Gameplay;
using CyroRex;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Follow vehicle.
	/// </summary>
    public class FollowVehicleFinish : GameFinishMonitor
    {
        public int trafficGroupID;
        /// <summary>
        /// Distances are in world units. The bar maps minDistance to progress 1 and maxDistance to
        /// 0, and the two warning distances mark the edges of the safe inner zone.
        /// </summary>
        public float minDistance = 5.0f;
        public float minDistanceWarning = 10.0f;
        public float maxDistanceWarning = 20.0f;
        public float maxDistance = 30.0f;
        /// <summary>
        /// This value is only loaded and saved here.
        /// </summary>
        public float lostVisibilityTimer = 10.0f;
		/// <summary>
		/// Seconds given to the distance countdown when WaitWhenOutOfBounds lets the player leave
		/// the band for a while.
		/// </summary>
		public float warningZoneTimer = 7.5f;

		public GameFinishType gameFinishType = GameFinishType.WaitWhenOutOfBounds;

		/// <summary>
		/// EndWhenOutOfBounds fails at once on leaving the band, while WaitWhenOutOfBounds shows a
		/// warning and starts a countdown.
		/// </summary>
		public enum GameFinishType { 
			EndWhenOutOfBounds,
			WaitWhenOutOfBounds,
		}

        GhostPlayer followedVehicle;

        bool isGameOver;
        
        /// <summary>
        /// Straight-line distance between the player's vehicle and the ghost, refreshed each Update
        /// while following.
        /// </summary>
        float currentDistance;

        string messageGotTooClose = "Too close, they spotted you!";
        string messageGotTooFar = "Too far. They got away!!!";

		string messageGettingTooClose = "You're getting too close";
		string messageGettingTooFar = "You're getting too far";

        protected override void Awake ()
        {
            // The base Awake guards on play mode itself, so only the subscriptions below need this
            // check.
            base.Awake ();
            
            if (Application.isPlaying)
            {
                GhostManager.Instance.GhostLoaded += HandleGhostLoaded;
                
                GameManager.Instance.GameFinished += HandleGameFinished;
                GameManager.Instance.GameRestart += HandleGameRestart;
            
				// If FollowIndicator does not exist yet at Awake, its bracket and timer events
				// never reach this object, because nothing subscribes later.
				if (FollowIndicator.Instance != null) {
					FollowIndicator.Instance.WarningDistanceChanged += HandleWarningDistanceChanged;
					FollowIndicator.Instance.DistanceTimePassed += HandleDistanceTimePassed;
				}
            }
        }
        
        protected override void OnDestroy ()
        {
            if (Application.isPlaying)
            {
                base.OnDestroy ();
                
                if (GhostManager.Instance != null)
                {
                    GhostManager.Instance.GhostLoaded -= HandleGhostLoaded;
                }
			
                if (followedVehicle != null)
                {
                    followedVehicle.PlaybackEnded -= HandlePlaybackEnded;
                }
			
                if (FollowIndicator.Instance != null)
                {
                    FollowIndicator.Instance.WarningDistanceChanged -= HandleWarningDistanceChanged;
					FollowIndicator.Instance.DistanceTimePassed -= HandleDistanceTimePassed;
                }
                
                if (GameManager.Instance != null)
                {
                    GameManager.Instance.GameFinished -= HandleGameFinished;
                    GameManager.Instance.GameRestart -= HandleGameRestart;
                }
            }
        }

        protected override void Update ()
        {
            // base.Update, which decides the level end, runs only while a ghost is being followed.
            if (Application.isPlaying && followedVehicle != null)
            {
                base.Update ();
			
                if (FollowStarted ())
                {
                    // The indicator is shown the first time following is active rather than at
                    // load.
                    if (!FollowIndicator.Instance.IsEnabled)
                    {
                        FollowIndicator.Instance.ShowIndicator ();
                    }
				
                    currentDistance = Vector3.Distance (GameManager.Instance.Vehicle.transform.position, followedVehicle.transform.position);
				
                    SetIndicator ();
                }
            }
        }
		
        protected override void ElementParametersLoaded ()
        {
            base.ElementParametersLoaded ();
            
            if (elementParameters != null)
            {
                // Required keys are cast directly, so a missing key or a value boxed as another
                // type throws. The last two keys are optional and keep the field defaults when
                // absent, so data saved without them still loads.
                trafficGroupID = (int)elementParameters ["trafficGroupID"];
                minDistance = (float)elementParameters ["minDistance"];
                minDistanceWarning = (float)elementParameters ["minDistanceWarning"];
                maxDistance = (float)elementParameters ["maxDistance"];
                maxDistanceWarning = (float)elementParameters ["maxDistanceWarning"];
                lostVisibilityTimer = (float)elementParameters ["lostVisibilityTimer"];

				object value;

				elementParameters.TryGetValue ("warningZoneTimer", out value);
				if (value != null) {
					warningZoneTimer = (float)value;
				}
				elementParameters.TryGetValue ("gameFinishType", out value);
				if (value != null) {
					gameFinishType = (GameFinishType)value;
				}
            }
        }


        protected override void ElementParametersSaving ()
        {
            base.ElementParametersSaving ();
        
            if (elementParameters == null)
            {
                // Creates the dictionary on first save so the writes below always have a target.
                elementParameters = new Dictionary<object, object> ();
            }
            
            elementParameters ["trafficGroupID"] = trafficGroupID;
            elementParameters ["minDistance"] = minDistance;
            elementParameters ["minDistanceWarning"] = minDistanceWarning;
            elementParameters ["maxDistance"] = maxDistance;
            elementParameters ["maxDistanceWarning"] = maxDistanceWarning;
            elementParameters ["lostVisibilityTimer"] = lostVisibilityTimer;
			elementParameters ["warningZoneTimer"] = warningZoneTimer;
			elementParameters ["gameFinishType"] = gameFinishType;
        }

        bool FollowStarted ()
        {
			// Following counts only while the ghost component is enabled and the game is Playing
			// or WaitingForPlayer. Any other state stops distance updates and bracket reactions.
			return followedVehicle != null && followedVehicle.enabled &&
                (GameManager.Instance.GameState == GameState.Playing || GameManager.Instance.GameState == GameState.WaitingForPlayer);
        }

        void HandleGhostLoaded ()
        {
			GhostLevelElement ghost = GameObject.FindObjectOfType (typeof(GhostLevelElement)) as GhostLevelElement;
			if (ghost == null || ghost.recordGhostData) {
				// do not start following if we are teaching the player, or the ghost is not there
				return;
			}
			// Reset on each ghost load so an earlier success does not carry into this run.
			isGameOver = false;
			
            if (GhostManager.Instance.ghostCar != null)
            {
                followedVehicle = GhostManager.Instance.ghostCar;
				
                followedVehicle.PlaybackEnded += HandlePlaybackEnded;


				// Reuses an existing radar marker on the ghost or adds one, then forces it to show
				// as a moving target.
				MRObjectDetectedOnRadar radarObject = followedVehicle.GetComponent<MRObjectDetectedOnRadar> ();
				if (radarObject == null) {
					radarObject = followedVehicle.gameObject.AddComponent<MRObjectDetectedOnRadar> ();
				}
				radarObject.objectType = Radar3DObjectType.TARGET;
				radarObject.alwaysShowOnRadar = true;
				radarObject.updateRadarPosition = true;

				InitIndicators ();
            }
            else
            {
                Debug.Log("Ghost Car is NULL!");
            }
        }
        
        void HandlePlaybackEnded()
        {
            // Unsubscribes first, so a second PlaybackEnded from the same ghost is ignored.
            followedVehicle.PlaybackEnded -= HandlePlaybackEnded;
            
            // The bracket at the moment playback stops decides the outcome. JustRight sets
            // isGameOver, which the base monitor turns into EndGame on its next Update; any other
            // bracket shows the matching message and plays the failure animation.
            if(FollowIndicator.Instance.distance == FollowIndicator.DistanceBracket.JustRight)
            {
                isGameOver = true;
            }
            else
            {
				if (FollowIndicator.Instance.distance == FollowIndicator.DistanceBracket.TooClose) {
					MessageDisplayManager.Instance.DisplayMessage (messageGotTooClose);
				} else {
					MessageDisplayManager.Instance.DisplayMessage (messageGotTooFar);
                }
                GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
            }
        }
        
        /// <summary>
        /// Warning bounds are mapped onto the bar's 0 to 1 progress, as SetIndicator maps the
        /// distance. Example: min 5, warnings 10 and 20, max 30 give 0.4 and 0.8.
        /// </summary>
        void InitIndicators ()
        {
			// Progress falls as distance grows, so the far warning gives the lower of the two
			// values.
			float maxWarningProgress = 1.0f - (maxDistanceWarning - minDistance) / (maxDistance - minDistance);
			float minWarningProgress = 1.0f - (minDistanceWarning - minDistance) / (maxDistance - minDistance);
			FollowIndicator.Instance.barProgress.colorZones [0].changeValue = maxWarningProgress;
			FollowIndicator.Instance.barProgress.colorZones [1].changeValue = minWarningProgress;

			FollowIndicator.Instance.barProgress.InitColorZones ();

			// Lifts the on-screen car marker by the ghost's full bounds height, in both the cab
			// and the outside camera.
			Bounds bound = Util.CalculateObjectBounds (followedVehicle.gameObject);
			FollowIndicator.Instance.carIndicator.worldTarget = followedVehicle.transform;
			FollowIndicator.Instance.carIndicator.targetOffsetCabCam = bound.size.y * Vector3.up;
			FollowIndicator.Instance.carIndicator.targetOffsetOutsideCam = bound.size.y * Vector3.up;
        }

        void SetIndicator ()
        {
            // Example with the defaults: at 12.5 units, 1 - 7.5/25 = 0.7. The value goes above 1
            // when closer than minDistance and below 0 beyond maxDistance, since nothing clamps it
            // here.
            FollowIndicator.Instance.Progress = 1.0f - (currentDistance - minDistance) / (maxDistance - minDistance);
        }

        void HandleTimePassed ()
        {
            FollowIndicator.Instance.VisibilityTimePassed -= HandleTimePassed;
        
            GameManager.Instance.PlayEndGameAnimation (GameResult.Failed);
        }

        void HandleGameRestart ()
        {
            ResetVehicle ();
        }
        
        void HandleGameFinished ()
        {        
            ResetVehicle ();
        }

        void ResetVehicle ()
        {
            // Drops the ghost on finish or restart; Update then stops until a new ghost is loaded.
            if (followedVehicle != null)
            {
                followedVehicle.PlaybackEnded -= HandlePlaybackEnded;
                followedVehicle = null;
            }
        }

		void HandleWarningDistanceChanged (FollowIndicator.DistanceBracket distanceState)
        {
            Debug.Log ("WARNING DISTANCE CHANGE " + FollowStarted () +" distanceState = "+distanceState);
            if (followedVehicle != null)
            {
                Debug.Log (GameManager.Instance.GameState + ":" + followedVehicle.enabled);
            }
            
            // Bracket changes reported before following starts, or after the ghost is dropped, are
            // ignored.
            if (FollowStarted ())
            {
                switch (distanceState)
                {
                case FollowIndicator.DistanceBracket.JustRight:
                    // Back inside the band, any running countdown is hidden.
                    FollowIndicator.Instance.HideDistanceTimer ();
                    break;
                case FollowIndicator.DistanceBracket.TooClose:
					// EndWhenOutOfBounds fails with the final message, while WaitWhenOutOfBounds
					// warns and starts a countdown of warningZoneTimer seconds that
					// HandleDistanceTimePassed resolves.
					switch (gameFinishType) {
					case GameFinishType.EndWhenOutOfBounds:
						MessageDisplayManager.Instance.DisplayMessage (messageGotTooClose);
						GameManager.Instance.PlayEndGameAnimation (GameResult.Failed);
						break;
					case GameFinishType.WaitWhenOutOfBounds:
						MessageDisplayManager.Instance.DisplayMessage (messageGettingTooClose);
						FollowIndicator.Instance.ShowDistanceTimer(warningZoneTimer);
						break;
					}
                    break;
                case FollowIndicator.DistanceBracket.TooFar:
					// Mirrors the too-close case, using the too-far messages.
					switch (gameFinishType) {
					case GameFinishType.EndWhenOutOfBounds:
						MessageDisplayManager.Instance.DisplayMessage (messageGotTooFar);
						GameManager.Instance.PlayEndGameAnimation (GameResult.Failed);
						break;
					case GameFinishType.WaitWhenOutOfBounds:
						MessageDisplayManager.Instance.DisplayMessage (messageGettingTooFar);
						FollowIndicator.Instance.ShowDistanceTimer(warningZoneTimer);
						break;
					}
                    break;
                }
            }
        }

		private void DistanceWrongAction() {
			switch (gameFinishType) {
			case GameFinishType.EndWhenOutOfBounds:
				MessageDisplayManager.Instance.DisplayMessage (messageGotTooClose);
				GameManager.Instance.PlayEndGameAnimation (GameResult.Failed);
				break;
			case GameFinishType.WaitWhenOutOfBounds:
				FollowIndicator.Instance.ShowDistanceTimer(warningZoneTimer);
				break;
			}
		}

		void HandleDistanceTimePassed ()
		{
			// An expired countdown always fails the level; bar zone 0 is reported as too far and
			// any other zone as too close.
			if (FollowIndicator.Instance.barProgress.zone == 0) {
				MessageDisplayManager.Instance.DisplayMessage ("You got too far!");
				GameManager.Instance.PlayEndGameAnimation (GameResult.Failed);
			} else {
				MessageDisplayManager.Instance.DisplayMessage ("You got too close!");
				GameManager.Instance.PlayEndGameAnimation (GameResult.Failed);
			}
		}

        protected override bool CanEndGame ()
        {
            // Only HandlePlaybackEnded sets this, so failures never pass through CanEndGame and go
            // through the end-game animation instead.
            return isGameOver;
        }
    }
}
