/*
 * Connects the YouAppi binding to the plugin's interstitial and rewarded video interfaces.
 * Commands go out through static YouAppiBinding calls. Results come back as events of a
 * YouAppiManager component that Initialize creates and subscribes to. Load-success handlers set
 * videoAvailable and interstitialLoaded, the show calls clear them, and the handlers raise
 * interface events tagged "YA". Consent is passed once at Initialize, and later changes go through
 * ChangeConsent.
 */
using UnityEngine;

public class YouAppiProvider : MonoBehaviour, IProvider, IAdsProvider, IVideoAds, IVideoTracking, ICachedInterstitial, IInterstitialTracking, IConsent 
{
    private YouAppiManager manager;

    bool consent = false;

    /// <summary>
    /// Set by VideoLoadSuccessHandler and cleared by ShowVideoForCoin; IsVideoAvailable reports
    /// exactly this flag.
    /// </summary>
    bool videoAvailable = false;
    /// <summary>
    /// Set after a successful interstitial load and cleared when one is shown or fails to show.
    /// </summary>
    bool interstitialLoaded = false;

    /// <summary>
    /// Read from parameters in Initialize; both must be non-empty to be passed to the binding.
    /// </summary>
    string interstitialId = string.Empty;
    string videoId = string.Empty;

    #region IProvider implementation

    /// <summary>
    /// Always reports enabled; the setter discards its value.
    /// </summary>
    public bool IsProviderEnable 
    {
        get 
        {
            return true;
        }

        set 
        {

        }
    }

    public event AdAction FalseBackFromBackgroundEvent;

    /// <summary>
    /// ids needs at least one element. Handlers are attached before the binding starts, so manager
    /// events from then on reach them. Each call creates and subscribes another manager object.
    /// </summary>
    public void Initialize (UnityEngine.Transform parent, string[] ids) 
    {
        
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : INITIALIZE");
            
        GameObject go = new GameObject("YouAppiManager");
        go.transform.parent = parent;

        manager = go.AddComponent<YouAppiManager> ();



        manager.videoEndedEvent += VideoSuccessHandler;
        manager.videoLoadSuccessEvent += VideoLoadSuccessHandler;
        manager.videoShowFailedEvent += VideoFailHandler;
        manager.videoStartedEvent += VideoDisplayHandler;
        manager.videoLoadFailedEvent += VideoLoadFailedHandler;

        manager.interstitialLoadFailedEvent += InterstitialLoadFailedHandler;
        manager.interstitialLoadSuccessEvent += InterstitialLoadSuccessHandler;
        manager.interstitialShowFailedEvent += InterstitialFailHandler;
        manager.interstitialStartedEvent += InterstitialDisplayHandler;
        manager.interstitialEndedEvent += InterstitialEndHandler;


        interstitialId = PluginManager.GetParameter("YA_interstitialId");
        videoId = PluginManager.GetParameter("YA_videoId");

        // If only one of the two ids is configured, both are left out and the shorter call is
        // used. The consent from SetConsent is passed either way.
        if (interstitialId != string.Empty && videoId != string.Empty)
        {
            YouAppiBinding.Initialize (ids [ 0 ], consent, interstitialId, videoId);
        }
        else
        {
            YouAppiBinding.Initialize (ids [ 0 ], consent);
        }
    }

    #endregion

    #region IAdsProvider implementation

    /// <summary>
    /// Constant false; nothing here tracks whether an interstitial is on screen.
    /// </summary>
    public bool IsAdShowed
    {
        get
        {
            return false;
        }
    }

    public event AdAction AdFailEvent;
    public event AdAction EndOfAdEvent;
    public event AdAction EndOfMoreGamesEvent;



    /// <summary>
    /// Returns true without checking IsInterstitialCached and clears the cached flag. The outcome
    /// arrives later through the display, end or fail handlers.
    /// </summary>
    public bool ShowAd (string variant)
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : SHOW INTERSTITIAL");

