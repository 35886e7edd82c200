/*
 * Gives the rest of the game one class for Exponea: static methods pass tracking, identity,
 * parameter and session calls straight to ExponeaProvider, while instance methods raise static
 * events, so every listener hears them whichever instance raised them.
 */
using System.Collections.Generic;
namespace BRANODEX{
	public class Exponea{
		public static event PMAction UpdateExponeaParametersEvent;
		public void OnUpdateExponeaParameters(){
			// An event with no subscribers is null, so raising is skipped rather than throwing.
			if (UpdateExponeaParametersEvent != null)
				UpdateExponeaParametersEvent();
		}

		public static event PMAction ExponeaReadyEvent;
		public void OnExponeaReady(){
			if (ExponeaReadyEvent != null)
				ExponeaReadyEvent();
		}
		public void OnPurchaseSuccesfull(string iapKey, string price, string currency, string baseCost){
			if (PurchaseSuccsefullEvent != null)
				PurchaseSuccsefullEvent(iapKey,price, currency, baseCost);
		}
		public static event PMAction<string, string, string, string> PurchaseSuccsefullEvent;

		public static void TrackEvent(string eventName){
			ExponeaProvider.TrackEvent (eventName);
		}
		public static void TrackEvent(string eventName, Dictionary<string,object> properties){
			ExponeaProvider.TrackEvent(eventName,properties);
		}
		public static void Identify(string playerIdentity){
			ExponeaProvider.Identify (playerIdentity);
		}
		/// <summary>
		/// Both the single and dictionary forms call AnyParametersWasSet before passing the values
		/// on.
		/// </summary>
		public static void UpdateExponeaParemeter(string paramKey, object paramValue){
			ExponeaProvider.AnyParametersWasSet();
			ExponeaProvider.UpdateExponeaParemeter (paramKey,paramValue);
		}
		public static void UpdateExponeaParemeters( Dictionary<string,object> exponeaParameters){
			ExponeaProvider.AnyParametersWasSet();
			ExponeaProvider.UpdateExponeaParemeters(exponeaParameters);
		}
		public static int GetSessionNumber(){
			return ExponeaProvider.GetSessionNumber();
		}
		/// <summary>
		/// Before a provider instance exists, callers get an empty string instead of a null
		/// reference exception.
		/// </summary>
		public static string GetBaseCost(string inappKey){
			if (ExponeaProvider.instance != null)
				return ExponeaProvider.instance.GetBaseCost (inappKey);
			else
				return string.Empty;
		}
	}
}
