/*
 * Runs a signalled four-way crossing. It cycles the light states on a shared timer, switches the
 * light renderers to match, and tracks AI cars per side and per incoming lane as either queued or
 * inside the crossing. Awake caches the renderers and Start builds the per-lane lists from the
 * sorted incoming groups; Start must run before the lights or queues are used. Each frame
 * UpdateCrossing may release queued cars when their pair of sides turns green. Cars call
 * IsCrossroadFree to enter or be queued, and call the Remove methods when leaving. A vehicle load
 * or a return to recording empties the lists, and a return to recording rebuilds them from the
 * active cars.
 */
using UnityEngine;
using System.Collections.Generic;
using ParkingGame.Gameplay;
using System;

namespace ParkingGame.Traffic_v2
{
	[RequireComponent (typeof(BoxCollider))]
	public class TrafficCrossing : MonoBehaviour 
	{
		/// <summary>
		/// The numeric values are what lightsStates stores, so they must stay stable.
		/// </summary>
		public enum LightState
		{
			Red = 0,
			Green = 1,
			Yellow = 2,
			YellowAndRed = 3
		}

		#region Inspector variables

		public Color gizmoColor;

		public bool allowGPSPathTurnAround;

		[Space]
		public Vector2 connectionRange = new Vector2 (10f, 10f);

		public float curvePointMultipler = 1f;

		public PavementConnectionType pavementConnectionType;

		#endregion

		#region Scene Components

		/// <summary>
		/// One inner list per CacheLights call, in the order bottom, right, top, left;
		/// UpdateLightObjects pairs entry i with lightsStates[i].
		/// </summary>
		List<List<Renderer>> _redLights = new List<List<Renderer>>();
		List<List<Renderer>> _yellowLights = new List<List<Renderer>>();
		List<List<Renderer>> _greenLights = new List<List<Renderer>>();

		[HideInInspector]
		public Transform bottomLights;
		[HideInInspector]
		public Transform rightLights;
		[HideInInspector]
		public Transform topLights;
		[HideInInspector]
		public Transform leftLights;

		/// <summary>
		/// Raw flag set on the object; the turning rules read this field directly, so
		/// priority-to-the-right only applies to crossings marked this way, not to ones that are
		/// merely far from the player.
		/// </summary>
		[HideInInspector]
		public bool allwaysGreen;

		#endregion

		/// <summary>
		/// Also true when the player's vehicle is more than sqrt(4000), about 63.2 units, from the
		/// crossing, so distant crossings skip light updates.
		/// </summary>
		public bool AllwaysGreen
		{
			get
			{
				return allwaysGreen 
					|| (GameManager.Instance != null 
					&& GameManager.Instance.Vehicle != null 
					&& Vector3.SqrMagnitude(_crossingPosition - GameManager.Instance.Vehicle.transform.position) > 4000f);
			}
		}

		/// <summary>
		/// Indexed [side][lane], where lane is the position in the sorted incoming group list; a
		/// lane's list is kept in arrival order, with index 0 as the head.
		/// </summary>
		private List<TrafficCarBehaviour>[][] carQueue;
		/// <summary>
		/// Same shape as carQueue and holds cars already admitted into the crossing; the conflict
		/// checks read it.
		/// </summary>
		private List<TrafficCarBehaviour>[][] carsOnCrossroad;

		/// <summary>
		/// One int LightState per side index 0 to 3; Start appends the four entries.
		/// </summary>
		[HideInInspector]
		public List<int> lightsStates = new List<int>();

		[HideInInspector]
		public List<TrafficLineGroup> leftSideIncomming = new List<TrafficLineGroup>();
		[HideInInspector]
		public List<TrafficLineGroup> rightSideIncomming = new List<TrafficLineGroup>();
		[HideInInspector]
		public List<TrafficLineGroup> topSideIncomming = new List<TrafficLineGroup>();
		[HideInInspector]
		public List<TrafficLineGroup> bottomSideIncomming = new List<TrafficLineGroup>();

		[HideInInspector]
		public List<TrafficLineGroup> leftSideOutgoing = new List<TrafficLineGroup>();
		[HideInInspector]
		public List<TrafficLineGroup> rightSideOutgoing = new List<TrafficLineGroup>();
		[HideInInspector]
		public List<TrafficLineGroup> topSideOutgoing = new List<TrafficLineGroup>();
		[HideInInspector]
		public List<TrafficLineGroup> bottomSideOutgoing = new List<TrafficLineGroup>();

		[HideInInspector]
		public List<TrafficPoint> outgoingPoints = new List<TrafficPoint>();

		[HideInInspector]
		public TrafficLineGroup[] pavementConnections = new TrafficLineGroup[4];

