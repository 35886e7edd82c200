/*
 * Serializable shape of stored scenery: its settings and elements grouped by element path key,
 * laid out like LevelData.
 */
using Settings;
using UnityEngine;
using System.Collections.Generic;

namespace ParkingGame.Levels
{
    public class SceneryData
    {
        public ScenerySettings Settings { get; set; }

        public Dictionary<string, List<LevelElementSerializable>> Elements { get; set; }
    }
}
