using UnityEngine;

namespace GameStateRecording
{
    /// <summary>
    /// One recorded frame of a traffic car: its pose and the turn of each wheel.
    /// </summary>
    public class NewTrafficCarStateRecord : IFrameRecord
    {
        public Vector3 position;
        public Quaternion rotation;
        public Quaternion[] wheelRotations;

        public float FrameTime { get; set; }

        public NewTrafficCarStateRecord(int carWheelsCount)
        {
            FrameTime = -1f;
            wheelRotations = new Quaternion[carWheelsCount];
        }
    }
}