		/// <summary>
		/// Whole seconds from 0 to 4 added to the game time so that crossings do not switch in
		/// step.
		/// </summary>
		private int _timeOffset;
		private int _framesCount;
		/// <summary>
		/// The right-on-red check runs once every this many frames; _framesCount starts at a random
		/// phase so that crossings spread the work.
		/// </summary>
		private int _framesDelay = 3;

		private Vector3 _crossingPosition;

		void Awake()
		{
			_timeOffset = UnityEngine.Random.Range (0, 5);
			_framesCount = UnityEngine.Random.Range (0, _framesDelay);
			_crossingPosition = transform.position;

			CacheLights (bottomLights);
			CacheLights (rightLights);
			CacheLights (topLights);
			CacheLights (leftLights);

			BoxCollider collider = GetComponent<BoxCollider> ();
			// Shrinks the trigger on every axis, e.g. a size of 10 becomes 6.5.
			collider.size *= 0.65f;


			// Light props are hidden for crossings that never change lights; the cached renderer
			// lists stay filled.
			if (allwaysGreen) 
			{
				if (bottomLights != null) 
				{
					bottomLights.gameObject.SetActive (false);			
				}
				if (rightLights != null) 
				{
					rightLights.gameObject.SetActive (false);
				}
				if (topLights != null) 
				{
					topLights.gameObject.SetActive (false);
				}
				if (leftLights != null) 
				{
					leftLights.gameObject.SetActive (false);
				}
			}
		}

		void CacheLights(Transform light)
		{
			// Lists are added before the null check so that a missing side still takes its slot
			// and the later sides keep their indices.
			_redLights.Add (new List<Renderer>());
			_yellowLights.Add (new List<Renderer>());
			_greenLights.Add (new List<Renderer>());

			if (light == null) 
			{
				return;
			}
			// Passing true includes inactive children, so renderers under disabled objects are
			// still cached.
			Renderer[] renderers = light.GetComponentsInChildren<Renderer> (true);

			for (int i = 0; i < renderers.Length; i++) 	
			{
				// Classification is by exact object name; the renderer named ORANGE drives the
				// yellow state and any other name is ignored.
				if (renderers [i].gameObject.name == "GREEN") 
				{
					_greenLights [_greenLights.Count - 1].Add (renderers [i]);
				} 
				else if (renderers [i].gameObject.name == "ORANGE") 
				{
					_yellowLights [_yellowLights.Count - 1].Add (renderers [i]);
				} 
				else if (renderers [i].gameObject.name == "RED") 
				{
					_redLights [_redLights.Count - 1].Add (renderers [i]);
				}
			}
		}

		/// <summary>
		/// Removes empty groups, sorts incoming groups and prepares the car queues
		/// </summary>
		void Start()
		{

			// Nulls are removed first because the sort comparer below reads groupType from both
			// arguments.
			leftSideIncomming.RemoveAll (delegate(TrafficLineGroup g) 
				{
					return g == null;					
				}
			);
			rightSideIncomming.RemoveAll (delegate(TrafficLineGroup g) 
				{
					return g == null;					
				}
			);
			topSideIncomming.RemoveAll (delegate(TrafficLineGroup g) 
				{
					return g == null;					
				}
			);
			bottomSideIncomming.RemoveAll (delegate(TrafficLineGroup g) 
				{
					return g == null;
				}
			);

			// Sorting by groupType ascending fixes lane indices, which the turning rules compare
			// against groupType.
			leftSideIncomming.Sort (delegate(TrafficLineGroup g1, TrafficLineGroup g2) 
				{
					return g1.groupType.CompareTo (g2.groupType);
				}
			);
			rightSideIncomming.Sort (delegate(TrafficLineGroup g1, TrafficLineGroup g2) 
				{
					return g1.groupType.CompareTo (g2.groupType);
				}
			);
			topSideIncomming.Sort (delegate(TrafficLineGroup g1, TrafficLineGroup g2) 
				{
					return g1.groupType.CompareTo (g2.groupType);
				}
			);
			bottomSideIncomming.Sort (delegate(TrafficLineGroup g1, TrafficLineGroup g2) 
				{
					return g1.groupType.CompareTo (g2.groupType);
				}
			);

			// Both arrays are sized from the cleaned lists, so lane counts match
			// IncommingGroups(side).Count for the rest of the run.
			carQueue = new List<TrafficCarBehaviour>[4][];
			carsOnCrossroad = new List<TrafficCarBehaviour>[4][];
			for (int i = 0; i < 4; i++) 
			{
				// Every side starts red unless allwaysGreen is set; the timer sets the real states
				// on the first update.
				lightsStates.Add ((int)(allwaysGreen ? LightState.Green : LightState.Red));

				CrossroadSide side = (CrossroadSide)i;

				carQueue [i] = new List<TrafficCarBehaviour> [IncommingGroups (side).Count];
				carsOnCrossroad [i] = new List<TrafficCarBehaviour> [IncommingGroups (side).Count];

				for (int k = 0; k < IncommingGroups (side).Count; k++) 
				{
					carQueue [i] [k] = new List<TrafficCarBehaviour> ();
					carsOnCrossroad [i] [k] = new List<TrafficCarBehaviour> ();
				}
			}

			// Both singletons are optional here; without them no clearing happens on rewind or on
			// vehicle load.
			if (GameStateRecorder.Instance != null)
			{
				GameStateRecorder.Instance.StateChanged += OnStopRewind;
			}

			if (GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded += Clear;
			}
		}

