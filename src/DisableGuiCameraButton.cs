/*
 * A button that turns off the drag observer's camera when released and turns it back on when the
 * pause menu opens. It stays visible only when the app is initialized, online and the remote flag
 * CAN_DISABLE_GUI is true. Start subscribes to the collider's touch-up and the menu manager's open
 * events, and OnDestroy removes both.
 */
using UnityEngine;

[RequireComponent(typeof(ObserverCollider))]
public class DisableGuiCameraButton : MonoBehaviour
{
    private ObserverCollider col;

    private void OnDestroy()
    {
        if (col != null)
        {
            col.TouchUp -= new ObserverColliderTouchEventHandler(Col_TouchUp);
        }

        if (MenuManager.Instance != null)
        {
            MenuManager.Instance.MenuOpen -= MenuManager_Instance_MenuOpen;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (ApplicationInitialization.IsInitialized)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                HandlePluginManagerIsReady();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        col = GetComponent<ObserverCollider>();
        col.TouchUp += new ObserverColliderTouchEventHandler(Col_TouchUp);

        // The pause-menu handler is what brings back a camera switched off by a touch.
        MenuManager.Instance.MenuOpen += MenuManager_Instance_MenuOpen;
    }

    /// <summary>
    /// Check plugin flags and then see if we should show this objects
    /// </summary>
    void HandlePluginManagerIsReady()
    {
        gameObject.SetActive(PluginManagerUtil.GetRemoteParamBool("CAN_DISABLE_GUI", false));
    }

    private void MenuManager_Instance_MenuOpen(MenuWindow menuWindow)
    {
        if (menuWindow.name == "PauseMenu")
        {
            DragObserver.Instance.Cam.enabled = true;
        }
    }

    void Col_TouchUp(ObserverTouch touch)
    {
        DragObserver.Instance.Cam.enabled = false;
    }
}
