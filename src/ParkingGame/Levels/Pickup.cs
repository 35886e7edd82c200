using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Levels
{
    /// <summary>
    /// A pickup that a level places: the vehicle takes it by entering its trigger. Whether it is
    /// taken is kept per level by PersistentLevelStateManager under the pickup's own GUID, which
    /// its element parameters carry and the level saves.
    /// </summary>
    public class Pickup : LevelElement, IPersistentLevelObject
    {
        private const string GuidParameter = "GUID";

        int vehicleLayer;

        public event Action<IPersistentLevelObject, object> StateChanged = delegate { };

        public string ElementGUID { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            vehicleLayer = LayerMask.NameToLayer("Vehicle");
        }

        void Start()
        {
            PersistentLevelStateManager.Instance.RegisterClient(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            PersistentLevelStateManager.Instance.RemoveClient(this);
        }

        /// <summary>
        /// A pickup placed without a GUID gets a new one.
        /// </summary>
        protected override void ElementParametersLoaded()
        {
            base.ElementParametersLoaded();
            object guid;
            ElementGUID = elementParameters != null && elementParameters.TryGetValue(GuidParameter, out guid) ? (string)guid : Guid.NewGuid().ToString();
        }

        protected override void ElementParametersSaving()
        {
            base.ElementParametersSaving();
            if (elementParameters == null)
            {
                elementParameters = new Dictionary<object, object>();
            }
            elementParameters[GuidParameter] = ElementGUID;
        }

        /// <summary>
        /// The state is whether the pickup was taken; a taken one stays hidden.
        /// </summary>
        public void SetObjectState(object state)
        {
            gameObject.SetActive(!(state is bool && (bool)state));
        }

        void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.layer == vehicleLayer)
            {
                gameObject.SetActive(false);
                StateChanged(this, true);
            }
        }
    }
}
