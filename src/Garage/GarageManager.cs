using UnityEngine;

namespace Garage
{
    /// <summary>
    /// The garage scene's controller: says whether the garage offers its paint colour picker.
    /// </summary>
    public class GarageManager : MonoBehaviour
    {
        public static GarageManager Instance { get; private set; }

        public bool colorPicker;

        void Awake()
        {
            Instance = this;
        }
    }
}
