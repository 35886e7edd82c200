using System;

namespace ParkingGame.Levels
{
    /// <summary>
    /// An object whose state (a pickup taken, say) is kept per level between sessions by
    /// PersistentLevelStateManager.
    /// </summary>
    public interface IPersistentLevelObject
    {
        string ElementGUID { get; }

        /// <summary>
        /// Hands back the stored state, null when the object has none yet.
        /// </summary>
        void SetObjectState(object state);

        event Action<IPersistentLevelObject, object> StateChanged;
    }
}
