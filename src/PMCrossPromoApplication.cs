/*
 * Holds one promoted app's parsed settings and ad creatives, picks one creative or video of each
 * kind by a weighted random draw, and limits how often the app may be shown. Each Get method walks
 * its list adding up chance fractions until the running sum reaches a random value in 0..1,
 * falling back to the first item. CanBeDisplayed compares the current time with lastDisplayTime.
 * That time is read from and written to PlayerPrefs under a key built from appId and priority, so
 * both must be set before the stored time means anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PMCrossPromoApplication
{
	public string appId;
	public int id = -1;
	public List<PMCrossPromoCreative> creatives;
	public List<PMCrossPromoCreative> banners;
	public List<PMCrossPromoScreenAd> screenAds;
	public List<PMCrossPromoVideoData> interstitialVideoAds;
	public List<PMCrossPromoVideoData> videoAds;
	public int type;
	public DateTime startTime;
	public PMCrossPromoFrequention frequency;
	public string trackingLink;
	public HashSet<string> keywords;
	/// <summary>
	/// Minimum gap in seconds, used only when frequency is once_per_specified_time.
	/// </summary>
	public int specifiedFrequenctionTime = 1;
	/// <summary>
	/// When set, WasDisplayed calls its AdShowed before recording the display time.
	/// </summary>
	public Ad lastKeyword;

	private int priority;
	public string link;
	/// <summary>
	/// Last time the app was shown; DateTime.MinValue when nothing is stored, which lets
	/// CanBeDisplayed pass for every frequency.
	/// </summary>
	private DateTime lastDisplayTime;

	public PMCrossPromoApplication ()
	{
		// appId is still unset here, so this reads a different key than the one used once appId is
		// assigned; ParseApplicationsConfig calls RefreshLastDisplayTime again after setting
		// appId.
		lastDisplayTime = PMUtils.PlayerPrefsGetDate ("PMCP_" + appId + "_" + this.priority, DateTime.MinValue);
	}

	public int Priority {
		get {
			return this.priority;
		}
		set {
			// Changing priority changes the PlayerPrefs key, so the stored time is reloaded for
			// the new key; setting the same value skips the reload.
			if (this.priority != value) {
				this.priority = value;
				RefreshLastDisplayTime ();
			}
		}
	}

	public void RefreshLastDisplayTime()
	{
		this.lastDisplayTime = PMUtils.PlayerPrefsGetDate ("PMCP_" + appId + "_" + this.priority, DateTime.MinValue);
	}

	public PMCrossPromoVideoData GetVideo ()
	{
		// Expects videoAds to be non-null; IsAnyVideoAd covers the null case.
		if (this.videoAds.Count <= 0) {
			return null;
		}

		float cumulativeChance = 0;
		float randomChance = UnityEngine.Random.Range (0, 1f);

		if (BRANODEX.Utils.PMLogger.DEBUG) Debug.Log ("PMCrossPromoApplication :: GetVideo :: random=" + randomChance);

		// Example: chances 0.2, 0.5, 0.3 with a draw of 0.6 give sums 0.2 then 0.7, so index 1 is
		// returned; if the chances add up to less than the draw, the loop ends and the first video
		// is used.
		for (int i = 0; i != this.videoAds.Count; i++) {
			cumulativeChance += this.videoAds [i].chance;

			if (BRANODEX.Utils.PMLogger.DEBUG) Debug.Log ("PMCrossPromoApplication :: GetVideo :: random vs actualRand <" + randomChance + ", " + cumulativeChance + ">");

			if (cumulativeChance >= randomChance) {
				return this.videoAds [i];
			}
		}

		return this.videoAds [0];
	}

	public PMCrossPromoVideoData GetInterstitialVideo ()
	{
		if (this.interstitialVideoAds.Count <= 0) {
			return null;
		}

		float cumulativeChance = 0;
		float randomChance = UnityEngine.Random.Range (0, 1f);

		if (BRANODEX.Utils.PMLogger.DEBUG) Debug.Log ("PMCrossPromoApplication :: GetInterstitialVideo :: random=" + randomChance);

		for (int i = 0; i != this.interstitialVideoAds.Count; i++) {
			cumulativeChance += this.interstitialVideoAds [i].chance;

			if (BRANODEX.Utils.PMLogger.DEBUG) Debug.Log ("PMCrossPromoApplication :: GetInterstitialVideo :: random vs actualRand <" + randomChance + ", " + cumulativeChance + ">");

			if (cumulativeChance >= randomChance) {
				return this.interstitialVideoAds [i];
			}
		}

		return this.interstitialVideoAds [0];
	}

	public PMCrossPromoCreative GetCreative ()
	{
		if (this.creatives.Count <= 0) {
			return null;
		}

		float cumulativeChance = 0;
		float randomChance = UnityEngine.Random.Range (0, 1f);

		if (BRANODEX.Utils.PMLogger.DEBUG) Debug.Log ("PMCrossPromoApplication :: GetCreative :: random=" + randomChance);

		for (int i = 0; i!= this.creatives.Count; i++) {
			// PercentageChance is a fraction in 0..1, because ParseApplicationCreatives divides
			// the configured percent by 100.
			cumulativeChance += this.creatives [i].PercentageChance;

			if (BRANODEX.Utils.PMLogger.DEBUG) Debug.Log ("PMCrossPromoApplication :: GetCreative :: random vs actualRand <" + randomChance + ", " + cumulativeChance + ">");

			if (cumulativeChance >= randomChance) {
				if (BRANODEX.Utils.PMLogger.DEBUG) Debug.Log ("PMCrossPromoApplication :: SHOWING :: creatives=" + this.creatives [i].Id);
				return this.creatives [i];
			}
		}

		return this.creatives [0];
	}

	public PMCrossPromoCreative GetBanner ()
	{
		if (this.banners.Count <= 0) {
			return null;
		}

		float cumulativeChance = 0;
		float randomChance = UnityEngine.Random.Range (0, 1f);
		// Banners use the same cumulative draw as creatives, without logging.
		for (int i = 0; i != this.banners.Count; i++) {
			cumulativeChance += this.banners [i].PercentageChance;

			if (cumulativeChance >= randomChance) {
				return this.banners[i];
			}
		}

		return this.banners [0];
	}
	
	public PMCrossPromoScreenAd GetScreenAd ()
	{
		if (this.screenAds.Count <= 0) {
			return null;
		}

		float cumulativeChance = 0;
		float randomChance = UnityEngine.Random.Range (0, 1f);
		for (int i = 0; i != this.screenAds.Count; i++) {
			cumulativeChance += this.screenAds [i].PercentageChance;
			
			if (cumulativeChance >= randomChance) {
				return this.screenAds[i];
			}
		}
		
		return this.screenAds [0];
	}

	public bool CanBeDisplayed ()
	{
		// Example for once_per_hour: a display 40 minutes ago gives TotalHours 0.67, which is
		// below 1, so the result is false; everytime and any other value fall through to true.
		if (frequency == PMCrossPromoFrequention.once_per_day) {
			if ((DateTime.Now - lastDisplayTime).TotalDays < 1) {
				return false;
			}
		} else if (frequency == PMCrossPromoFrequention.once_per_hour) {
			if ((DateTime.Now - lastDisplayTime).TotalHours < 1) {
				return false;
			}
		} else if (frequency == PMCrossPromoFrequention.once_per_specified_time) {
			// specifiedFrequenctionTime is in seconds, so 30 means at least 30 seconds between
			// displays.
			if ((DateTime.Now - lastDisplayTime).TotalSeconds < specifiedFrequenctionTime) {
				return false;
			}
		}

		return true;
	}

	public bool IsAnyBanner ()
	{
		if (banners == null)
			return false;
		
		if (banners.Count <= 0)
			return false;
			
		return true;
	}
	
	public bool IsAnyInterstitial ()
	{
		// Interstitial availability here means static creatives, not interstitialVideoAds.
		if (creatives == null)
			return false;
		
		if (creatives.Count <= 0)
			return false;
			
		return true;
	}

	public bool IsAnyScreenAd ()
	{
		if (BRANODEX.Utils.PMLogger.DEBUG) BRANODEX.Utils.PMLogger.Log ("PMCrossPromoApplication :: IsAnyScreenAd");
		if (screenAds == null)
			return false;
		
		if (screenAds.Count <= 0)
			return false;

		if (BRANODEX.Utils.PMLogger.DEBUG) BRANODEX.Utils.PMLogger.Log ("PMCrossPromoApplication :: IsAnyScreenAd YES");
		return true;
	}

	public bool IsAnyVideoAd ()
	{
		if (BRANODEX.Utils.PMLogger.DEBUG) BRANODEX.Utils.PMLogger.Log ("PMCrossPromoApplication :: IsAnyVideoAd");
		if (videoAds == null)
			return false;
		
		if (videoAds.Count == 0)
			return false;

		if (BRANODEX.Utils.PMLogger.DEBUG) BRANODEX.Utils.PMLogger.Log ("PMCrossPromoApplication :: IsAnyVideoAd YES");
		return true;
	}

	public bool IsAnyInterstitialVideo ()
	{
		if (BRANODEX.Utils.PMLogger.DEBUG) BRANODEX.Utils.PMLogger.Log ("PMCrossPromoApplication :: IsAnyInterstitialVideoAd");
		if (interstitialVideoAds == null)
			return false;
		
		if (interstitialVideoAds.Count == 0)
			return false;

		if (BRANODEX.Utils.PMLogger.DEBUG) BRANODEX.Utils.PMLogger.Log ("PMCrossPromoApplication :: IsAnyInterstitialVideoAd YES");
		return true;
	}

	public void WasDisplayed()
	{
		if (lastKeyword != null) {
			lastKeyword.AdShowed ();
		}

		// Uses local DateTime.Now, matching the comparisons in CanBeDisplayed.
		this.lastDisplayTime = DateTime.Now;
		// Stored under the same appId/priority key that the constructor and RefreshLastDisplayTime
		// read, so the limit survives restarts.
		PMUtils.PlayerPrefsSetDate ("PMCP_" + appId + "_" + this.priority, this.lastDisplayTime);
	}

	public bool AppIsInstalled ()
	{
		return PluginManager.AppIsInstalled (this.appId);
	}
}