		#region Crossroad Management

		/// <summary>
		/// Gets incomming groups based on side
		/// </summary>
		public List<TrafficLineGroup> IncommingGroups(CrossroadSide side)
		{
			switch(side)
			{
				case CrossroadSide.Left:
					return leftSideIncomming;
				case CrossroadSide.Right:
					return rightSideIncomming;
				case CrossroadSide.Top:
					return topSideIncomming;
				// Bottom and any other value share this branch.
				default:
					return bottomSideIncomming;
			}
		}

		/// <summary>
		/// Gets outgoing groups based on side
		/// </summary>
		public List<TrafficLineGroup> OutgoingGroups(CrossroadSide side)
		{
			switch(side)
			{
				case CrossroadSide.Left:
					return leftSideOutgoing;
				case CrossroadSide.Right:
					return rightSideOutgoing;
				case CrossroadSide.Top:
					return topSideOutgoing;
				default:
					return bottomSideOutgoing;
			}
		}

		/// <summary>
		/// Clear this crossroad. Removes all cars from crossroad. This method is called
		/// after a vehicle is spawned, so all cars are able to move when a new vehicle is spawned.
		/// </summary>
		private void Clear()
		{
			for (int i = 0; i < 4; i++) 
			{
				CrossroadSide side = (CrossroadSide)i;
				for (int j = 0; j < IncommingGroups (side).Count; j++) 
				{
					carQueue [i] [j].Clear ();
					carsOnCrossroad [i] [j].Clear ();
				}
			}
			// Resetting the mode makes the next UpdateCrossing reapply the lights whatever phase
			// it finds.
			_currentMode = -1;
		}


		private void OnStopRewind(GameStateRecorder.RecorderState state)
		{
			// Only the switch into recording rebuilds the lists; other recorder states are
			// ignored.
			if (state != GameStateRecorder.RecorderState.Recording) { return; }
			Clear ();
			List<TrafficCarBehaviour> traffic = TrafficManager.Instance.activeTrafficCars;
			for (int i = 0; i < traffic.Count; i++) 
			{
				// Only cars whose route wrapper last saw this crossing are restored; the lane
				// comes from the first group still on the route.
				if (traffic [i].Route.Count == 0 || traffic [i].RouteWrapper.lastCrossing != this) { continue; }
				TrafficLineGroup group = TrafficManager.Instance.trafficGroups [traffic [i].Route [0].groupId];
				if (group == null) { continue; }
				int line = IncommingGroups (group.incomingSide).IndexOf (group);
				if (line == -1) { continue; }
				// Cars inside the crossing are restored there and lose the waiting flag; cars that
				// are only waiting are queued.
				if (traffic [i].OnCrossroad) 
				{
					carsOnCrossroad [(int)group.incomingSide] [line].Add (traffic [i]);
					traffic [i].WaitingOnCrossroad = false;
				} else if (traffic [i].WaitingOnCrossroad) 
				{
					carQueue [(int)group.incomingSide] [line].Add (traffic [i]);
				}
			}

			for (int i = 0; i < 4; i++) 
			{
				for (int j = 0; j < carQueue [i].Length; j++) 
				{
					// Queues are ordered by distance to the crossing, nearest first, so the head
					// is the car at the stop line.
					carQueue [i] [j].Sort (delegate(TrafficCarBehaviour p, TrafficCarBehaviour q) 
					{
						return Vector3.Distance (p.CarPosition, transform.position).CompareTo (Vector3.Distance (q.CarPosition, transform.position));
					});
				}
			}
			_currentMode = -1;
		}

