/*
 * Implements the provider, ads, banner and cached-interstitial interfaces without showing any ad:
 * banner and interstitial calls return true at once. Showing an interstitial or hiding a banner
 * starts a coroutine that waits for the end of the frame and then raises EndOfAdEvent or
 * BannerHideEvent, so listeners get their callback after the call has returned rather than during
 * it. ShowMoreGames returns false, and IsInterstitialCached returns true.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using BRANODEX.Utils;

	public class EmptyAdProvider : MonoBehaviour, IProvider, IAdsProvider, IBannerProvider,ICachedInterstitial
	{
        //======================================================
        // IMPLEMENTATION
        //======================================================
        public event AdAction FalseBackFromBackgroundEvent;
        void OnFalseBackFromBackground(){
			if (FalseBackFromBackgroundEvent != null)
				FalseBackFromBackgroundEvent();
		}
		public event AdAction AdFailEvent;
		void OnAdFail(){
			if (AdFailEvent != null)
				AdFailEvent();
		}
		public event AdAction EndOfAdEvent;
		void OnEndOfAd(){
			if (EndOfAdEvent != null)
				EndOfAdEvent();
		}
		public event AdAction EndOfMoreGamesEvent;
		void OnEndOfMoreGames(){
			if (EndOfMoreGamesEvent != null)
				EndOfMoreGamesEvent();
		}
		public event AdAction BannerHideEvent;
		void OnBannerHide(){
			if (BannerHideEvent != null)
				BannerHideEvent();
		}

		public event AdAction BannerIsNotShownEvent;
		void OnBannerNotShown(){
			if (BannerIsNotShownEvent != null)
				BannerIsNotShownEvent();
		}

		//CALLBACKS
		public event AdActionString ClickOnBannerEvent;
		void OnClickOnBanner(){
			if (ClickOnBannerEvent != null)
				ClickOnBannerEvent("Empty");
		}
		

		//IPROVIDER
		public void Initialize(Transform parent, string[] ids)
		{
			// A null parent leaves the object where it is in the hierarchy, and the ids are never
			// read.
			if (parent != null)
				this.transform.parent = parent;
		}
		public void Initialize(string[] ids)
		{
			this.Initialize(null, ids);
		}





		//INTERSTITIAL
		public bool ShowAd(string variant)
		{
			// EndOfAdEvent fires at the end of this frame, after ShowAd has already returned true
			// to the caller.
			StartCoroutine("WaitBeforeEndOfAd");

			if (PMLogger.DEBUG)
				PMLogger.Log ("SHOW EMPTY AD HELL YEAH");
			return true;
		}
		public bool ShowMoreGames(string variant)
		{
			return false;
		}

		//BANNER
		public bool ShowBanner(BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize){
			// Position, size and the size flag are ignored; only the shown flag changes.
			isBannerShowed = true;
			return true;
		}

		public bool ShowBanner(BannerPosition bannerPosition){
			isBannerShowed = true;
			return true;
		}
		public bool HideBanner(){
			// The flag is cleared at once but the hide event waits for the frame end, so
			// IsBannerShowed is already false when listeners hear it.
			StartCoroutine(WaitBeforeEndOfBanner());
			isBannerShowed = false;
			return true;
		}


		//PROPERTIES
		private bool isBannerShowed = false;
		public bool IsBannerShowed
		{
			get{return isBannerShowed;}
		}

		private bool isProviderEnable = true;
		public bool IsProviderEnable{
			get { 
				return isProviderEnable;
			}
			set {
				isProviderEnable = value;
			}
		}

		private bool isBannerEnable = true;
		public bool IsBannerEnable{
			set { 
				isBannerEnable = value;
			}
			get { 
				return isBannerEnable;
			}
		}

		IEnumerator WaitBeforeEndOfAd() {
			yield return new WaitForEndOfFrame();
			OnEndOfAd ();
		}

		IEnumerator WaitBeforeEndOfBanner(){
			yield return new WaitForEndOfFrame();
			OnBannerHide();
		}

		public void CacheInterstitial (string variant)
		{

		}

		public bool IsInterstitialCached()
		{
			// Returns true because CacheInterstitial does nothing, so no caching step is needed
			// before ShowAd.
			return true;
		}



    }
