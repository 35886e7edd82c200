using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Levels
{
    /// <summary>
    /// The base of every object a level places. It is listed in LevelElementManager while it lives,
    /// and carries its placement and parameters to and from the level data.
    /// </summary>
    public class LevelElement : MonoBehaviour
    {
        /// <summary>
        /// The prefab path under Prefabs/PerLevel/ that the element was placed from.
        /// </summary>
        public string elementPath;

        protected Dictionary<object, object> elementParameters = new Dictionary<object, object>();

        /// <summary>
        /// Setting it places the element and hands it its parameters (ElementParametersLoaded);
        /// reading it lets the element store its parameters first (ElementParametersSaving).
        /// </summary>
        public LevelElementSerializable ElementSerializable
        {
            get
            {
                ElementParametersSaving();
                var element = new LevelElementSerializable();
                element.TransformValue = new TransformValue(transform.position, transform.rotation, transform.localScale);
                element.ElementParameters = elementParameters;
                return element;
            }
            set
            {
                transform.position = value.TransformValue.Position;
                transform.rotation = value.TransformValue.Rotation;
                transform.localScale = value.TransformValue.Scale;
                elementParameters = value.ElementParameters;
                ElementParametersLoaded();
            }
        }

        protected virtual void Awake()
        {
            LevelElementManager.Instance.Add(this);
        }

        protected virtual void OnDestroy()
        {
            LevelElementManager.Instance.Remove(this);
        }

        protected virtual void ElementParametersLoaded()
        {
        }

        protected virtual void ElementParametersSaving()
        {
        }
    }
}
