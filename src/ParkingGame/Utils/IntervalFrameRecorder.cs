using GameStateRecording;
using UnityEngine;

namespace ParkingGame.Utils
{
    /// <summary>
    /// Records its object's state for the GameStateRecorder into a ring of records, one every
    /// recordInterval seconds of game time, and puts the object back to the state of a recorded
    /// time, blending the records before and after it.
    /// </summary>
    public abstract class IntervalFrameRecorder<T> : MonoBehaviour where T : class, IFrameRecord
    {
        public float recordInterval = 0.1f;

        private int lastIndex = -1;

        public float BufferLengthSeconds { get; private set; }

        public abstract IObjectState ObjectState { get; }

        public abstract T[] Records { get; }

        /// <summary>
        /// Makes the records for the recorder's buffer length and joins its recording and rewinds.
        /// </summary>
        protected virtual void Awake()
        {
            InitObject(GameStateRecorder.Instance.bufferLengthSeconds);
            GameStateRecorder.Instance.FrameRecording += RecordFrame;
            GameStateRecorder.Instance.TimeSet += SetTime;
        }

        protected virtual void OnDestroy()
        {
            if (GameStateRecorder.Instance != null)
            {
                GameStateRecorder.Instance.FrameRecording -= RecordFrame;
                GameStateRecorder.Instance.TimeSet -= SetTime;
            }
        }

        public virtual void InitObject(float bufferLengthSeconds)
        {
            BufferLengthSeconds = bufferLengthSeconds;
            lastIndex = -1;
        }

        /// <summary>
        /// Records the state at the time when recordInterval has passed since the last record. A
        /// time before the last record means the game went back (a rewind or a restart): the
        /// records after it are dropped first.
        /// </summary>
        public virtual void RecordFrame(float time)
        {
            T[] records = Records;
            while (lastIndex >= 0 && records[lastIndex].FrameTime > time)
            {
                records[lastIndex].FrameTime = -1f;
                lastIndex = (lastIndex + records.Length - 1) % records.Length;
            }
            if (lastIndex >= 0 && records[lastIndex].FrameTime >= 0f && time - records[lastIndex].FrameTime < recordInterval)
            {
                return;
            }
            lastIndex = (lastIndex + 1) % records.Length;
            T record = records[lastIndex];
            SetRecordValue(time, ref record);
            records[lastIndex] = record;
        }

        /// <summary>
        /// Puts the object in its state at the time: between the last record at or before it and
        /// the next one; before the oldest record, in the oldest.
        /// </summary>
        public virtual void SetTime(float time)
        {
            T record = null;
            T recordNext = null;
            foreach (T candidate in Records)
            {
                if (candidate.FrameTime < 0f)
                {
                    continue;
                }
                if (candidate.FrameTime <= time)
                {
                    if (record == null || candidate.FrameTime > record.FrameTime)
                    {
                        record = candidate;
                    }
                }
                else if (recordNext == null || candidate.FrameTime < recordNext.FrameTime)
                {
                    recordNext = candidate;
                }
            }
            if (record == null)
            {
                record = recordNext;
                recordNext = null;
            }
            if (record != null)
            {
                float progress = recordNext == null ? 0f : (time - record.FrameTime) / (recordNext.FrameTime - record.FrameTime);
                SetObjectState(record, recordNext, progress);
            }
        }

        protected abstract void SetObjectState(T record, T recordNext, float interpolationProgress);

        protected abstract void SetRecordValue(float time, ref T record);
    }
}
