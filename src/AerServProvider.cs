using UnityEngine;
using System.Collections;
using PM.Utils;

#if UNITY_IPHONE

public class AerServProvider : MonoBehaviour, IProvider, IBannerProvider, IVideoAds, IVideoTracking, IInterstitialTracking, IAdsProvider, ICachedInterstitial 
{
	enum AerServType
	{
		banner = 0,
		video = 1,
		interstitial = 2,
	};	
	
	private const int AD_FAILED = 0;
	private const int AD_LOADED = 1;
	private const int AD_COMPLETED = 2;
	private const int AD_CLICKED = 3;
	private const int AD_DISMISSED = 4;
	private const int PRELOAD_READY = 5;
	private const int VC_READY = 7;
	private const int VC_REWARDED = 8;
	
	//Basic.
	public bool IsProviderEnable
	{
		get { return isProviderEnable; }
		set { isProviderEnable = value; }
	}
	
	//Points
	private int successPoints = 1;

	private bool isProviderEnable = true;
	private bool isVideoEnable = true;
	private bool isBannerEnable = true;
	private bool isBannerShow = false;
	private bool isVideoCached = false;
	private bool whileVideoCaching = false;
	private bool isVideoShowed = false;
	
	private bool hasCachedInterstitial = false;
	private bool whileCachingInterstitial = false;
	
	private string bannerSmallId;
	private string bannerBigId;
	private string videoId;
	private string interstitialId;
	
	private static AerServProvider instance = null;
	private bool isAdShow = false;
	
	public event AdAction FalseBackFromBackgroundEvent;

    public void Initialize(UnityEngine.Transform parent, string[] ids)
    {
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("START AerServ INITIALIZE");
        }

        instance = this;

        if (parent != null)
        {
            this.transform.parent = parent;
        }

        AerServ.SDK.InitSdk(ids[0]);				// app id
        bannerSmallId = ids[1];
        bannerBigId = ids[2];
        videoId = ids[3];
        interstitialId = ids[4];