		/// <summary>
		/// Gets the light's color  
		/// </summary>
		public Color GetLightColor(int id)
		{
			// An id without a state, including before Start fills the list, reads as green.
			if (lightsStates == null || lightsStates.Count <= id) 
			{
				return Color.green;
			}

			switch ((LightState)lightsStates[id]) 
			{
				case LightState.Green: 
					return new Color(0, 0.7f, 0);

				case LightState.Red: 
					return Color.red;

				case LightState.Yellow: 
					return Color.yellow;

				// Red-and-yellow shows as red here, and any unknown value falls through to
				// magenta.
				case LightState.YellowAndRed: 
					return Color.red;
			}
			return Color.magenta;
		}

		/// <summary>
		/// Update per frame function
		/// </summary>
		void Update()
		{
			// Evaluated each frame, so a crossing resumes cycling once the player comes back
			// within range.
			if (AllwaysGreen == false) 
			{
				UpdateCrossing ();
			}
		}

		/// <summary>
		/// Phase last applied: 0 is red-and-yellow, 1 is yellow, 2 is green, and -1 forces a
		/// reapply.
		/// </summary>
		int _currentMode = -1;
		/// <summary>
		/// Set when a yellow or red-and-yellow phase starts, so queued cars are released once per
		/// green phase.
		/// </summary>
		bool _notify = false;
		/// <summary>
		/// True means sides 0 and 2 get the signal and 1 and 3 stay red; it is recomputed only when
		/// the phase changes.
		/// </summary>
		bool _whichLine = true;

		/// <summary>
		/// Update the light states.
		/// </summary>
		void UpdateCrossing () 
		{
			if (AllwaysGreen) 
			{
				return;
			}

			// Position inside the current cycle; e.g. with green 10, yellow 3 and a 15 cycle, time
			// 22 plus offset 2 gives 24 % 15 = 9, which is green.
			float localTime = (GameManager.Instance.ElapsedTime + _timeOffset) % TrafficManager.Instance.TotalLightsTimeCycle;
			// Phases are green up to greenLightTime, then yellow up to green plus yellow, then
			// red-and-yellow for the rest of the cycle.
			if (localTime > TrafficManager.Instance.greenLightTime + TrafficManager.Instance.yellowLightTime) 
			{
				if (_currentMode != 0) 
				{
					_currentMode = 0;
					// The parity of the cycle number picks the pair; in the example, 24 / 15 = 1
					// is odd, so sides 1 and 3 are green.
					_whichLine = (int)((GameManager.Instance.ElapsedTime + _timeOffset) / TrafficManager.Instance.TotalLightsTimeCycle) % 2 == 0;
					_notify = true;
					// The pair that is red now gets red-and-yellow, because the next cycle's
					// parity flips and makes that pair green.
					SetLightStates(!_whichLine, LightState.YellowAndRed);
				}
			} 
			else if (localTime > TrafficManager.Instance.greenLightTime) 
			{
				if (_currentMode != 1) 
				{
					_currentMode = 1;
					_whichLine = (int)((GameManager.Instance.ElapsedTime + _timeOffset) / TrafficManager.Instance.TotalLightsTimeCycle) % 2 == 0;
					_notify = true;
					SetLightStates(_whichLine, LightState.Yellow);
				}
			}
			else
			{
				if (_currentMode != 2) 
				{
					_currentMode = 2;
					_whichLine = (int)((GameManager.Instance.ElapsedTime + _timeOffset) / TrafficManager.Instance.TotalLightsTimeCycle) % 2 == 0;
					SetLightStates(_whichLine, LightState.Green);
					// Cars are not released during a rewind; the recorder replays their positions
					// instead.
					if (_notify == true && GameStateRecorder.Instance.State != GameStateRecorder.RecorderState.Rewinding) 
					{
						NotifyWaitingCars ((CrossroadSide)(_whichLine ? 0 : 1));
						NotifyWaitingCars ((CrossroadSide)(_whichLine ? 2 : 3));
					}
					_notify = false;
				}
			}

			// Right-on-red admissions are also suspended while rewinding.
			if (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding) { return; }
			_framesCount = _framesCount + 1;
			if (_framesCount % _framesDelay == 0) 
			{
				if (TrafficManager.Instance.allowsGoRightOnRed) 
				{
					// Targets the pair not picked by _whichLine, which is red in the green and
					// yellow phases.
					NotifyWaitingCarsGoRight ((CrossroadSide)(!_whichLine ? 0 : 1));
					NotifyWaitingCarsGoRight ((CrossroadSide)(!_whichLine ? 2 : 3));
				}
			}

		}


