/*
 * Turns a campaign's raw config lists into PMCrossPromoApplication objects and hands them to a
 * PMCrossPromoStandardLogic module, which answers every selection and click call. The constructor
 * parses at once, so the logic module is filled before any GetNext method runs. Each application
 * entry is read by position. Its creatives are split into banners, screen ads and the rest, and
 * for each one the image whose size or aspect ratio best fits the current screen is chosen.
 * CanShowApp also rejects apps that are already installed. Each event is raised through its On
 * method, which does nothing when no handler is attached.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using ValvitixExtension;

public class PMCrossPromoCampaign
{
	private string name;
	/// <summary>
	/// Receives every parsed Android application and makes all selection decisions; the campaign
	/// methods only forward to it.
	/// </summary>
	private IPMCrossPromoLogic logicModule;

	public PMCrossPromoCampaign (string name, List<object> applicationsConfig, string domainName, string trackerDomain)
	{
		this.name = name;
		this.logicModule = new PMCrossPromoStandardLogic ();
		ParseApplicationsConfig (applicationsConfig, domainName, trackerDomain);
	}

	public event AdAction<string> InterstitialFinnishedEvent;
	public event AdAction<string> InterstitialFailEvent;
	public event AdAction<string> InterstitialCacheFinnishedEvent;
	public event AdAction<string> InterstitialCacheFailEvent;

	void OnInterstitialFinnished (string location)
	{
		if (InterstitialFinnishedEvent != null) {
			InterstitialFinnishedEvent (location);
		}
	}

	void OnInterstitialFail (string location)
	{
		if (InterstitialFailEvent != null) {
			InterstitialFailEvent (location);
		}
	}

	void OnInterstitialCacheFinnished (string location)
	{
		if (InterstitialCacheFinnishedEvent != null) {
			InterstitialCacheFinnishedEvent (location);
		}
	}

	void OnInterstitialCacheFail (string location)
	{
		if (InterstitialCacheFailEvent != null) {
			InterstitialCacheFailEvent (location);
		}
	}

	public string Name {
		get {
			return name;
		}
	}

	public void CrossPromoWasClicked (PMCrossPromoApplication app)
	{
		this.logicModule.CrossPromoWasClicked (app);
	}

	public bool CanShowApp (PMCrossPromoApplication app)
	{
		// An installed app is never promoted, whatever the logic module would allow.
		if (!app.AppIsInstalled () && this.logicModule.CanShowApp (app)) {
			return true;
		}
		
		return false;
	}

	public PMCrossPromoApplication GetNextCrossPromo ()
	{
		return this.logicModule.GetNextApp ();
	}
	
	public PMCrossPromoApplication GetNextCrossPromoWithVideo ()
	{
		return this.logicModule.GetNextAppWithVideoAd ();
	}

	public PMCrossPromoApplication GetNextCrossPromoWithInterstitialVideo ()
	{
		return this.logicModule.GetNextAppWithInterstitialVideoAd ();
	}
	
	public PMCrossPromoApplication GetNextCrossPromoWithBanner (PMCrossPromoApplication lastApp = null)
	{
		return this.logicModule.GetNextAppWithBanner (lastApp);
	}
	
	public PMCrossPromoApplication GetNextCrossPromoWithScreenAd ()
	{
		return this.logicModule.GetNextAppWithScreenAd ();
	}

	#region PARSE

	private void ParseApplicationsConfig (List<object> applicationsConfig, string domainName, string trackerDomain)
	{
		// A single try covers the whole loop, so an exception in any entry (a bad cast or an
		// int.Parse failure) stops parsing there and keeps only the applications already added.
		try {
			if (BRANODEX.Utils.PMLogger.DEBUG) BRANODEX.Utils.PMLogger.Log ("applicationsConfig.Count=" + applicationsConfig.Count);
			for (int i = 0;i != applicationsConfig.Count; i++) {
				// Each entry is a positional list: 0 appId, 1 creatives, 2 platform, 3 priority, 4
				// start time, 5 frequency, and optionally 6 tracking path, 7 link path, 8
				// keywords, 9 video and playable segments; entries with fewer than 6 items are
				// skipped.
				List<object> applicationConfig = (applicationsConfig [i] as List<object>);
				
				if (applicationConfig.Count >= 6) {
					PMCrossPromoApplication application = new PMCrossPromoApplication ();
					application.appId = applicationConfig [0].ToString ();
					// Reloads after appId is set, because the constructor read the display time
					// before appId existed; priority is still 0 here, and the Priority setter
					// reloads again only if the parsed priority differs.
					application.RefreshLastDisplayTime ();
					// Creatives are parsed before the platform check, and this call also fills
					// application.banners and application.screenAds.
					application.creatives = ParseApplicationCreatives (application, (applicationConfig [1] as List<object>), domainName);
					if (!int.TryParse (applicationConfig [2].ToString (), out application.type)) {
						application.type = 0; //android
					}
					// Only Android entries reach the logic module; an unparsable type has already
					// been set to 0 before this check.
					if (application.type != (int)PMPlatform.Android) {
						continue;
					}
					int priority = 0;
					if (!int.TryParse (applicationConfig [3].ToString (), out priority)) {
						application.Priority = 0;
					} else {
						application.Priority = priority;
					}
					if (!DateTime.TryParse (applicationConfig [4].ToString (), out application.startTime)) {
						application.startTime = DateTime.Now;
					}
					int frequencyAsInt = 1;
					if (!int.TryParse (applicationConfig [5].ToString (), out frequencyAsInt)) {
						frequencyAsInt = 1;
					}
					// Example: 1 to 3 cast directly to the enum, -30 becomes
					// once_per_specified_time with 30 seconds, and 0 or anything above 3 becomes
					// everytime; unparsable text counts as 1.
					if (frequencyAsInt >= 1 && frequencyAsInt <= 3) {
						application.frequency = (PMCrossPromoFrequention)frequencyAsInt;
					} else if (frequencyAsInt < 0) { //assume value as seconds
						application.frequency = PMCrossPromoFrequention.once_per_specified_time;
						application.specifiedFrequenctionTime = frequencyAsInt * -1;
					} else {
						application.frequency = PMCrossPromoFrequention.everytime;
					}

					if (applicationConfig.Count > 6) {
						// Config paths are relative, and the tracker domain is put in front of
						// them.
						application.trackingLink = trackerDomain + applicationConfig [6].ToString ();
					} else {
						application.trackingLink = string.Empty;
					}

					if (applicationConfig.Count > 7) {
						// A null entry 7 leaves link null, the same as when the entry is absent.
						if (applicationConfig [7] != null) {
							application.link = trackerDomain + applicationConfig [7].ToString ();
						} else {
							application.link = null;
						}
					} else {
						application.link = null;
					}

					if (applicationConfig.Count > 8) {
						if (applicationConfig [8] != null) {
							// Keywords are trimmed and kept once each, so 'a, a ,b' yields {a, b};
							// keywords stay null when entry 8 is absent or null.
							string[] keywords = applicationConfig [8].ToString ().SplitWithoutEmpty (',');
							application.keywords = new HashSet<string> ();

							for (int j = 0; j != keywords.Length; j++) {
								if (!application.keywords.Contains (keywords [j].Trim ())) {
									application.keywords.Add (keywords [j].Trim ());
								}
							}
						}
					}

					if (applicationConfig.Count > 9) {
						// Entry 9 is a dictionary keyed by segment name; unknown keys are ignored,
						// and a missing key leaves that list null, which the IsAny methods treat
						// as none.
						Dictionary<string, object> ad = (Dictionary<string, object>)applicationConfig [9];
						foreach (var _ad in ad) {
							if (_ad.Key == "videoAds") {
								application.videoAds = ParseVideoSegment (application, (Dictionary<string, object>)_ad.Value);
							}
							if (_ad.Key == "interstitialVideoAds") {
								application.interstitialVideoAds = ParseInterstitialVideoSegment (application, (Dictionary<string, object>)_ad.Value);
							}
							if (_ad.Key == "playableAds_inter") {
								// Playable segments go to static fields shared by all
								// applications, so a later application carrying the same key
								// replaces the earlier list.
								PMCrossPromoPlayableDataCollection.playableAds_inter = ParsePlayableSegment ((Dictionary<string, object>)_ad.Value);
							}
							if (_ad.Key == "playableAds_video") {
								PMCrossPromoPlayableDataCollection.playableAds_video = ParsePlayableSegment ((Dictionary<string, object>)_ad.Value);
							}
						}
					}

					this.logicModule.AddApplication (application);
				}
			}
		} catch (Exception e) {
			 if (BRANODEX.Utils.PMLogger.DEBUG) BRANODEX.Utils.PMLogger.Log ("Exception while parsing campaign: " + e.Message);
		}
	}

	private List<PMCrossPromoVideoData> ParseInterstitialVideoSegment (PMCrossPromoApplication app, Dictionary<string, object> interstitialVideoAds)
	{
		UnityEngine.Debug.LogError ("parse interstitial videos");
		List<PMCrossPromoVideoData> videos = new List<PMCrossPromoVideoData> ();

		List<object> m_dictInterstitialVideoAd = null;
			
		if (interstitialVideoAds != null) {
			// Only the value of the last dictionary entry survives this loop; that value must be a
			// list of per-video dictionaries.
			foreach (var arrayData in interstitialVideoAds) {
				m_dictInterstitialVideoAd = (List<object>)arrayData.Value;
			}
		}

		if (m_dictInterstitialVideoAd != null) {
			for (int j = 0; j < m_dictInterstitialVideoAd.Count; j++) {	
				PMCrossPromoVideoData generatedVideo = new PMCrossPromoVideoData ();

				foreach (var dictData in (Dictionary<string, object>)m_dictInterstitialVideoAd [j]) {
					if (dictData.Key == "chance") {
						// Config chance is a percent, so 25 becomes 0.25, matching the 0..1 draw
						// in GetInterstitialVideo; InvariantCulture keeps the decimal format
						// fixed.
						generatedVideo.chance = (Convert.ToSingle (dictData.Value, CultureInfo.InvariantCulture)) / 100f;
					}
					
					if (dictData.Key == "videoURL") {
						generatedVideo.videoURL = dictData.Value.ToString ();
					}

					if (dictData.Key == "videoDuration") {
						// int.Parse throws on non-numeric text, which ends the whole campaign
						// parse through the outer catch.
						generatedVideo.videoDuration = int.Parse (dictData.Value.ToString ());
					}
					
					if (dictData.Key == "videoExitTime") {
						generatedVideo.videoExitTime = int.Parse (dictData.Value.ToString ());
					}
					
					if (dictData.Key == "loop") {
						generatedVideo.loop = dictData.Value.ToString ();
					}
				}
				
				videos.Add (generatedVideo);
			}
		}

		return videos;
	}

	private List<PMCrossPromoVideoData> ParseVideoSegment (PMCrossPromoApplication app, Dictionary<string, object> videoAds)
	{
		List<PMCrossPromoVideoData> videos = new List<PMCrossPromoVideoData> ();
		
		List<object> m_dictVideoAd = null;
		
		if (videoAds != null) {
			foreach (var arrayData in videoAds) {
				// As in the interstitial parser, only the last entry's list is used.
				m_dictVideoAd = (List<object>)arrayData.Value;
			}
		} 

		if (m_dictVideoAd != null) {
			for (int j = 0; j < m_dictVideoAd.Count; j++) {	
				PMCrossPromoVideoData generatedVideo = new PMCrossPromoVideoData ();
				
				foreach (var dictData in (Dictionary<string, object>)m_dictVideoAd [j]) {
					if (dictData.Key == "chance") {
						generatedVideo.chance = (Convert.ToSingle (dictData.Value, CultureInfo.InvariantCulture)) / 100f;
					}

					if (dictData.Key == "videoURL") {
						generatedVideo.videoURL = dictData.Value.ToString ();
					}

					if (dictData.Key == "videoDuration") {
						generatedVideo.videoDuration = int.Parse (dictData.Value.ToString ());
					}

					if (dictData.Key == "videoExitTime") {
						// The configured value is ignored here: any videoExitTime key sets 5,
						// whereas the interstitial parser reads the number.
						generatedVideo.videoExitTime = 5;
					}

					if (dictData.Key == "loop") {
						generatedVideo.loop = dictData.Value.ToString ();
					}
				}	
				videos.Add (generatedVideo);
			}
		}	

		return videos;
	}

	private List<PMCrossPromoPlayableData> ParsePlayableSegment (Dictionary<string, object> playableAds)
	{
		List<PMCrossPromoPlayableData> playables = new List<PMCrossPromoPlayableData> ();
		
		List<object> m_playableAd = null;
		
		if (playableAds != null) {
			foreach (var arrayData in playableAds) {
				m_playableAd = (List<object>)arrayData.Value;
			}
		} 

		if (m_playableAd != null) {
			for (int j = 0; j < m_playableAd.Count; j++) {	
				PMCrossPromoPlayableData generatedVideo = new PMCrossPromoPlayableData ();
				
				foreach (var dictData in (Dictionary<string, object>)m_playableAd [j]) {
					if (dictData.Key == "chance") {
						// Unlike the video parsers, chance is stored as given, without dividing by
						// 100.
						generatedVideo.chance = (Convert.ToSingle (dictData.Value, CultureInfo.InvariantCulture)); 
					}
					
					if (dictData.Key == "playableURL") {
						generatedVideo.playableURL = dictData.Value.ToString ();
					}

				}	
				playables.Add (generatedVideo);
			}
		}	
		
		return playables;
	}

	private List<PMCrossPromoCreative> ParseApplicationCreatives (PMCrossPromoApplication app, List<object> linksConfig, string domainName)
	{
		float linkChance = 0;
		// Screen aspect as height over width, e.g. 1920/1080 = 1.78 in portrait and 0.56 in
		// landscape; used to match full-screen and rect images.
		float ratio = (float)UnityEngine.Screen.height / (float)UnityEngine.Screen.width;
		List<PMCrossPromoCreative> creatives = new List<PMCrossPromoCreative> ();
		// Banners and screen ads are written onto the app directly while other creatives are
		// returned; both lists start empty, so an app with none still has non-null lists.
		app.banners = new List<PMCrossPromoCreative> ();
		app.screenAds = new List<PMCrossPromoScreenAd> ();

		for (int i = 0;i != linksConfig.Count; i++) {	
			// Entry 0 is a percent chance; unparsable text means 100, which becomes 1.0 after the
			// division below.
			if (!float.TryParse (Convert.ToString ((linksConfig [i] as List<object>) [0], CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out linkChance)) {
				linkChance = 100;
			}
			
			linkChance /= 100;
			
			List<object> images = ((linksConfig [i] as List<object>) [1] as List<object>);
			// An unparsable type stays -1 and, unless it matches banner or screenAd, goes to
			// ParseCreative, which returns null for anything but fullscreen or rect.
			int type = -1;
			if (!int.TryParse ((linksConfig [i] as List<object>) [2].ToString (), out type)) {
				type = -1;
			}
			PMCrossPromoCreative creative = null;
			if (type == (int)PMCrossPromoCreativeType.banner) {
				creative = ParseBanner (app, (PMCrossPromoCreativeType)type, linkChance, images, domainName);
				if (creative != null) {
					// Id is the 1-based position in linksConfig, shared across all three lists:
					// entries banner then fullscreen give the banner '1' and the creative '2', and
					// dropped entries leave gaps.
					creative.Id = (i + 1).ToString ();
					app.banners.Add (creative);
				}
			} else if (type == (int)PMCrossPromoCreativeType.screenAd) {
				Vector2 position;
				// Screen-ad entries carry extra fields: 3 and 4 are position percents, 5 is the
				// height percent and 6 is the alignment as an integer; all percents become
				// fractions.
				position.x = Convert.ToSingle ((linksConfig [i] as List<object>) [3], CultureInfo.InvariantCulture) / 100;
				position.y = Convert.ToSingle ((linksConfig [i] as List<object>) [4], CultureInfo.InvariantCulture) / 100;
				float screenAdHeightPercentage = Convert.ToSingle ((linksConfig [i] as List<object>) [5], CultureInfo.InvariantCulture) / 100;
				PMCrossPromoCreativeAligment aligment = (PMCrossPromoCreativeAligment)int.Parse ((linksConfig [i] as List<object>) [6].ToString ());

				creative = ParseScreenAd (app, (PMCrossPromoCreativeType)type, linkChance, images, domainName, position, screenAdHeightPercentage, aligment);
				if (creative != null) {
					creative.Id = (i + 1).ToString ();
					app.screenAds.Add (creative as PMCrossPromoScreenAd);
				}
			} else {
				creative = ParseCreative (app, (PMCrossPromoCreativeType)type, linkChance, images, domainName, ratio);
				
				if (creative != null) {
					creative.Id = (i + 1).ToString ();
					creatives.Add (creative);
				}
			}
		}

		return creatives;
	}

	private PMCrossPromoScreenAd ParseScreenAd (PMCrossPromoApplication app, PMCrossPromoCreativeType type, float chance, List<object> images, string domainName, Vector2 position, float screenAdHeightPercentage, PMCrossPromoCreativeAligment aligment)
	{
		string link = null;
		float height;
		float width;
		
		// Target height in pixels: 0.2 of a 1920-pixel screen is 384.
		float ratio = screenAdHeightPercentage * UnityEngine.Screen.height;

		for (int i = 0; i != images.Count; i++) {	
			width = Convert.ToSingle ((images [i] as List<object>) [1], CultureInfo.InvariantCulture);
			height = Convert.ToSingle ((images [i] as List<object>) [2], CultureInfo.InvariantCulture);

			// Image entries are ratio, width, height, path; an image whose height equals the
			// target and fits the screen width is taken and ends the loop.
			if (Mathf.Abs (ratio - height) <= 0.01f) {
				if (UnityEngine.Screen.width >= width) {
					link = domainName + (images [i] as List<object>) [3].ToString ();
					break;
				}
			} else if (link == null) {
				// Until some image is chosen, each is scaled to the target height: at 384, a
				// 400x200 image becomes 768 wide and fits a 1080 screen, while 600x200 becomes
				// 1152 and does not; a later exact-height match still overrides this fallback.
				float newWidth = width * ratio / height;

				if (UnityEngine.Screen.width >= newWidth) {
					link = domainName + (images [i] as List<object>) [3].ToString ();
				}
			}
		}
		
		if (link != null) {
			return new PMCrossPromoScreenAd (app, chance, link, type, position, screenAdHeightPercentage, aligment);
		}
		
		return null;
	}

	private PMCrossPromoCreative ParseBanner (PMCrossPromoApplication app, PMCrossPromoCreativeType type, float chance, List<object> images, string domainName)
	{
		string link = null;
		float outRatio = -1;
		int outWidth = -1;
		
		// The banner target is a strip 10% of screen height over the full width, about 192/1080 =
		// 0.178 on a 1080x1920 screen.
		float ratio = (UnityEngine.Screen.height * 0.1f) / UnityEngine.Screen.width;

		for (int i = 0; i != images.Count; i++) {	
			int tmpWidth = int.Parse ((images [i] as List<object>) [1].ToString ());
			
			// outRatio equals the target only after an image has matched within 0.01; from then on
			// only other matching images can replace it, and only if their width is closer to the
			// screen width.
			if (Mathf.Abs (ratio - outRatio) <= 0.01f) {
				if (Mathf.Abs (ratio - Convert.ToSingle ((images [i] as List<object>) [0], CultureInfo.InvariantCulture)) <= 0.01f && Mathf.Abs (UnityEngine.Screen.width - tmpWidth) < Mathf.Abs (UnityEngine.Screen.width - outWidth)) {//Compare ratio
					outRatio = ratio;
					outWidth = tmpWidth;
					link = domainName + (images [i] as List<object>) [3].ToString ();
				}
			} else {
				// Before any match, the image whose ratio is nearest the target is kept; outRatio
				// starts at -1, below any screen ratio, so an early image can be accepted.
				float tmpRatio = Convert.ToSingle ((images [i] as List<object>) [0], CultureInfo.InvariantCulture);
				if (Mathf.Abs (ratio - tmpRatio) <= 0.01f) {
					link = domainName + (images [i] as List<object>) [3].ToString ();
					outRatio = ratio;
					outWidth = tmpWidth;
				} else if (Mathf.Abs (ratio - tmpRatio) < Mathf.Abs (ratio - outRatio)) {//Compare ratio
					outRatio = tmpRatio;
					outWidth = tmpWidth;
					link = domainName + (images [i] as List<object>) [3].ToString ();
				}
			}
		}
		
		if (link != null) {
			return new PMCrossPromoCreative (app, chance, link, type);
		}
		
		return null;
	}

	private PMCrossPromoCreative ParseCreative (PMCrossPromoApplication app, PMCrossPromoCreativeType type, float chance, List<object> images, string domainName, float ratio)
	{
		// Only fullscreen and rect creatives are built; any other type yields null, and the caller
		// skips the entry.
		if (type == PMCrossPromoCreativeType.fullscreen) {
			return ParseCreativeType1 (app, type, chance, images, domainName, ratio);
		} else if (type == PMCrossPromoCreativeType.rect) {
			return ParseCreativeType2 (app, type, chance, images, domainName, ratio);
		}

		return null;
	}

	private PMCrossPromoCreative ParseCreativeType (PMCrossPromoApplication app, PMCrossPromoCreativeType type, float chance, List<object> images, string domainName, float ratio)
	{
		if (type == PMCrossPromoCreativeType.fullscreen) {
			return ParseCreativeType1 (app, type, chance, images, domainName, ratio);
		} else if (type == PMCrossPromoCreativeType.rect) {
			return ParseCreativeType2 (app, type, chance, images, domainName, ratio);
		}

		return null;
	}

	private PMCrossPromoCreative ParseCreativeType1 (PMCrossPromoApplication app, PMCrossPromoCreativeType type, float chance, List<object> images, string domainName, float ratio)
	{
		string link = null;
		
		for (int i = 0; i != images.Count; i++) {			
			// An exact pixel match returns at once; otherwise the last image within 0.01 of the
			// screen ratio is used. Example: on 1080x1920, a 1.78 image of 720x1280 is kept until
			// a 1080x1920 image returns directly.
			if (UnityEngine.Screen.width == int.Parse ((images [i] as List<object>) [1].ToString ()) && UnityEngine.Screen.height == int.Parse ((images [i] as List<object>) [2].ToString ())) {
				return new PMCrossPromoCreative (app, chance, domainName + (images [i] as List<object>) [3].ToString (), type);
			} else if (Mathf.Abs (ratio - Convert.ToSingle ((images [i] as List<object>) [0], CultureInfo.InvariantCulture)) <= 0.01f) {
				link = domainName + (images [i] as List<object>) [3].ToString ();
			}
		}
		
		if (link != null) {
			return new PMCrossPromoCreative (app, chance, link, type);
		}
		
		return null;
	}
	
	private PMCrossPromoCreative ParseCreativeType2 (PMCrossPromoApplication app, PMCrossPromoCreativeType type, float chance, List<object> images, string domainName, float ratio)
	{
		string link = null;
		float outRatio = -1;
		int outWidth = -1;
		
		for (int i = 0; i != images.Count; i++) {	
			int tmpWidth = int.Parse ((images [i] as List<object>) [1].ToString ());
			
			// The same choice as ParseBanner, using the screen ratio instead of a banner strip.
			if (Mathf.Abs (ratio - outRatio) <= 0.01f) {
				if (Mathf.Abs (ratio - Convert.ToSingle ((images [i] as List<object>) [0], CultureInfo.InvariantCulture)) <= 0.01f && Mathf.Abs (UnityEngine.Screen.width - tmpWidth) < Mathf.Abs (UnityEngine.Screen.width - outWidth)) {//Compare ratio
					outRatio = ratio;
					outWidth = tmpWidth;
					link = domainName + (images [i] as List<object>) [3].ToString ();
				}
			} else {
				float tmpRatio = Convert.ToSingle ((images [i] as List<object>) [0], CultureInfo.InvariantCulture);
				if (Mathf.Abs (ratio - tmpRatio) <= 0.01f) {
					link = domainName + (images [i] as List<object>) [3].ToString ();
					outRatio = ratio;
					outWidth = tmpWidth;
				} else if ((ratio >= 1 && tmpRatio >= 1) || (ratio <= 1 && tmpRatio <= 1)) {
					if (Mathf.Abs (ratio - tmpRatio) < Mathf.Abs (ratio - outRatio)) {//Compare ratio
						outRatio = tmpRatio;
						outWidth = tmpWidth;
						link = domainName + (images [i] as List<object>) [3].ToString ();
					}
				}
			}
		}
		
		if (link != null) {
			return new PMCrossPromoCreative (app, chance, link, type);
		}
		
		return null;
	}

	#endregion

}