        if (PMLogger.DEBUG)
        {
            PMLogger.Log("STOP AerServ INITIALIZE");
        }
    }
	
	private void OnFalseBackFromBackground()
	{
		if (FalseBackFromBackgroundEvent != null)
		{
			FalseBackFromBackgroundEvent();
		}
	}
	
	private void HandleAerServEvents(int eventType, string args, AerServType type)
	{
		switch (eventType)
		{
		case AD_FAILED:
			{
			if(PMLogger.DEBUG)	{	PMLogger.Log("AerServProvider :: HandleAerServEvents :: AD_FAILED :: " + type);	}
			if(type == AerServType.banner) //BANNER OFF
			{
				if(isBannerShow)
				{	
					isBannerShow = false;
					AerServ.SDK.KillBanner();
					this.OnBannerNotShown();
				}
			}
			else if(type == AerServType.video) //VIDEO OFF
			{
				if(whileVideoCaching)
				{
					whileVideoCaching = false;	
					this.OnVideoCachedFailEvent("AS");
				}
				else if(isVideoShowed)
				{
					isVideoShowed = false;	
					StartCoroutine(WaitBeforeFailVideo());
				}
			}
			else if(type == AerServType.interstitial) //INTERSTITIAL OFF
			{
				if(whileCachingInterstitial)
				{
					whileCachingInterstitial = false;	
					this.OnInterstitialCachedFailEvent("AS");
				}
				else if(type == AerServType.interstitial && isAdShow)
				{
					isAdShow = false;
					this.OnAdFail();
				}
			}
			}break;
			
		case AD_LOADED:
			{
			if(PMLogger.DEBUG)	{	PMLogger.Log("AerServProvider :: HandleAerServEvents :: AD_LOADED :: " + type);	}
			if(type == AerServType.video) //VIDEO ON
			{
				this.OnVideoDisplayEvent("AS");	
			}
			else if(type == AerServType.interstitial) //INTERSTITIAL ON
			{
				this.OnInterstitialDisplayEvent("AS");	
			}
			}break;
			
		case AD_COMPLETED:
			{
			if(PMLogger.DEBUG)	{	PMLogger.Log("AerServProvider :: HandleAerServEvents :: AD_COMPLETED :: " + type);	}
			if(type == AerServType.video) //VIDEO OFF
			{
				if(isVideoShowed)
				{
					isVideoShowed = false;
					successPoints = 1;
					StartCoroutine(WaitBeforeSuccessVideo());
				}
			}
			else if(type == AerServType.interstitial) //INTERSTITIAL OFF
			{
				if(isAdShow)
				{
					isAdShow = false;
					this.OnFalseBackFromBackground();
					this.OnEndOfAd();
				}
			}
			}break;
			
		case AD_CLICKED:
			{
			if(PMLogger.DEBUG)	{	PMLogger.Log("AerServProvider :: HandleAerServEvents :: AD_CLICKED :: " + type);	}
			if(type == AerServType.banner)
			{
				if(isBannerShow)
				{	
					this.OnFalseBackFromBackground();
					this.OnClickOnBanner();
				}
			}
			else if(type == AerServType.video)
			{
				this.OnVideoClickEvent("AS");
			}
			else if(type == AerServType.interstitial)
			{
				this.OnInterstitialClickedEvent("AS");
			}
			}break;
			
		case AD_DISMISSED:
			{
			if(PMLogger.DEBUG)	{	PMLogger.Log("AerServProvider :: HandleAerServEvents :: AD_DISMISSED :: " + type);	}
			if(type == AerServType.banner) //BANNER OFF
			{
				if(isBannerShow)
				{	
					isBannerShow = false;
					this.OnBannerNotShown();
				}
			}
			else if(type == AerServType.interstitial) //INTERSTITIAL OFF
			{
				if(isAdShow)
				{
					isAdShow = false;
					this.OnFalseBackFromBackground();
					this.OnEndOfAd();
				}
			}
			else if(type == AerServType.video) //VIDEO OFF
			{
				if(isVideoShowed)
				{
					isVideoShowed = false;	
					StartCoroutine(WaitBeforeCancelVideo());	
				}
			}
			}break;
			
		case PRELOAD_READY:
			{
			if(PMLogger.DEBUG)	{	PMLogger.Log("AerServProvider :: HandleAerServEvents :: PRELOAD_READY :: " + type);		}
			if(type == AerServType.video) //VIDEO CACHED
			{
				this.OnVideoCachedSuccessfulEvent("AS");
				isVideoCached = true;
				whileVideoCaching = false;
			}
			else if(type == AerServType.interstitial) //CACHED INTERSTITIAL 
			{
				this.OnInterstitialCachedSuccessfulEvent("AS");
				hasCachedInterstitial = true;
				whileCachingInterstitial = false;
			}
			}break;
			
		case VC_READY:
			{
			if(PMLogger.DEBUG)	{	PMLogger.Log("AerServProvider :: HandleAerServEvents :: VC_READY :: " + type);		}
			}break;
			
		case VC_REWARDED:
			{
			if(PMLogger.DEBUG)	{	PMLogger.Log("AerServProvider :: HandleAerServEvents :: VC_REWARDED :: " + type);		}
			}break;
			
		default:
			break;
		}
	}
	
	//=============================================== BANNER ===============================================//	
	
	//Callback.
	[AOT.MonoPInvokeCallback(typeof(AerServ.OnAerServEvent))]
	private static void AerServBannerEventCallBack(int eventType, string args)
	{
		if (instance != null)
		{
			instance.HandleAerServEvents(eventType, args, AerServType.banner);
		}
	}


	//Events.
	public event AdActionString ClickOnBannerEvent;
	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;

	private void OnBannerHide()
	{
		if (BannerHideEvent != null)
		{
			BannerHideEvent();
		}
	}

	private void OnBannerNotShown()
	{
		if (BannerIsNotShownEvent != null)
		{
			BannerIsNotShownEvent();
		}
	}
	
	private void OnClickOnBanner()
	{
		if (ClickOnBannerEvent != null)
		{
			ClickOnBannerEvent("AS");
		}
	}
	
	public bool ShowBanner(BannerPosition bannerPosition)
	{
		int orientation = 1;
		
		if(bannerPosition == BannerPosition.up_center || bannerPosition == BannerPosition.up_left || bannerPosition == BannerPosition.up_right)
		{
			orientation = 0;
		}
		
		isBannerShow = true;
		
		if(PluginManager.GetDeviceType() == PMDeviceType.iPad1 || PluginManager.GetDeviceType() == PMDeviceType.iPad2 ||
			PluginManager.GetDeviceType() == PMDeviceType.iPad3 ||
			PluginManager.GetDeviceType() == PMDeviceType.iPad4 ||
			PluginManager.GetDeviceType() == PMDeviceType.iPadAir ||
			PluginManager.GetDeviceType() == PMDeviceType.iPadMini || PluginManager.GetDeviceType() == PMDeviceType.iPadMiniRetina ||
			PluginManager.GetDeviceType() == PMDeviceType.iPadMiniRetina2 || PluginManager.GetDeviceType() == PMDeviceType.iPadMiniRetina3 ||
			PluginManager.GetDeviceType() == PMDeviceType.iPadPro || PluginManager.GetDeviceType() == PMDeviceType.iPadAir2) //iPad
		{
			AerServ.SDK.ShowBanner(bannerBigId, 728, 90, orientation, AerServBannerEventCallBack);
		}
		else
		{
			AerServ.SDK.ShowBanner(bannerSmallId, 320, 50, orientation, AerServBannerEventCallBack);
		}
		return true;
	}
	
	public bool HideBanner()
	{
		if(isBannerShow)
		{
			AerServ.SDK.KillBanner();
		}
		isBannerShow = false;
		StartCoroutine(WaitBeforeBannerHide());
		return true;
	}
	
	public bool IsBannerShowed
	{
		get { return isBannerShow; }
	}
	
	public bool IsBannerEnable
	{
		get { return isBannerEnable; }
		set { isBannerEnable = value; }
	}	
	
	IEnumerator WaitBeforeBannerHide()
	{
		yield return new WaitForEndOfFrame();
		this.OnBannerHide();	
	}
	
	//============================================ INTERSTITIAL ============================================//
	
	//Callback.
	[AOT.MonoPInvokeCallback(typeof(AerServ.OnAerServEvent))]
	private static void AerServInterstitialEventCallBack(int eventType, string args)
	{
		if (instance != null)
		{
			instance.HandleAerServEvents(eventType, args, AerServType.interstitial);
		}
	}
	
	//Actions
	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction EndOfMoreGamesEvent;

	private void OnEndOfAd()
	{
		if (EndOfAdEvent != null)
		{
			EndOfAdEvent();
		}
	}

	private void OnAdFail()
	{
		if (AdFailEvent != null)
		{
			AdFailEvent();
		}
	}

	private void OnEndOfMoreGames()
	{
		if (EndOfMoreGamesEvent != null)
		{
			EndOfMoreGamesEvent();
		}
	}
	
	public bool ShowAd(string variant)
	{
		if(!isAdShow)
		{
			isAdShow = true;
			if(hasCachedInterstitial) //Show cached interstitial
			{
				hasCachedInterstitial = false;
				AerServ.SDK.ShowInterstitial();
			}
			else //Request of interstitial
			{
				this.OnGetInterstitialRequestEvent("AS", variant);
				AerServ.SDK.LoadInterstitial(interstitialId, AerServInterstitialEventCallBack);
			}
		}
		return true;
	}
	
	public bool ShowMoreGames(string variant)
	{
		return false;
	}
	
	public bool IsCached
	{
		get { return hasCachedInterstitial; }
	}
	
	public bool IsAdShowed
	{
		get { return isAdShow; }
	}
	
	public void CacheInterstitial(string variant)
	{
		if(!hasCachedInterstitial && !whileCachingInterstitial)
		{
			this.OnGetInterstitialRequestEvent("AS", variant);
			whileCachingInterstitial = true;
			AerServ.SDK.PreloadInterstitial(interstitialId, AerServInterstitialEventCallBack);
		}
	}
	
	public bool IsInterstitialCached()
	{
		return hasCachedInterstitial;
	}
	
	//============================================ VIDEO ============================================//
	
	//Callback.
	[AOT.MonoPInvokeCallback(typeof(AerServ.OnAerServEvent))]
	private static void AerServVideoEventCallBack(int eventType, string args)
	{
		if (instance != null)
		{
			instance.HandleAerServEvents(eventType, args, AerServType.video);
		}
	}

	//Events.
	public event AdActionInt VideoWatchedWithSuccessEvent;
	public event AdAction FailWhileWathchingVideoEvent;
	public event AdAction VideoWatchingCaneceledEvent;
	
	IEnumerator WaitBeforeCancelVideo()
	{
		yield return new WaitForEndOfFrame();
		this.OnFalseBackFromBackground();
		this.OnVideoWatchingCaneceled();
	}
	
	IEnumerator WaitBeforeFailVideo()
	{
		yield return new WaitForEndOfFrame();
		this.OnFailWhileWathchingVideo();
	}	
	
	IEnumerator WaitBeforeSuccessVideo()
	{
		yield return new WaitForEndOfFrame();
		this.OnFalseBackFromBackground();
		this.OnVideoWatchedWithSuccess(successPoints);
	}
	
	private void OnVideoWatchingCaneceled()
	{
		if (VideoWatchingCaneceledEvent != null)
		{
			VideoWatchingCaneceledEvent();
		}
	}
	
	private void OnVideoWatchedWithSuccess(int points)
	{
		if (VideoWatchedWithSuccessEvent != null)
		{
			VideoWatchedWithSuccessEvent(points);
		}
	}
	
	private void OnFailWhileWathchingVideo()
	{
		if (FailWhileWathchingVideoEvent != null)
		{
			FailWhileWathchingVideoEvent();
		}
	}
	
	//Methods.
	public PMVideoAvailability Availability
	{
		get { return PMVideoAvailability.after_cache; }
	}
	
	public bool IsVideoAvailable()
	{
		if(isVideoCached) { return true; }
		return false;
	}

	public void CacheVideo(string variant)
	{
		if(!isVideoCached && !whileVideoCaching)
		{
			whileVideoCaching = true;
			this.OnGetVideoRequestEvent("AS", variant);
			AerServ.SDK.PreloadInterstitial(videoId, AerServVideoEventCallBack);
		}
	}
	
	public void ShowVideoForCoin(string variant)
	{
		if(isVideoCached) //VIDEO IS CACHED
		{
			isVideoShowed = true;
			isVideoCached = false;
			AerServ.SDK.ShowInterstitial();
		}
	}
	
	public bool IsVideoEnable
	{
		get { return isVideoEnable; }
		set { isVideoEnable = value; }
	}

	public event AdActionString VideoCachedSuccessfulEvent;
	public event AdActionString VideoCachedFailEvent;
	public event AdActionString VideoClickEvent;
	public event AdActionString VideoDisplayEvent;
	public event AdActionDoubleString GetVideoRequestEvent;
	
	protected virtual void OnGetVideoRequestEvent(string providerTag, string variant)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("-----> Reporting OnGetVideoRequestEvent for: " + providerTag);
		}
		if (GetVideoRequestEvent != null)
		{
			GetVideoRequestEvent(providerTag, variant);
		}
	}	
	
	protected virtual void OnVideoCachedSuccessfulEvent(string providerTag)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("-----> Reporting OnVideoCachedSuccessfulEvent for: " + providerTag);
		}
		if (VideoCachedSuccessfulEvent != null)
		{
			VideoCachedSuccessfulEvent(providerTag);
		}
	}
	
	protected virtual void OnVideoCachedFailEvent(string providerTag)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("-----> Reporting OnVideoCachedFailEvent for: " + providerTag);
		}
		if (VideoCachedFailEvent != null)
		{
			VideoCachedFailEvent(providerTag);
		}
	}

	protected virtual void OnVideoClickEvent(string providerTag)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("-----> Reporting OnVideoClickEvent for: " + providerTag);
		}
		if (VideoClickEvent != null)
		{
			VideoClickEvent(providerTag);
		}
	}

	protected virtual void OnVideoDisplayEvent(string providerTag)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("-----> Reporting OnVideoDisplayEvent for: " + providerTag);
		}
		if (VideoDisplayEvent != null)
		{
			VideoDisplayEvent(providerTag);
		}
	}
	
	//============================================ INTERSTITIAL TRACKING ============================================//
	
	//Events.
	public event AdActionString InterstitialCachedSuccessfulEvent;
	public event AdActionString InterstitialCachedFailEvent;
	public event AdActionString InterstitialClickedEvent;
	public event AdActionString InterstitialDisplayEvent;
	public event AdActionDoubleString GetInterstitialRequestEvent;
	
	private void OnGetInterstitialRequestEvent(string providerTag, string variant)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("-----> Reporting GetInterstitialRequestEvent for: " + providerTag);
		}
		if (GetInterstitialRequestEvent != null)
		{
			GetInterstitialRequestEvent(providerTag, variant);
		}
	}	

	private void OnInterstitialCachedSuccessfulEvent(string providerTag)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("-----> Reporting OnInterstitialCachedSuccessfulEvent for: " + providerTag);
		}
		if (InterstitialCachedSuccessfulEvent != null)
		{
			InterstitialCachedSuccessfulEvent(providerTag);
		}
	}

	private void OnInterstitialCachedFailEvent(string providerTag)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("-----> Reporting OnInterstitialCachedFailEvent for: " + providerTag);
		}
		if (InterstitialCachedFailEvent != null)
		{
			InterstitialCachedFailEvent(providerTag);
		}
	}

	private void OnInterstitialClickedEvent(string providerTag)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("-----> Reporting OnInterstitialClickedEvent for: " + providerTag);
		}
		if (InterstitialClickedEvent != null)
		{
			InterstitialClickedEvent(providerTag);
		}
	}

	private void OnInterstitialDisplayEvent(string providerTag)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("-----> Reporting OnInterstitialDisplayEvent for: " + providerTag);
		}
		if (InterstitialDisplayEvent != null)
		{
			InterstitialDisplayEvent(providerTag);
		}
	}
}

#endif
