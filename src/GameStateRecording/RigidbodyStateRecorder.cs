/*
 * Captures rigidbody state into a fixed, preallocated buffer of records and writes an interpolated
 * pose back on replay. RigidbodyStateRecorder sizes the buffer from the buffer length and record
 * interval, and the base recorder fills its slots through SetRecordValue and replays them through
 * SetObjectState. ValueChangeTracker keeps timed changes of a value in the order they were added
 * and answers what the value was at a given time. NewTrafficCarState pairs a frame buffer with
 * many such trackers and resets them together.
 */
using System.Collections.Generic;
using GameStateRecording;
using ParkingGame.Traffic_v2;
using ParkingGame.Utils;
using UnityEngine;

[System.Serializable]
public class RigidbodyState : IObjectState
{
    public RigidbodyStateRecord[] records;
	
    /// <summary>
    /// Every slot is created up front and later overwritten in place; a fresh record has FrameTime
    /// -1.
    /// </summary>
    public RigidbodyState(int recordsBufferSize)
    {
        records = new RigidbodyStateRecord[recordsBufferSize];
        for(int i = 0 ; i < recordsBufferSize ; ++i)
        {
            records[i] = new RigidbodyStateRecord();
        }
    }

}

/// <summary>
/// Holds one frame's snapshot as separate floats: local position, local rotation quaternion, and
/// linear and angular velocity.
/// </summary>
public class RigidbodyStateRecord : IFrameRecord
{
    public float bodyPositionX;
    public float bodyPositionY;
    public float bodyPositionZ;

    public float bodyRotationX;
    public float bodyRotationY;
    public float bodyRotationZ;
    public float bodyRotationW;

    public float velocityX;
    public float velocityY;
    public float velocityZ;

    public float angularVelocityX;
    public float angularVelocityY;
    public float angularVelocityZ;

    public float FrameTime
    {
        get;
        set;
    }

    /// <summary>
    /// FrameTime -1 marks a slot that holds no recorded frame yet; NewTrafficCarState.Clear resets
    /// its slots to the same value.
    /// </summary>
    public RigidbodyStateRecord()
    {
        FrameTime = -1f;
    }

    public RigidbodyStateRecord(float frameTime, Rigidbody rigidbody)
        : this()
    {
        SetRecordValue(frameTime, rigidbody);
    }

    /// <summary>
    /// Reads the transform's local values, so the pose is relative to the parent, while both
    /// velocities come from the rigidbody itself.
    /// </summary>
    public void SetRecordValue(float frameTime, Rigidbody rigidbody)
    {
        FrameTime = frameTime;

        Transform rigBodyTransform = rigidbody.transform;
        bodyPositionX = rigBodyTransform.localPosition.x;
        bodyPositionY = rigBodyTransform.localPosition.y;
        bodyPositionZ = rigBodyTransform.localPosition.z;

        bodyRotationX = rigBodyTransform.localRotation.x;
        bodyRotationY = rigBodyTransform.localRotation.y;
        bodyRotationZ = rigBodyTransform.localRotation.z;
        bodyRotationW = rigBodyTransform.localRotation.w;

        velocityX = rigidbody.velocity.x;
        velocityY = rigidbody.velocity.y;
        velocityZ = rigidbody.velocity.z;

        angularVelocityX = rigidbody.angularVelocity.x;
        angularVelocityY = rigidbody.angularVelocity.y;
        angularVelocityZ = rigidbody.angularVelocity.z;
    }
}

public class RigidbodyStateRecorder : IntervalFrameRecorder<RigidbodyStateRecord>
{
    private RigidbodyState rigidbodyState;
    private Rigidbody rigBody;

    /// <summary>
    /// These are scratch values, overwritten on every SetObjectState call.
    /// </summary>
    private Quaternion bodyRotation;
    private Vector3 bodyPosition;

    private Quaternion bodyRotationNext;
    private Vector3 bodyPositionNext;

    public override IObjectState ObjectState
    {
        get
        {
            return rigidbodyState;
        }
    }
    public override RigidbodyStateRecord[] Records
    {
        get
        {
            return rigidbodyState.records;
        }
    }

    /// <summary>
    /// With no recorder or with recording disabled, rigBody stays null and the base Awake is
    /// skipped, so RecordFrame records nothing.
    /// </summary>
    protected override void Awake()
    {
        if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
        {
            rigBody = GetComponent<Rigidbody>();
            base.Awake();
        }
    }

