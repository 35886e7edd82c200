/*
 * Treats this object's children, in child order, as the garage cars and keeps one current index
 * into them. Moving next, previous or to a given type hides the current car and shows the new one.
 * Awake hands each car its parameters from the garage config. Start shows the first car, or the
 * car for the config's current type. The lazy singleton getter also hooks colour-picker changes so
 * that they recolour the current car.
 */
using ParkingGame.GameConfiguration;
using Settings;
using UnityEngine;
using Performance = ParkingGame.Performance;

namespace Garage
{
    public class GarageVehiclesList : MonoBehaviour
    {
        private static GarageVehiclesList instance;
        public static GarageVehiclesList Instance
        {
            get
            {
                // InitParams runs only when the cached instance is empty, so the colour handler is
                // attached on the first lookup.
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(GarageVehiclesList)) as GarageVehiclesList;
                    instance.InitParams();
                }
                return instance;
            }
        }
	
        private GarageVehicle[] _garageVehicles;
        private int _currentIndex;
        public GarageVehicle CurrentGarageVehicle
        {
            get
            {
                return _garageVehicles[_currentIndex];
            }
        }
	
        public bool IsSelectedFirst()
        {
            return _currentIndex == 0;
        }
	
        public bool IsSelectedLast()
        {
            return _currentIndex == _garageVehicles.Length - 1;
        }
	
        private void Awake()
        {
            // Every child must carry a GarageVehicle, because its parameters are assigned right
            // away.
            _garageVehicles = new GarageVehicle[transform.childCount];

            for (int i = 0; i < _garageVehicles.Length ; i++)
            {
                _garageVehicles[i] = transform.GetChild(i).GetComponent<GarageVehicle>();
                _garageVehicles[i].serializableParameters = GarageConfigDataManager.Instance.Config.GetSerializableParameters(_garageVehicles[i].vehicleType);
            }

            Performance.DevicePerformance.Instance.SetShaders();

            _currentIndex = 0;
        }

        void Start()
        {
            // With type Unknown, index 0 is shown. Otherwise the matching car is shown, and if
            // none matches, no car is shown.
            if (GarageConfigDataManager.Instance.Config.CurrentVehicleType == VehicleType.Unknown )
                CurrentGarageVehicle.Show();
            else
                TryShowSpecificVehicle(GarageConfigDataManager.Instance.Config.CurrentVehicleType);
        }

        private void InitParams()
        {
            if (GarageManager.Instance.colorPicker)
            {
                GarageColorsList.Instance.GarageVehicleColorChanged += HandleGarageVehicleColorChanged;
            }
        }
  
        public void ShowNext()
        {
            CurrentGarageVehicle.Hide();
            _currentIndex = (_currentIndex + 1) % _garageVehicles.Length;
            CurrentGarageVehicle.Show();
        }

        public void ShowPrevious()
        {
            CurrentGarageVehicle.Hide();
            // Adding the length before the modulo keeps the index non-negative: from 0 with 4
            // cars, (0 - 1 + 4) % 4 = 3.
            _currentIndex = (_currentIndex - 1 + _garageVehicles.Length) % _garageVehicles.Length;
            CurrentGarageVehicle.Show();
        }

        /// <summary>
        /// Hides the current car only when a match exists; otherwise it returns false and changes
        /// nothing. Matching the current car hides it and then shows it again.
        /// </summary>
        public bool TryShowSpecificVehicle( VehicleType vehicleType)
        {
            for (int i = 0; i < _garageVehicles.Length ; ++i)
            {
                if ( _garageVehicles[i].vehicleType == vehicleType)
                {
                    CurrentGarageVehicle.Hide();
                    _currentIndex = i;
                    CurrentGarageVehicle.Show();
                    return true;
                }
            }
            return false;
        }

        void HandleGarageVehicleColorChanged (int id)
        {
            CurrentGarageVehicle.CurrentColorID = id;
        }
        
        public GarageVehicle GetGarageVehicleOfVehicleType( VehicleType vehicleType )
        {
            for (int i = 0; i < _garageVehicles.Length ; ++i)
            {
                if ( _garageVehicles[i].vehicleType == vehicleType )
                {
                    return _garageVehicles[i];
                }
            }
            return null;
        }
    }
}
