using UnityEngine;

namespace ParkingGame.Audio
{
    /// <summary>
    /// The game's sound: pausing it pauses all audio.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager Instance { get; private set; }

        public bool Pause
        {
            get { return AudioListener.pause; }
            set { AudioListener.pause = value; }
        }

        void Awake()
        {
            Instance = this;
        }
    }
}