    public override void InitObject(float bufferLengthSeconds)
    {
        base.InitObject(bufferLengthSeconds);
        // The slot count is computed after the base call and rounded up: 10 s at a 0.3 s interval
        // gives 33.3, so 34 slots.
        rigidbodyState = new RigidbodyState(Mathf.CeilToInt(BufferLengthSeconds / recordInterval));
    }

    public override void RecordFrame(float time)
    {
        if (rigBody != null)
        {
            base.RecordFrame(time);
        }
    }

    /// <summary>
    /// Takes the pose from record and blends it toward recordNext by interpolationProgress when a
    /// next record exists; with no next record the pose comes straight from record.
    /// </summary>
    protected override void SetObjectState(RigidbodyStateRecord record, RigidbodyStateRecord recordNext, float interpolationProgress)
    {
        bodyRotation.x = record.bodyRotationX;
        bodyRotation.y = record.bodyRotationY;
        bodyRotation.z = record.bodyRotationZ;
        bodyRotation.w = record.bodyRotationW;

        bodyPosition.x = record.bodyPositionX;
        bodyPosition.y = record.bodyPositionY;
        bodyPosition.z = record.bodyPositionZ;

        if (recordNext != null)
        {
            bodyRotationNext.x = recordNext.bodyRotationX;
            bodyRotationNext.y = recordNext.bodyRotationY;
            bodyRotationNext.z = recordNext.bodyRotationZ;
            bodyRotationNext.w = recordNext.bodyRotationW;

            bodyPositionNext.x = recordNext.bodyPositionX;
            bodyPositionNext.y = recordNext.bodyPositionY;
            bodyPositionNext.z = recordNext.bodyPositionZ;

            // Example: progress 0.25 between x 0 and x 4 puts the body at x 1; Quaternion.Lerp
            // blends the rotation the same way and normalizes the result.
            bodyPosition = Vector3.Lerp(bodyPosition, bodyPositionNext, interpolationProgress);
            bodyRotation = Quaternion.Lerp(bodyRotation, bodyRotationNext, interpolationProgress);
        }

        rigBody.transform.localPosition = bodyPosition;
        rigBody.transform.localRotation = bodyRotation;

        // Velocities are not blended; both always come from the earlier record.
        rigBody.GetComponent<Rigidbody>().velocity = new Vector3(record.velocityX, record.velocityY, record.velocityZ);
        rigBody.GetComponent<Rigidbody>().angularVelocity = new Vector3(record.angularVelocityX, record.angularVelocityY, record.angularVelocityZ);

    }

    /// <summary>
    /// Overwrites the existing slot object instead of allocating a new record.
    /// </summary>
    protected override void SetRecordValue(float time, ref RigidbodyStateRecord record)
    {
        record.SetRecordValue(time, rigBody);
    }
}

/// <summary>
/// Holds a list of timed values; lookups and trimming assume the entries were added in ascending
/// time order.
/// </summary>
[System.Serializable]
public class ValueChangeTracker<T>
{
    [System.Serializable]
    public class ValueChange<U>
    {
        public float atTime;
        public U toValue;

        public ValueChange(float _atTime, U _toValue)
        {
            atTime = _atTime;
            toValue = _toValue;
        }
    }

    public List<ValueChange<T>> valueChanges;

    public ValueChangeTracker()
    {
        valueChanges = new List<ValueChange<T>>();
    }

    /// <summary>
    /// Seeds the list with the start value at time 0.
    /// </summary>
    public ValueChangeTracker(T _startValue)
        : this()
    {
        AddChange(0f, _startValue);
    }

    public void AddChange(float _atTime, T _toValue)
    {
        valueChanges.Add(new ValueChange<T>(_atTime, _toValue));
    }

    /// <summary>
    /// Returns the value of the last entry whose time is not after _time and stops at the first
    /// later entry. Example: changes at 0 → false and 5 → true give false at 3 and true at 5. At -1
    /// it gives default(T), because no change comes at or before that time.
    /// </summary>
    public T GetValue(float _time)
    {
        T value = default(T);

        for (int i = 0 ; i < this.valueChanges.Count ; ++i)
        {
            if (this.valueChanges[i].atTime > _time)
            {
                break;
            }

            value = this.valueChanges[i].toValue;
        }

        return value;
    }

