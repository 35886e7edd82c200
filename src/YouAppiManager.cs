/*
 * Turns ad lifecycle callbacks into C# events for rewarded videos and interstitials: load failed,
 * load success, show failed, started and ended. Each event is raised by the public method of the
 * matching name, which does nothing when no handler is subscribed. Handlers run synchronously on
 * whatever thread calls that method.
 */
using UnityEngine;

public class YouAppiManager : MonoBehaviour
{
	#region RewardedVideo-Events

		/// <summary>
		/// An event with no subscribers is null, which is why every raising method checks before
		/// invoking.
		/// </summary>
		public event AdAction videoLoadFailedEvent = null;
		public event AdAction videoLoadSuccessEvent = null;
		public event AdAction videoShowFailedEvent = null;
		public event AdAction videoStartedEvent = null;
		public event AdAction videoEndedEvent = null;

		public void VideoLoadFailed()
		{
			if( videoLoadFailedEvent != null )
				videoLoadFailedEvent();
		}

		public void VideoLoadSuccess()
		{
			if( videoLoadSuccessEvent != null )
				videoLoadSuccessEvent();
		}

		public void VideoShowFailed()
		{
			if( videoShowFailedEvent != null )
				videoShowFailedEvent();
		}

		public void VideoStarted()
		{
			if( videoStartedEvent != null )
				videoStartedEvent();
		}

		public void VideoEnded()
		{
			if( videoEndedEvent != null )
				videoEndedEvent();
		}

	#endregion
	#region InterstitialVideo-Events

		/// <summary>
		/// Same five-event pattern as the rewarded video events, raised by the Interstitial methods
		/// below.
		/// </summary>
		public event AdAction interstitialLoadFailedEvent = null;
		public event AdAction interstitialLoadSuccessEvent = null;
		public event AdAction interstitialShowFailedEvent = null;
		public event AdAction interstitialStartedEvent = null;
		public event AdAction interstitialEndedEvent = null;

		public void InterstitialLoadFailed()
		{
			if( interstitialLoadFailedEvent != null )
				interstitialLoadFailedEvent();
		}

		public void InterstitialLoadSuccess()
		{
			if( interstitialLoadSuccessEvent != null )
				interstitialLoadSuccessEvent();
		}

		public void InterstitialShowFailed()
		{
			if( interstitialShowFailedEvent != null )
				interstitialShowFailedEvent();
		}

		public void InterstitialStarted()
		{
			if( interstitialStartedEvent != null )
				interstitialStartedEvent();
		}

		public void InterstitialEnded()
		{
			if( interstitialEndedEvent != null )
				interstitialEndedEvent();
		}

	#endregion
}
