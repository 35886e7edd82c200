using UnityEngine;
using System.Collections.Generic;
using PM.Utils;

#if UNITY_IPHONE


public class FiksuProvider : MonoBehaviour, IProvider 
{
	//Basic.
	public bool IsProviderEnable
	{
		get { return isProviderEnable; }
		set { isProviderEnable = value;	}
	}
	
	private bool isProviderEnable = true;
	
	public event AdAction FalseBackFromBackgroundEvent;
	
	public static string[] inapps = null;
	
	private static FiksuProvider instance;
	
	public void Initialize(Transform parent, string[] ids)
	{
		if (parent != null)
		{
			this.transform.parent = parent;
		}
		
		instance = this;
		if (inapps != null) LaunchFiksu(inapps);
	}
	
	public static void Launch(string[] inAppsKeys)
	{
		inapps = new string[inAppsKeys.Length];
		for (int i = 0 ; i != inAppsKeys.Length ; i++)
		{
			string inapp;
			if (!TryGetInapp(inAppsKeys[i], out inapp))
			{
				continue;
			}
			
			inapps[i] = inapp;
		}
		
		if (instance != null)
		{
			instance.LaunchFiksu(inapps);
		}
	}
	
	private void LaunchFiksu(string[] inAppsKeys)
	{
		Debug.Log("LAUNCH FIKSU");
		bool debug = false;
		if(PluginManager.GetLocalParameter("fiksuTestMode") == "TRUE")
		{
			debug = true;
		}
		Fiksu.Initialize(new Dictionary<string, object>()
		{	{Fiksu.ITunesApplicationIDKey, PluginManager.GetLocalParameter("appId")},
			{Fiksu.DebugModeEnabledKey, debug},
			{Fiksu.ProductIdentifiersKey, inAppsKeys}
		});
		if(!Fiksu.IsAppTrackingEnabled())
		{
			Fiksu.SetAppTrackingEnabled(true);
		}
	}
	
	private static bool TryGetInapp(string key, out string inapp)
	{
		inapp = PluginManager.GetLocalParameter(key);
		
		if (inapp == null)
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("Plugin Manager dont have inapp with key=" + key + " in file with local parameters, please add this tag to local parameters file");
			}
			
			return false;
		}
		
		return true;
	}
}

#endif