    /// <summary>
    /// Drops the first entry later than _toTime and everything after it. Entries at or before
    /// _toTime stay, and nothing is removed if no entry is later.
    /// </summary>
    public void RemoveToTime(float _toTime)
    {
        for (int i = 0; i < this.valueChanges.Count; ++i)
        {
            if (this.valueChanges[i].atTime > _toTime)
            {
                this.valueChanges.RemoveRange(i,
                    this.valueChanges.Count - i);

                break;
            }
        }
    }

    /// <summary>
    /// Lists each entry as its index, time and value, one per line, after a header with the count.
    /// </summary>
    public override string ToString()
    {
        string content = string.Empty;

        for (int i = 0; i < valueChanges.Count; ++i)
        {
            content = content + i + ". atTime " + valueChanges[i].atTime + " toValue " + valueChanges[i].toValue + "\n";
        }

        return string.Format("[IntStateChanges, Count = " + valueChanges.Count + "]:\n" + content);
    }
}

namespace GameStateRecording
{
    /// <summary>
    /// Holds per-car replay data: a frame record buffer for continuous values, with each record
    /// sized by wheel count, and change trackers for discrete values such as flags, route, crossing
    /// and direction.
    /// </summary>
    [System.Serializable]
    public class NewTrafficCarState : IObjectState
    {
        public NewTrafficCarStateRecord[] records;

        public ValueChangeTracker<bool> crashedChanges;
        public ValueChangeTracker<bool> triggeredChanges;
        public ValueChangeTracker<bool> waitingOnCrossRoadChanges;
        public ValueChangeTracker<bool> onCrossroadChanges;
        public ValueChangeTracker<bool> carActive;
        public ValueChangeTracker<bool> initialized;
        public ValueChangeTracker<bool> breaking;
        public ValueChangeTracker<bool> sign;
        public ValueChangeTracker<bool> checkForSign;
        public ValueChangeTracker<float> signTime;
        public ValueChangeTracker<List<TrafficPointData>> currentRoute;

        public ValueChangeTracker<int> currentPathGroupChanges;
        public ValueChangeTracker<int> currentCrossRoadDecisionIndexChanges;

        public ValueChangeTracker<int> nextCrossroadDirectionChanges;
        public ValueChangeTracker<TrafficCrossing> currentTrafficCrossing;

        public ValueChangeTracker<TrafficRoute> startRoute;
        public ValueChangeTracker<SpawnPoint> startSpawnPoint;

        public ValueChangeTracker<TrafficLineGroup> currentGroup;

        public ValueChangeTracker<ParkingGame.Traffic_v2.Direction> turnDirection;
        public ValueChangeTracker<TrafficCrossing> currentCrossing;

        /// <summary>
        /// Only the record buffer is built here, and each record is given the car's wheel count.
        /// </summary>
        public NewTrafficCarState(int recordsBufferSize, int carWheelsCount)
        {
            records = new NewTrafficCarStateRecord[recordsBufferSize];
            for (int i = 0; i < recordsBufferSize; ++i)
            {
                records[i] = new NewTrafficCarStateRecord(carWheelsCount);
            }
        }

        public void Clear()
        {

            // RemoveToTime(-1) cuts each list from its first entry later than -1 s, so entries at
            // time 0 or later are removed, including a start value seeded at 0.
            this.crashedChanges.RemoveToTime(-1f);
            this.triggeredChanges.RemoveToTime(-1f);
            this.waitingOnCrossRoadChanges.RemoveToTime(-1f);
            this.onCrossroadChanges.RemoveToTime(-1f);
            this.carActive.RemoveToTime(-1f);
            this.initialized.RemoveToTime(-1f);
            this.breaking.RemoveToTime(-1f);
            this.sign.RemoveToTime(-1f);
            this.checkForSign.RemoveToTime(-1f);
            this.signTime.RemoveToTime(-1f);
            this.turnDirection.RemoveToTime(-1f);
            this.currentCrossing.RemoveToTime(-1f);
            this.startRoute.RemoveToTime(-1f);
            this.startSpawnPoint.RemoveToTime(-1f);
            this.currentGroup.RemoveToTime(-1f);
            this.nextCrossroadDirectionChanges.RemoveToTime(-1f);
            this.currentRoute.RemoveToTime(-1f);
            this.currentPathGroupChanges.RemoveToTime(-1f);
            this.currentCrossRoadDecisionIndexChanges.RemoveToTime(-1f);
            this.currentTrafficCrossing.RemoveToTime(-1f);

            for (int i = 0; i < records.Length; ++i)
            {
                // Setting FrameTime to -1 returns every slot to the empty state of a new record.
                records[i].FrameTime = -1f;
            }
        }
    }
}
