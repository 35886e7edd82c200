using System;
using UnityEngine;

namespace Garage
{
    /// <summary>
    /// The garage's paint colours by ID; ID 0 stands for a car's own colour. The colour picker
    /// tells the garage the ID chosen.
    /// </summary>
    public class GarageColorsList : MonoBehaviour
    {
        public static GarageColorsList Instance { get; private set; }

        public Color[] colors;

        public event Action<int> GarageVehicleColorChanged = delegate { };

        void Awake()
        {
            Instance = this;
        }

        public Color GetColor(int id)
        {
            return colors[id];
        }

        public void SelectColor(int id)
        {
            GarageVehicleColorChanged(id);
        }
    }
}
