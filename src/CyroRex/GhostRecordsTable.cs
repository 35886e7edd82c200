/*
 * Holds the recorded frames, how many are valid, and the run's total Time that GhostPlayer divides
 * by.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace CyroRex
{
    [System.Serializable]
    public class GhostRecordsTable
    {
        public GhostRecord[] Data { get; set; }
        public int Count { get; set; }

        public float Time { get; set; }

        public GhostRecordsTable()
        {

        }

        public GhostRecordsTable(int _count, GhostRecord[] _data)
            :this(_count,_data, 0)
        {
        }

        /// <summary>
        /// Copies the first _count entries into a new array; _data must hold at least that many.
        /// </summary>
        public GhostRecordsTable(int _count, GhostRecord[] _data, float _time)
        {
            Count = _count;

            Data = new GhostRecord[Count];

            Time = _time;

            for (int i = 0; i < Count; i++)
            {
                Data[i] = _data[i];
            }
        }

    }
}