		void SetLightStates(bool line, LightState color)
		{
			// Opposite sides always share a state; the other pair is forced to red.
			lightsStates[0] = (int)(line ? color : LightState.Red);
			lightsStates[2] = (int)(line ? color : LightState.Red);
			lightsStates[1] = (int)(!line ? color : LightState.Red);
			lightsStates[3] = (int)(!line ? color : LightState.Red);
			UpdateLightObjects ();
		}


		/// <summary>
		/// Updates the light objects in scene
		/// </summary>
		void UpdateLightObjects()
		{
			for (int i = 0; i < lightsStates.Count; i++) 
			{
				LightState state = (LightState)lightsStates[i];

				if (_redLights.Count > i) 
				{
					// Red-and-yellow lights both the red and the yellow renderers, so each colour
					// is tested on its own.
					bool enabled = (state == LightState.Red || state == LightState.YellowAndRed);
					for (int j = 0; j < _redLights[i].Count; j++)
					{
						_redLights [i][j].enabled = enabled;
					}
				}

				if (_greenLights.Count > i) 
				{
					bool enabled = (state == LightState.Green);
					for (int j = 0; j < _greenLights[i].Count; j++)
					{
						_greenLights [i][j].enabled = enabled;
					}
				}

				if (_yellowLights.Count > i) 
				{
					bool enabled = (state == LightState.Yellow || state == LightState.YellowAndRed);
					for (int j = 0; j < _yellowLights[i].Count; j++)
					{
						_yellowLights [i][j].enabled = enabled;
					}
				}
			}
		}


		/// <summary>
		/// Determines whether this instance is crossroad free for the specified car. 
		/// Also raises a flag if line is free and car can go first, or it needs to wait
		/// </summary>
		public bool IsCrossroadFree(TrafficLineGroup group, TrafficCarBehaviour car)
		{
			if (IncommingGroups (group.incomingSide).Contains (group))
			{
				int line = IncommingGroups (group.incomingSide).IndexOf (group);
				// The car must be in the green-lit side's lane and not already queued, and
				// CanDrive must pass; register true makes the outgoing check use the car's next
				// group.
				bool free = lightsStates [(int)group.incomingSide] == (int)LightState.Green
						&& carQueue[(int)group.incomingSide][line].Contains(car) == false
						&& carQueue [(int)group.incomingSide][line].IndexOf(car) < 1
						&& CanDrive (car, line, group.incomingSide, true);

				// The result also records the car, so a caller that polls repeatedly keeps a
				// single entry in either list.
				if (!free) {
					AddCarToQueue (car, line, group.incomingSide);
				} else {
					AddCarToCrossRoad (car, line, group.incomingSide);		
				}
				return free;
			}
			return false;
		}

		void AddCarToQueue(TrafficCarBehaviour car, int line, CrossroadSide side)
		{
			int s = (int)side;
			// A car already inside the crossing is never queued back, and duplicates are not
			// added.
			if (carsOnCrossroad [s] [line].Contains (car) == false
				&& carQueue [s] [line].Contains (car) == false) 
			{
				carQueue [s] [line].Add (car);
				car.WaitingOnCrossroad = true;
				car.OnCrossroad = false;
			}
		}

		void AddCarToCrossRoad(TrafficCarBehaviour car, int line, CrossroadSide side)
		{
			int s = (int)side;
			// Sets the flags only on first admission; calling again for an admitted car is
			// harmless.
			if (carsOnCrossroad [s] [line].Contains (car) == false) 
			{
				carsOnCrossroad [s] [line].Add (car);
				car.OnCrossroad = true;
				car.WaitingOnCrossroad = false;
			}
		}

	
		/// <summary>
		/// This notifies all cars on crossroad to move if possible
		/// </summary>
		public void NotifyWaitingCars(CrossroadSide side)
		{
			int s = (int)side;
			List<TrafficCarBehaviour>[] lines = carQueue [s];

			// Lanes are walked from the highest index down and each queue from its head.
			for (int i = IncommingGroups (side).Count - 1; i >= 0; i--) 
			{
				List<TrafficCarBehaviour> line = lines [i];

				for (int j = 0; j < line.Count; j++) 
				{
					if (lightsStates [s] == (int)LightState.Green && CanDrive (line [j], i, side, false)) 
					{
						AddCarToCrossRoad (line [j], i, side);
						line [j].NotifyIsGreenLight ();
					} 
					else 
					{
						// Stopping at the first blocked car keeps the queue order, so a car cannot
						// pass the one ahead of it.
						break;
					}
				}

				// Admitted cars are removed after the loop rather than during it, so the index j
				// stays valid while walking.
				for (int q = 0; q < carsOnCrossroad [s] [i].Count; q++) 
				{
					line.Remove (carsOnCrossroad [s][i][q]);
					carsOnCrossroad [s] [i] [q].WaitingOnCrossroad = false;
				}
			}

		}

