using UnityEngine;

namespace Garage
{
    /// <summary>
    /// The garage scene's controller: says whether the garage offers its paint colour picker, and
    /// joins the shown cars to it when the scene starts.
    /// </summary>
    public class GarageManager : MonoBehaviour
    {
        public static GarageManager Instance { get; private set; }

        public bool colorPicker;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The vehicle list joins the paint picker when it is first asked for.
        /// </summary>
        void Start()
        {
            _ = GarageVehiclesList.Instance;
        }
    }
}
