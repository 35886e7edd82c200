using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.Gameplay
{
    /// <summary>
    /// The sequence played when a game ends, before the end screen: it runs for its duration and
    /// then tells that it has finished, unless it is cancelled first.
    /// </summary>
    public class EndGameAnimation : MonoBehaviour
    {
        public float duration = 2f;

        public event Action AnimationFinished = delegate { };

        public event Action AnimationCanceled = delegate { };

        public bool IsPlaying { get; private set; }

        public void Play()
        {
            IsPlaying = true;
            StartCoroutine(PlayAnimation());
        }

        public void Cancel()
        {
            StopAllCoroutines();
            IsPlaying = false;
            AnimationCanceled();
        }

        IEnumerator PlayAnimation()
        {
            yield return new WaitForSeconds(duration);
            IsPlaying = false;
            AnimationFinished();
        }
    }
}