        YouAppiBinding.ShowInterstitial ();
        interstitialLoaded = false;
        return true;
    }

    /// <summary>
    /// Returns true without showing anything.
    /// </summary>
    public bool ShowMoreGames (string variant)
    {
        return true;
    }

    #endregion

    #region IVideoAds implementation

    public PMVideoAvailability Availability 
    {
        get 
        {
            return PMVideoAvailability.after_cache;
        }
    }

    public bool IsVideoEnable 
    {
        get 
        {
            return true;
        }

        set 
        {

        }
    }

    public event AdActionInt VideoWatchedWithSuccessEvent;
    public event AdAction FailWhileWathchingVideoEvent;
    public event AdAction VideoWatchingCaneceledEvent;

    /// <summary>
    /// Only requests a load; the result comes back through VideoLoadSuccessHandler or
    /// VideoLoadFailedHandler.
    /// </summary>
    public void CacheVideo (string variant)
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : LOAD VIDEO");
            
        YouAppiBinding.LoadVideo ( );
    }

    public bool IsVideoAvailable ()
    {
        return videoAvailable;
    }

    /// <summary>
    /// Availability is cleared right after the show request, so another load success is needed
    /// before the next show.
    /// </summary>
    public void ShowVideoForCoin (string variant)
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : SHOW VIDEO");

        YouAppiBinding.ShowVideo ();
        videoAvailable = false;
    }

    #endregion

    #region IVideoTracking implementation

    public event AdActionDoubleString GetVideoRequestEvent;
    public event AdActionString VideoCachedSuccessfulEvent;
    public event AdActionString VideoCachedFailEvent;
    public event AdActionString VideoClickEvent;
    public event AdActionString VideoDisplayEvent;

    /// <summary>
    /// A finished video is reported as 1 point.
    /// </summary>
    void VideoSuccessHandler()
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : VIDEO WACHED SUCCESSFUL");

        if(VideoWatchedWithSuccessEvent != null)
            VideoWatchedWithSuccessEvent(1);
    }

    void VideoFailHandler()
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : VIDEO WATCH FAIL");

        if(FailWhileWathchingVideoEvent != null)
            FailWhileWathchingVideoEvent();       
    }

    void VideoCanceledHandler()
    {
        
    }

    void VideoLoadSuccessHandler()
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : VIDEO LOAD SUCCESSFUL");

        // Set before the event is raised, so its handlers already see IsVideoAvailable return
        // true.
        videoAvailable = true;

        if(VideoCachedSuccessfulEvent != null)
            VideoCachedSuccessfulEvent("YA");
    }

    void VideoLoadFailedHandler()
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : VIDEO LOAD FAIL");

        if(VideoCachedFailEvent != null)
            VideoCachedFailEvent("YA");
    }

    void VideoClickedHandler()
    {
        if(VideoClickEvent != null)
            VideoClickEvent("YA");
    }

    void VideoDisplayHandler()
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : VIDEO DISPLAYED");

        if(VideoDisplayEvent != null)
            VideoDisplayEvent("YA");
    }

    #endregion

    #region ICachedInterstitial implementation

    /// <summary>
    /// The request event fires right after the load is asked for, before any load result arrives.
    /// </summary>
    public void CacheInterstitial (string variant)
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : LOAD INTERSTITIAL");

        YouAppiBinding.LoadInterstitial ( );

        if (GetInterstitialRequestEvent != null)
            GetInterstitialRequestEvent ("YA", variant);
    }

    public bool IsInterstitialCached ()
    {
        return interstitialLoaded;
    }

    #endregion

    #region IInterstitialTracking implementation

    public event AdActionDoubleString GetInterstitialRequestEvent;
    public event AdActionString InterstitialCachedSuccessfulEvent;
    public event AdActionString InterstitialCachedFailEvent;
    public event AdActionString InterstitialClickedEvent;
    public event AdActionString InterstitialDisplayEvent;

    /// <summary>
    /// A failed show is reported as AdFailEvent, not as a tracking event.
    /// </summary>
    void InterstitialFailHandler()
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : INTERSTITIAL FAIL");

        interstitialLoaded = false;

        if(AdFailEvent != null)
            AdFailEvent();
    }

    void InterstitialCanceledHandler()
    {
        
    }

    void InterstitialLoadSuccessHandler()
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : INTERSTITIAL LOAD SUCCESS");

        // The event is raised before interstitialLoaded is set, so its handlers still see
        // IsInterstitialCached return false.
        if(InterstitialCachedSuccessfulEvent != null)
            InterstitialCachedSuccessfulEvent("YA");

        interstitialLoaded = true;
    }

    void InterstitialLoadFailedHandler()
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : INTERSTITIAL LOAD FAILED");

        if(InterstitialCachedFailEvent != null)
            InterstitialCachedFailEvent("YA");
    }

    void InterstitialClickedHandler()
    {
        if(InterstitialClickedEvent != null)
            InterstitialClickedEvent("YA");
    }

    void InterstitialDisplayHandler()
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : INTERSTITIAL DISPLAYED");

        if(InterstitialDisplayEvent != null)
            InterstitialDisplayEvent("YA");
    }

    /// <summary>
    /// ShowAd has already cleared interstitialLoaded, so nothing is reset here.
    /// </summary>
    void InterstitialEndHandler()
    {
        if(BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("YouAppiProvider : INTERSTITIAL END");

        if(EndOfAdEvent != null)
            EndOfAdEvent();
    }

    #endregion

    #region IConsent implementation

    /// <summary>
    /// Only stored; Initialize passes it to the binding.
    /// </summary>
    public void SetConsent(bool hasConsent)
    {
        consent = hasConsent;
    }


    /// <summary>
    /// Stores the value and forwards it to the binding at once, which matters after Initialize has
    /// run.
    /// </summary>
    public void ChangeConsent(bool changeConsent)
    {
        consent = changeConsent;
        YouAppiBinding.SetConsent (changeConsent);
    }


    #endregion
}
