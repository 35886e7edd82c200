// Stand-in for the Unity engine's math types (UnityEngine.Vector2): a plain pair of values.
using System;
using System.Runtime.Serialization;

namespace UnityEngine
{
    [Serializable]
    [DataContract]
    public struct Vector2
    {
        [DataMember]
        public float x;
        [DataMember]
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