		/// <summary>
		/// This notifies all cars on crossroad to move if car turns right if possible
		/// </summary>
		public void NotifyWaitingCarsGoRight(CrossroadSide side)
		{
			int s = (int)side;
			List<TrafficCarBehaviour>[] lines = carQueue [s];

			for (int i = IncommingGroups (side).Count - 1; i >= 0; i--) 
			{
				List<TrafficCarBehaviour> line = lines [i];

				if (line.Count == 0) 
				{
					continue;
				}

				// Only the head of each lane may turn on red; cars behind it wait for the next
				// pass.
				TrafficCarBehaviour car = line [0];

				// Requires a red light (not red-and-yellow), a right turn and no conflict; the car
				// then leaves the queue directly.
				if (lightsStates [(int)side] == (int)LightState.Red
					&& car.CarTurnDirection == Direction.Right
					&& CanDrive (car, i, side, false))
				{
					AddCarToCrossRoad (car, i, side);
					car.NotifyIsGreenLight ();	
					car.WaitingOnCrossroad = false;
					line.RemoveAt (0);
				}
			}

		}

		public void RemoveCarFromCrossRoad(TrafficCarBehaviour car)
		{
			if (!car.OnCrossroad) 
			{
				return;
			}

			// Stops at the first list that held the car.
			for (int i = 0; i < 4; i++) 
			{	
				for (int j = 0; j < carsOnCrossroad[i].Length; j++) 
				{
					if (carsOnCrossroad [i] [j].Remove (car)) 
					{
						car.OnCrossroad = false;

						// Freed space may unblock queued cars, so every side that is green now is
						// notified again.
						for (int c = 0; c < 4; c++) 
						{
							if (lightsStates [c] == (int)LightState.Green) 
							{
								NotifyWaitingCars ((CrossroadSide)c);
							}
						}
						return;
					}
				}
			}
		}

