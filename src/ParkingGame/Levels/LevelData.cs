/*
 * Serializable shape of a stored level. It holds settings (name, target time, intro camera values
 * and a free parameter map) plus elements grouped under a key, each with a transform and parameter
 * map.
 */
using System.Collections.Generic;

namespace ParkingGame.Levels
{
    public class LevelData
    {
        public LevelSettings Settings { get; set; }

        /// <summary>
        /// LevelDataManager treats each key as a prefab path under Prefabs/PerLevel/; a key ending
        /// in /Car marks the vehicle placement.
        /// </summary>
        public Dictionary<string, List<LevelElementSerializable>> Elements { get; set; }
    }

    public class LevelSettings
    {
        public string LevelName { get; set; }

        public float TargetTime { get; set; }

        public int LastSelectedIntroCameraAnim { get; set; }

        public string LastSelectedIntroCameraAnimation { get; set; }

        public bool EnableIntroCameraAnim { get; set; }

        public bool EnableOverwriteCameraAnimData { get; set; }

        public float YawAngleStart { get; set; }

        public float DistanceStart { get; set; }

        public TransformValue TargetOffsetStart { get; set; }

        public float PitchAngleStart { get; set; }

        public Dictionary<object, object> LevelParameters { get; set; }
    }

    public class LevelElementSerializable
    {
        public LevelElementSerializable()
        {
            TransformValue = new TransformValue();
            ElementParameters = new Dictionary<object, object>();
        }

        public TransformValue TransformValue { get; set; }

        public Dictionary<object,object> ElementParameters { get; set; }
    }
}
