/*
 * Opens a named popup menu when a chosen scene is current and a remote parameter equals a target
 * value, unless any listed item or its dependencies is already purchased. The check runs at Start
 * if no scene load is underway, and again after every finished scene load.
 */
using System.Collections.Generic;

using UnityEngine;

public class ShowSalePopup : MonoBehaviour {

    public string sceneName;
    public RemoteParamName paramName;
    public string targetValue;
    public List<IAP.IAPItemID> itemID;
    public string popupToOpenName;

    public bool onePerGame = true;
    private static bool attemptShow = true;

	// Use this for initialization
	void Start () {


        UnitySceneManager.LoadSceneFinished += HandleLoadSceneFinished;

        if (!UnitySceneManager.IsLoading)
            SetState();
    }

    void OnDestroy()
    {
        UnitySceneManager.LoadSceneFinished -= HandleLoadSceneFinished;
    }

    void HandleLoadSceneFinished(string loadedSceneName)
    {
        SetState();
    }

    void SetState()
    {
        if (attemptShow && UnitySceneManager.CurrentSceneEquals(sceneName) && PluginManagerUtil.GetRemoteParameter(paramName) == targetValue)
        {
            bool purchase = true;
            foreach (var item in itemID)
            {
                if (IAP.StoreManager.Instance.ItemOrDependenciesPurchaseCheck(item, false))
                {
                    purchase = false;
                    break;
                }
            }

            if (purchase)
                MenuManager.Instance.OpenMenu(popupToOpenName, true);

            // Clearing the static flag blocks every instance for the rest of the run, even when a
            // purchased item kept the popup closed.
            if (onePerGame)
                attemptShow = false;
        }
    }
}