		/// <summary>
		/// Uses the WaitingOnCrossroad flag as a shortcut; a car without it is not searched for.
		/// </summary>
		public void RemoveCarFromWaiting(TrafficCarBehaviour car)
		{
			if (!car.WaitingOnCrossroad) 
			{
				return;
			}

			for (int i = 0; i < 4; i++) 
			{	
				for (int j = 0; j < carQueue[i].Length; j++) 
				{
					if (carQueue [i] [j].Remove (car)) 
					{
						car.WaitingOnCrossroad = false;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Determines whether this car can drive on specified line.
		/// </summary>
		bool CanDrive(TrafficCarBehaviour car, int line, CrossroadSide side, bool register)
		{
			int s = (int)side;

			// A car already admitted on this lane keeps its right of way and is not checked again.
			if (car.OnCrossroad && carsOnCrossroad [s] [line].Contains (car)) 
			{
				return true;
			}

			// The outgoing check runs before the turn rules, whatever the turn direction.
			if (!CheckIfOutgoingGroupIsFree (car, line, side, register)) 
			{
				return false;
			}

			// Sides are found by index arithmetic; e.g. for s = 0 the opposite side is 2, left is
			// 3 and right is 1.
			int intAnother = (s + 2) % 4;
			int intLeft = (s + 3) % 4;
			int intRight = (s + 1) % 4;

			switch (car.CarTurnDirection) 
			{
				case Direction.Left:		
					return WhileTurningLeft (car, line, side, intAnother, intLeft, intRight);

				case Direction.Right:
					return WhileTurningRight (car, line, side, intAnother, intLeft, intRight);

				case Direction.Straight:
					return WhileTurningStraight (car, line, side, intAnother, intLeft, intRight);
			}
			// Directions other than left, right and straight face no conflict checks.
			return true;
		}

		bool CheckIfOutgoingGroupIsFree(TrafficCarBehaviour car, int line, CrossroadSide side, bool register)
		{
			TrafficLineGroup group = null;
			// An approaching car has not yet entered its crossing group, so the next group is its
			// target; a queued car being released reads its current group.
			if (register) 
			{
				group = car.RouteWrapper.GetNextGroup ();
			} 
			else 
			{
				group = car.RouteWrapper.GetCurrentGroup ();
			}

			for (int i = 0; i < 4; i++) 
			{
				List<TrafficCarBehaviour>[] lines = carsOnCrossroad [i];
				int counter = 0;
				for (int j = 0; j < lines.Length; j++) 
				{
					// The car's own lane is skipped, so cars ahead on the same lane never block on
					// the outgoing group.
					if (i == (int)side && line == j) 
					{
						counter++;
						if (counter >= 2) 
						{
							return false;
						}
						continue;
					}

					List<TrafficCarBehaviour> cars = lines [j];	

					for (int k = 0; k < cars.Count; k++) 
					{
						TrafficLineGroup g = cars[k].RouteWrapper.GetCurrentGroup ();

						// Any other admitted car already occupying the target group blocks entry.
						if (g != null && g == group) 
						{
							return false;		
						}
					}
				}
			}

			car.WaitingFor = null;
			return true;
		}


		bool WhileTurningStraight(TrafficCarBehaviour car, int line, CrossroadSide side, int intAnother, int intLeft, int intRight)
		{
			int turnLineId = IncommingGroups (side) [line].groupType;
			int s = (int)side;

			// Any car inside the crossing from the right side blocks; the first one found is
			// recorded as WaitingFor.
			for (int i = 0; i < carsOnCrossroad[intRight].Length; i++) 
			{
				if (carsOnCrossroad[intRight][i].Count > 0) 
				{
					car.WaitingFor = carsOnCrossroad[intRight][i][0];
					return false;
				}
			}

			// At unsignalled crossings, right-side queue heads that are not turning left also have
			// priority.
			if (allwaysGreen) 
			{
				for (int i = 0; i < carQueue[intRight].Length; i++) 
				{
					if (carQueue[intRight][i].Count > 0 && carQueue [intRight] [i][0].CarTurnDirection != Direction.Left) 
					{
						car.WaitingFor = carQueue [intRight] [i][0];
						return false;
					}
				}
			}

			// Oncoming cars turning left cut across a straight path.
			for (int i = 0; i < carsOnCrossroad[intAnother].Length; i++) 
			{
				for (int j = 0; j < carsOnCrossroad[intAnother][i].Count; j++) 
				{
					if (carsOnCrossroad[intAnother][i][j].CarTurnDirection == Direction.Left) 
					{
						car.WaitingFor = carsOnCrossroad[intAnother][i][j];
						return false;
					}
				}
			}

			// Cars from the left going straight or left cross this path.
			for (int i = 0; i < carsOnCrossroad[intLeft].Length; i++) 
			{
				for (int j = 0; j < carsOnCrossroad[intLeft][i].Count; j++) 
				{
					if (carsOnCrossroad[intLeft][i][j].CarTurnDirection == Direction.Straight || carsOnCrossroad [intLeft] [i] [j].CarTurnDirection == Direction.Left) 
					{
						car.WaitingFor = carsOnCrossroad [intLeft] [i] [j];
						return false;
					}
				}
			}

			// On the same side, left turners in lanes below this groupType or right turners in
			// lanes above it cross this lane.
			for (int i = 0; i < carsOnCrossroad[s].Length; i++) 
			{
				for (int j = 0; j < carsOnCrossroad[s][i].Count; j++) 
				{
					if ((carsOnCrossroad [s] [i] [j].CarTurnDirection == Direction.Left && turnLineId > i)
						|| carsOnCrossroad [s] [i] [j].CarTurnDirection == Direction.Right && turnLineId < i) 
					{
						car.WaitingFor = carsOnCrossroad [s] [i] [j];
						return false;
					}
				}
			}

			car.WaitingFor = null;
			return true;
		}


		bool WhileTurningRight(TrafficCarBehaviour car, int line, CrossroadSide side, int intAnother, int intLeft, int intRight)
		{
			int turnLineId = IncommingGroups (side) [line].groupType;
			int s = (int)side;

			// Straight cars in the same side's lanes below this groupType block the right turn.
			for (int i = 0; i < turnLineId && i < carsOnCrossroad[s].Length; i++) 
			{
				for (int j = 0; j < carsOnCrossroad[s][i].Count; j++) 
				{
					if (carsOnCrossroad [s] [i] [j].CarTurnDirection == Direction.Straight) 
					{
						car.WaitingFor = carsOnCrossroad [s] [i] [j];
						return false;
					}
				}
			}

			// Oncoming left turners in lanes up to this groupType end up in the same exit.
			for (int i = 0; i <= turnLineId && i < carsOnCrossroad[intAnother].Length; i++) 
			{
				for (int j = 0; j < carsOnCrossroad[intAnother][i].Count; j++) 
				{
					if (carsOnCrossroad[intAnother][i][j].CarTurnDirection == Direction.Left) 
					{
						car.WaitingFor = carsOnCrossroad[intAnother][i][j];
						return false;
					}
				}
			}

			// This bound uses the lane index, not the groupType, to limit which left-side lanes
			// count.
			for (int i = 0; i < carsOnCrossroad[intLeft].Length && i <= line; i++) 
			{
				for (int j = 0; j < carsOnCrossroad[intLeft][i].Count; j++) 
				{
					if (carsOnCrossroad[intLeft][i][j].CarTurnDirection == Direction.Straight) 
					{
						car.WaitingFor = carsOnCrossroad[intLeft][i][j];
						return false;
					}
				}
			}

			// Same-side rule, extended so that straight cars in lower lanes also block.
			for (int i = 0; i < carsOnCrossroad[s].Length; i++) 
			{
				for (int j = 0; j < carsOnCrossroad[s][i].Count; j++) 
				{
					if ((carsOnCrossroad[s][i][j].CarTurnDirection == Direction.Left
						|| carsOnCrossroad[s][i][j].CarTurnDirection == Direction.Straight) && turnLineId > i
						|| carsOnCrossroad [s] [i] [j].CarTurnDirection == Direction.Right && turnLineId < i) 
					{
						car.WaitingFor = carsOnCrossroad [s] [i] [j];
						return false;
					}
				}
			}

			car.WaitingFor = null;
			return true;
		}

		bool WhileTurningLeft(TrafficCarBehaviour car, int line, CrossroadSide side, int intAnother, int intLeft, int intRight)
		{
			int turnLineId = IncommingGroups (side) [line].groupType;
			int s = (int)side;

			// Any car inside the crossing from the right side blocks a left turn.
			for (int i = 0; i < carsOnCrossroad[intRight].Length; i++) 
			{
				if (carsOnCrossroad[intRight][i].Count > 0) 
				{
					car.WaitingFor = carsOnCrossroad[intRight][i][0];
					return false;
				}
			}

			// Priority-to-the-right for queued heads, as in WhileTurningStraight.
			if (allwaysGreen) 
			{
				for (int i = 0; i < carQueue[intRight].Length; i++) 
				{
					if (carQueue[intRight][i].Count > 0 && carQueue [intRight] [i][0].CarTurnDirection != Direction.Left) 
					{
						car.WaitingFor = carQueue [intRight] [i][0];
						return false;
					}
				}
			}


			// Oncoming straight and left cars always block, and oncoming right turners block from
			// lane index line upward.
			for (int i = 0; i < carsOnCrossroad[intAnother].Length; i++) 
			{
				for (int j = 0; j < carsOnCrossroad[intAnother][i].Count; j++) 
				{
					if (carsOnCrossroad[intAnother][i][j].CarTurnDirection == Direction.Straight
						|| carsOnCrossroad[intAnother][i][j].CarTurnDirection == Direction.Left
						|| (carsOnCrossroad[intAnother][i][j].CarTurnDirection == Direction.Right && i >= line)) 
					{
						car.WaitingFor = carsOnCrossroad [intAnother] [i] [j];
						return false;
					}
				}
			}

			// Unlike the other rules, this one also reads the oncoming queue, so a left turn
			// yields to oncoming straight or right cars that are still waiting.
			for (int i = 0; i < carQueue[intAnother].Length; i++) 
			{
				for (int j = 0; j < carQueue[intAnother][i].Count; j++) 
				{
					if (carQueue[intAnother][i][j].CarTurnDirection == Direction.Straight
						|| carQueue[intAnother][i][j].CarTurnDirection == Direction.Right) 
					{
						car.WaitingFor = carQueue [intAnother] [i] [j];
						return false;
					}
				}
			}


			// Cars from the left going straight or left cross this path.
			for (int i = 0; i < carsOnCrossroad[intLeft].Length; i++) 
			{
				for (int j = 0; j < carsOnCrossroad[intLeft][i].Count; j++) 
				{
					if (carsOnCrossroad[intLeft][i][j].CarTurnDirection == Direction.Straight
					    || carsOnCrossroad[intLeft][i][j].CarTurnDirection == Direction.Left) 
					{
						car.WaitingFor = carsOnCrossroad [intLeft] [i] [j];
						return false;
					}
				}
			}

			// Same-side rule where right and straight cars in higher lanes block, as well as left
			// turners in lower lanes.
			for (int i = 0; i < carsOnCrossroad[s].Length; i++) 
			{
				for (int j = 0; j < carsOnCrossroad[s][i].Count; j++) 
				{
					if ((carsOnCrossroad [s] [i] [j].CarTurnDirection == Direction.Left && turnLineId > i)
						|| ((carsOnCrossroad[s][i][j].CarTurnDirection == Direction.Right
							|| carsOnCrossroad[s][i][j].CarTurnDirection == Direction.Straight) && turnLineId < i)) 
					{
						car.WaitingFor = carsOnCrossroad [s] [i] [j];
						return false;
					}
				}
			}

			car.WaitingFor = null;
			return true;
		}

		#endregion
	}
}
