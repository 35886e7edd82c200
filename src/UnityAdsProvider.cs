/*
 * Adapts Unity Ads rewarded video to the plugin's provider, video, tracking, touch and consent
 * interfaces. Initialize starts the SDK with the first id and applies the stored consent.
 * IsVideoAvailable polls the SDK for the placement and reports a newly ready state as a cache
 * success. ShowVideoForCoin raises its tracking events, blocks touches and starts the show.
 * HandleShowVideoResult turns the result into a success, cancel or failure event, and each of
 * those re-enables touches through a counter.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class UnityAdsProvider : MonoBehaviour, IProvider, IVideoAds, ITouchesDisablingPossible, IVideoTracking, IConsent
{
    #region Events Declaration

    public event AdAction FalseBackFromBackgroundEvent;
	void OnFalseBackFromBackground()
	{
		if(FalseBackFromBackgroundEvent != null)
			FalseBackFromBackgroundEvent();
	}

    #endregion


    /// <summary>
    /// Remembers that the ready state was already reported, so the cached event fires once per
    /// change from not ready to ready.
    /// </summary>
    private bool isVideoCached = false;
    /// <summary>
    /// Set just before Show and cleared by the result callback; while it is set, IsVideoAvailable
    /// returns false.
    /// </summary>
    private bool isVideoShowing = false;
    /// <summary>
    /// Stored by SetConsent and sent to the SDK only when Initialize or ChangeConsent runs.
    /// </summary>
    bool consent = false;

    /// <summary>
    /// Sends the value as the string "true" or "false" under the "consent" key of the "gdpr"
    /// metadata.
    /// </summary>
    public void SetGDPRConsent(bool consentValue)
    {
        var metaData = new MetaData("gdpr");

        string status = "false";

        if (consentValue)
        {
            status = "true";
        }

        metaData.Set("consent", status);
        Advertisement.SetMetaData(metaData);

    }

    /// <summary>
    /// Replaced in Initialize when the UnityAdsVideoPlacement parameter is non-empty.
    /// </summary>
    private string videoPlacement = "videoUnit";



    #region Provider Properties

    private bool _isProviderEnable = true;
    public bool IsProviderEnable
    {
        get { return _isProviderEnable; }
        set { _isProviderEnable = value; }
    }

    #endregion

    /// <summary>
    /// Инициализация уникального экземпляра провайдера
    /// </summary>
    /// <param name="parent">Parent.</param>
    /// <param name="ids">Id`s.</param>
    public void Initialize (Transform parent, string[] ids)
    {
        if (BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("UnityAds start init");

        // With a null parent, the object keeps its current place in the hierarchy.
        if (parent != null)
            transform.parent = parent;

        if (PluginManager.GetParameter("UnityAdsVideoPlacement") != string.Empty)
            videoPlacement = PluginManager.GetParameter("UnityAdsVideoPlacement");

        isVideoShowing = false;

        if (BRANODEX.Utils.PMLogger.DEBUG)
            Advertisement.debugMode = true;


        // ids needs at least one element here. On unsupported platforms the SDK is not
        // initialized, but the consent metadata below is still sent.
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(ids[0]);
        }
        else
        {
            if (BRANODEX.Utils.PMLogger.DEBUG)
                BRANODEX.Utils.PMLogger.Log("Platform not supported");
        }
        // Sends the consent given earlier through SetConsent; SetConsent calls after this point
        // have no effect until ChangeConsent runs.
        SetGDPRConsent (consent);

        if (BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("UnityAds end init");
    }

    /// <summary>
    /// Инициализация уникального экземпляра провайдера
    /// </summary>
    /// <param name="ids">Id`s.</param>
    public void Initialize (string[] ids)
    {
        Initialize(null, ids);

    }

    #region Video Provider Interface

    #region Video Provider Events

    public event AdActionInt VideoWatchedWithSuccessEvent;

    public event AdAction FailWhileWathchingVideoEvent;
    public event AdAction VideoWatchingCaneceledEvent;
	
	void OnVideoWatchingCaneceled()
	{
        OnTouchesEnable();
		if(VideoWatchingCaneceledEvent != null)
			VideoWatchingCaneceledEvent();
	}


    void OnVideoWatchedWithSuccess(int points)
    {
        OnTouchesEnable();

        if (VideoWatchedWithSuccessEvent != null)
            VideoWatchedWithSuccessEvent(points);
    }
    void OnFailWhileWathchingVideo()
    {
        OnTouchesEnable();

        if (FailWhileWathchingVideoEvent != null)
            FailWhileWathchingVideoEvent();
    }


    #endregion


    /// <summary>
    /// A ready placement still counts as unavailable while a video is showing. Example: calls that
    /// see ready, ready, not ready, ready raise the cached event on the first and fourth call only.
    /// </summary>
    public bool IsVideoAvailable ()
    {      
        if(Advertisement.IsReady(videoPlacement))
        {
            if(isVideoShowing)
                return false;

            if(!isVideoCached)
            {
                OnVideoCachedSuccessfulEvent ("UA");
                isVideoCached = true;
            }
            return true;
        }
        else
        {
            isVideoCached = false;
            return false;
        }
    }

    #region ITouchesDisablingPossible Members

    public event AdAction TouchesEnableEvent;
    public event AdAction TouchesDisableEvent;
    /// <summary>
    /// Number of disables not yet matched by an enable.
    /// </summary>
    int touchesSemaphore = 0;


    /// <summary>
    /// Does nothing at zero, so a failure raised without an earlier disable, as from
    /// WaitBeforeVideoFail, sends no TouchesEnableEvent.
    /// </summary>
    void OnTouchesEnable()
    {
        if (touchesSemaphore > 0)
        {
            touchesSemaphore--;

            if (TouchesEnableEvent != null)
                TouchesEnableEvent();
        }
    }

    void OnTouchesDisable()
    {
        touchesSemaphore++;

        if (TouchesDisableEvent != null)
            TouchesDisableEvent();
    }


    #endregion



    #region VideoTracking - События операции с видео


    #region Video Tracking Events

    public event AdActionString VideoCachedSuccessfulEvent;
    public event AdActionString VideoCachedFailEvent;
    public event AdActionString VideoClickEvent;
    public event AdActionString VideoDisplayEvent;

    public event AdActionDoubleString GetVideoRequestEvent;
    protected virtual void OnGetVideoRequestEvent(string providerTag, string variant)
    {
        if (BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("-----> Reporting OnGetVideoRequestEvent for: " + providerTag);

        if (GetVideoRequestEvent != null)
            GetVideoRequestEvent(providerTag, variant);
    }

    protected virtual void OnVideoCachedSuccessfulEvent(string providerTag)
    {
        if (BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("-----> Reporting OnVideoCachedSuccessfulEvent for: " + providerTag);

        if (VideoCachedSuccessfulEvent != null)
            VideoCachedSuccessfulEvent(providerTag);
    }

    protected virtual void OnVideoCachedFailEvent(string providerTag)
    {
        if (BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("-----> Reporting OnVideoCachedFailEvent for: " + providerTag);

        if (VideoCachedFailEvent != null)
            VideoCachedFailEvent(providerTag);
    }

    protected virtual void OnVideoClickEvent(string providerTag)
    {
        if (BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("-----> Reporting OnVideoClickEvent for: " + providerTag);

        if (VideoClickEvent != null)
            VideoClickEvent(providerTag);
    }

    protected virtual void OnVideoDisplayEvent(string providerTag)
    {
        if (BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log("-----> Reporting OnVideoDisplayEvent for: " + providerTag);

        if (VideoDisplayEvent != null)
            VideoDisplayEvent(providerTag);
    }

    #endregion VideoTracking - События операции с видео

    #endregion
    

    /// <summary>
    /// Does nothing; readiness comes only from polling IsVideoAvailable.
    /// </summary>
    public void CacheVideo (string variant)
    {

    }

    /// <summary>
    /// Waits for the end of the frame, so the failure event arrives after ShowVideoForCoin has
    /// returned. StartCoroutine needs this component's GameObject to be active.
    /// </summary>
    IEnumerator WaitBeforeVideoFail()
    {
        yield return new WaitForEndOfFrame();
        OnFailWhileWathchingVideo();
    }

    /// <summary>
    /// Начать процесс демонстрации видео ролика
    /// </summary>
    public void ShowVideoForCoin (string variant)
    {
        // Before the SDK is asked to show, events fire in this order: touches disabled, request
        // with the variant, display, then FalseBackFromBackgroundEvent. Only the request event
        // receives the variant.
        if (Advertisement.IsReady(videoPlacement))
        {
            OnTouchesDisable ();

            OnGetVideoRequestEvent("UA", variant);

            var options = new ShowOptions { resultCallback = HandleShowVideoResult };


            OnVideoDisplayEvent("UA");
			OnFalseBackFromBackground();

            // Set before Show, so a result callback that the SDK invokes synchronously clears it.
            isVideoShowing = true;
            Advertisement.Show(videoPlacement, options);
        }
        else
        {
            // Touches stay enabled, and the failure is reported at the end of the frame.
            StartCoroutine(WaitBeforeVideoFail());
        }
    }


    public PMVideoAvailability Availability {
        get {
            return PMVideoAvailability.after_cache;
        }
    }


    #region Video Service Possiblity

    bool isVideoEnable = true;
    /// <summary>
    /// Получить/отключить возможность показывать видеоролик
    /// </summary>
    public bool IsVideoEnable
    {
        get { return isVideoEnable; }
        set { isVideoEnable = value; }
    }

    #endregion
	
	/// <summary>
	/// Each branch raises its event before clearing isVideoShowing, so a handler that calls
	/// IsVideoAvailable still gets false. A finished video rewards 1 point.
	/// </summary>
	void HandleShowVideoResult (ShowResult result) 
	{
		switch (result)
		{
		case ShowResult.Finished:
		    if(BRANODEX.Utils.PMLogger.DEBUG)
                BRANODEX.Utils.PMLogger.Log ("The ad was successfully shown.");
			OnVideoWatchedWithSuccess(1);
            isVideoShowing = false;
			break;
		case ShowResult.Skipped:
		    if(BRANODEX.Utils.PMLogger.DEBUG)
                BRANODEX.Utils.PMLogger.Log ("The ad was skipped before reaching the end.");
			OnVideoWatchingCaneceled();
            isVideoShowing = false;
			break;
		case ShowResult.Failed:
		    if(BRANODEX.Utils.PMLogger.DEBUG)
                BRANODEX.Utils.PMLogger.Log ("The ad failed to be shown.");
			OnFailWhileWathchingVideo();
            isVideoShowing = false;
			break;
		}
	}


    #endregion

    #region IConsent implementation

    /// <summary>
    /// Only stores the value; it reaches the SDK at the next Initialize.
    /// </summary>
    public void SetConsent(bool hasConsent)
    {
        consent = hasConsent;
    }


    /// <summary>
    /// Sends the value to the SDK at once through SetGDPRConsent.
    /// </summary>
    public void ChangeConsent(bool changeConsent)
    {
        consent = changeConsent;
        SetGDPRConsent (consent);
    }


    #endregion
}
