/*
 * Static bridge to an ad SDK's Java wrapper class, reached through its getInstance singleton, for
 * initialization, consent, and loading and showing rewarded videos and interstitials. Each public
 * method forwards to a private one that calls the Java method by name, so argument order and types
 * must match the Java side. Both Initialize overloads call "init": one with token and consent, the
 * other also passing interstitial and video ids.
 */
using UnityEngine;

public class YouAppiBinding : MonoBehaviour
{
	/// <summary>
	/// Built once, when the class is first used, and shared by every call.
	/// </summary>
	private static readonly JavaWrapper javaWrapper = new JavaWrapper {
		ClassName      = "com.valvitix.youappi.YouAppiWrapper",
		InstanceGetter = "getInstance",
	};

    static void _youAppiInitialize(string token, bool consent)
    {
		javaWrapper.Call("init", token, consent);
	}

	static void _youAppiInitializeWithIds(string token, bool consent, string interstitialId,
	                                      string videoId)
	{
		javaWrapper.Call( "init", token, consent, interstitialId, videoId );
	}

	//load and show rewarded video
	static void _youAppiLoadVideo()
	{
		javaWrapper.Call("loadRewardedVideo");
	}

	static void _youAppiShowVideo()
	{
		javaWrapper.Call("showRewardedVideo");
	}

	//load and show interstitial video
	static void _youAppiLoadInterstitial()	
	{
		javaWrapper.Call("loadInterstitial");
	}

	static void _youAppiShowInterstitial()
	{
		javaWrapper.Call("showInterstitial");

  	} 

	//choose if consent of personlisation is given
  	static void _youAppiSetConsent(bool consent)
	{
		javaWrapper.Call("setConsent", consent);
	}

	//public versions
  	public static void Initialize(string token, bool consent)
	{
		_youAppiInitialize(token, consent);
	}

	public static void Initialize(string token, bool consent, string interstitialId,
	                              string videoId)
	{
		_youAppiInitializeWithIds( token, consent, interstitialId, videoId );
	}

	public static void LoadVideo()
	{
		_youAppiLoadVideo();
	}

	public static void ShowVideo()
	{
		_youAppiShowVideo();
	}

	public static void LoadInterstitial()
	{
		_youAppiLoadInterstitial();
	}

	public static void ShowInterstitial()
	{
		_youAppiShowInterstitial();
	}

	public static void SetConsent(bool consent)
	{
		_youAppiSetConsent(consent);
	}
}
