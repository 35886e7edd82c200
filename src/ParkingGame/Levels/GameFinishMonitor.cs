/*
 * Base class for level-end conditions. Subclasses supply CanEndGame, and Update calls EndGame once
 * the game has started, the condition holds and no end-game animation is playing. finishTriggered
 * makes this fire at most once per loaded level, and LevelLoaded clears it again. EndGame raises
 * FinishGame unless an override skips the base call.
 */
using System;
using UnityEngine;
using ParkingGame.Gameplay;

namespace ParkingGame.Levels
{
	public abstract class GameFinishMonitor : LevelElement
	{
		public event Action FinishGame;

		bool finishTriggered;

	    protected override void Awake ()
		{
			if (Application.isPlaying) {
				base.Awake ();
				
				GameManager.Instance.LevelLoaded += HandleLevelLoaded;
			}
        }
		
        protected override void OnDestroy ()
		{
			if (Application.isPlaying) {
				base.OnDestroy ();
				if (GameManager.Instance != null) {
					GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
				}
			}
        }
        
        void HandleLevelLoaded ()
        {
            finishTriggered = false;
        }
        
		/// <summary>
		/// Overrides must call base.Update, otherwise the end condition is never checked.
		/// </summary>
		protected virtual void Update ()
		{
			if (Application.isPlaying) {
				if (GameManager.Instance.IsGameStarted && !finishTriggered && CanEndGame () && 
                    !GameManager.Instance.EndGameAnimation.IsPlaying)
				{				
					finishTriggered = true;
					EndGame ();
				}
			}
        }
        
        protected abstract bool CanEndGame ();
		
        protected virtual void EndGame ()
		{
			OnFinishGame ();
		}

	    public void OnFinishGame ()
		{
			if (FinishGame != null)
			{
				FinishGame ();
			}
		}
	}
}
