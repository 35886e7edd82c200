/*
 * Records a traffic car for rewinds in two ways: its pose and wheel turns go into fixed records
 * that the interval recorder base fills, and its active flag, crossing flags, turn, route, path
 * group and last crossing go into change trackers. SetTime restores both. carState is built in
 * InitObject, and RecordFrame and SetTime use it together with the car component found in Awake.
 */
using System.Collections.Generic;
using ParkingGame.Traffic_v2;
using ParkingGame.Utils;
using UnityEngine;

namespace GameStateRecording
{
    /// <summary>
    /// Records a traffic car for rewinds: its pose and wheels at intervals, and every change of
    /// whether it is active, its route, lane, turn, last crossing and its place at that crossing;
    /// a rewind puts them all back.
    /// </summary>
    [RequireComponent(typeof(TrafficCarBehaviour))]
    public class TrafficCarStateRecorder : IntervalFrameRecorder<NewTrafficCarStateRecord>
    {
        /// <summary>
        /// Each record's wheel array is sized from this array's length in InitObject. The arrays
        /// are then indexed by this length, so it must not change afterwards.
        /// </summary>
        public Transform[] wheels = new Transform[0];

        private TrafficCarBehaviour car;
        private NewTrafficCarState carState;

        public override IObjectState ObjectState
        {
            get { return carState; }
        }

        public override NewTrafficCarStateRecord[] Records
        {
            get { return carState.records; }
        }

        /// <summary>
        /// If there is no GameStateRecorder, or its recording is off, the base Awake is skipped and
        /// car stays null.
        /// </summary>
        protected override void Awake()
        {
            if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
            {
                car = GetComponent<TrafficCarBehaviour>();
                base.Awake();
            }
        }

        public override void InitObject(float bufferLengthSeconds)
        {
            base.InitObject(bufferLengthSeconds);
            // The record count is the buffer length divided by the interval, rounded up. For
            // example, 10 seconds at a 0.3 second interval gives ceil(33.33) = 34 records, each
            // with one rotation slot per wheel.
            carState = new NewTrafficCarState(Mathf.CeilToInt(BufferLengthSeconds / recordInterval), wheels.Length);
            // Every tracker starts empty, so the first Track call stores its value whatever that
            // value is.
            carState.carActive = new ValueChangeTracker<bool>();
            carState.onCrossroadChanges = new ValueChangeTracker<bool>();
            carState.waitingOnCrossRoadChanges = new ValueChangeTracker<bool>();
            carState.turnDirection = new ValueChangeTracker<ParkingGame.Traffic_v2.Direction>();
            carState.currentRoute = new ValueChangeTracker<List<TrafficPointData>>();
            carState.currentPathGroupChanges = new ValueChangeTracker<int>();
            carState.currentCrossing = new ValueChangeTracker<TrafficCrossing>();
        }

        public override void RecordFrame(float time)
        {
            base.RecordFrame(time);
            // These values are tracked on every RecordFrame call, after the base call. Only
            // changes are kept, so a value held over many frames takes one entry.
            Track(carState.carActive, time, gameObject.activeSelf);
            Track(carState.onCrossroadChanges, time, car.OnCrossroad);
            Track(carState.waitingOnCrossRoadChanges, time, car.WaitingOnCrossroad);
            Track(carState.turnDirection, time, car.CarTurnDirection);
            Track(carState.currentRoute, time, car.Route);
            Track(carState.currentPathGroupChanges, time, car.RouteWrapper.currentGroupIndex);
            Track(carState.currentCrossing, time, car.RouteWrapper.lastCrossing);
        }

        public override void SetTime(float time)
        {
            base.SetTime(time);
            gameObject.SetActive(carState.carActive.GetValue(time));
            car.OnCrossroad = carState.onCrossroadChanges.GetValue(time);
            car.WaitingOnCrossroad = carState.waitingOnCrossRoadChanges.GetValue(time);
            car.CarTurnDirection = carState.turnDirection.GetValue(time);
            car.Route = carState.currentRoute.GetValue(time);
            car.RouteWrapper.currentGroupIndex = carState.currentPathGroupChanges.GetValue(time);
            car.RouteWrapper.lastCrossing = carState.currentCrossing.GetValue(time);
        }

        protected override void SetObjectState(NewTrafficCarStateRecord record, NewTrafficCarStateRecord recordNext, float interpolationProgress)
        {
            // A null recordNext means there is no later record, so the pose comes from record
            // alone. Otherwise a progress of 0.25 puts the car a quarter of the way from record to
            // recordNext.
            NewTrafficCarStateRecord to = recordNext ?? record;
            transform.position = Vector3.Lerp(record.position, to.position, interpolationProgress);
            transform.rotation = Quaternion.Lerp(record.rotation, to.rotation, interpolationProgress);
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].localRotation = Quaternion.Lerp(record.wheelRotations[i], to.wheelRotations[i], interpolationProgress);
            }
        }

        protected override void SetRecordValue(float time, ref NewTrafficCarStateRecord record)
        {
            // Setting FrameTime replaces the -1 that marks an empty slot.
            record.FrameTime = time;
            record.position = transform.position;
            record.rotation = transform.rotation;
            for (int i = 0; i < wheels.Length; i++)
            {
                record.wheelRotations[i] = wheels[i].localRotation;
            }
        }

        /// <summary>
        /// Drops the changes after the time (the game went back) and adds the value when it changed.
        /// </summary>
        private static void Track<T>(ValueChangeTracker<T> tracker, float time, T value)
        {
            tracker.RemoveToTime(time);
            // For the route, this uses reference equality, since List<T> does not override Equals.
            // A new list object therefore counts as a change even when it holds the same points.
            // For example, values false, false, true recorded at 0, 0.1 and 0.2 keep only the
            // changes at 0 and 0.2.
            if (tracker.valueChanges.Count == 0 || !EqualityComparer<T>.Default.Equals(tracker.GetValue(time), value))
            {
                tracker.AddChange(time, value);
            }
        }
    }
}
