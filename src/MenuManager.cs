using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Opens and closes menus by name: its own, which last with it across scene loads, and those that
/// the loaded scene holds. Opened menus stack up: the top one shows, and going back closes it and
/// shows the one below.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance { get; private set; }

    /// <summary>
    /// Raised when a menu is about to open.
    /// </summary>
    public event Action<MenuWindow> MenuOpen = delegate { };

    /// <summary>
    /// Raised once a menu is open.
    /// </summary>
    public event Action<MenuWindow> MenuOpened = delegate { };

    private readonly List<MenuWindow> openedMenus = new List<MenuWindow>();

    /// <summary>
    /// The top menu that is no popup, null when none is open.
    /// </summary>
    public MenuWindow CurrentMenu
    {
        get { return openedMenus.LastOrDefault(x => !x.isPopup); }
    }

    private MenuWindow TopMenu
    {
        get { return openedMenus.LastOrDefault(); }
    }

    /// <summary>
    /// The first manager is the one for the whole run; it lasts across scene loads.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            UnitySceneManager.LoadSceneFinished += HandleLoadSceneFinished;
        }
    }

    void OnDestroy()
    {
        UnitySceneManager.LoadSceneFinished -= HandleLoadSceneFinished;
    }

    /// <summary>
    /// Once a scene has loaded, the menus destroyed with the last one leave the stack and the
    /// others close, the loading menu among them, as after a level's reload in place.
    /// </summary>
    void HandleLoadSceneFinished(string sceneName)
    {
        openedMenus.RemoveAll(x => x == null);
        while (CurrentMenu != null)
        {
            GoBack(false);
        }
    }

    /// <summary>
    /// Menus change at once; the animated flag of the callers has no animation to choose here.
    /// </summary>
    public void OpenMenu(string menuName, bool animated)
    {
        var menu = GetMenu(menuName);
        if (menu == null)
        {
            return;
        }
        MenuOpen(menu);
        if (TopMenu != null)
        {
            TopMenu.gameObject.SetActive(false);
        }
        openedMenus.Remove(menu);
        openedMenus.Add(menu);
        menu.gameObject.SetActive(true);
        MenuOpened(menu);
    }

    public void CloseMenu(string menuName, bool animated)
    {
        var menu = GetMenu(menuName);
        if (menu == null || !openedMenus.Remove(menu))
        {
            return;
        }
        menu.gameObject.SetActive(false);
        if (TopMenu != null)
        {
            TopMenu.gameObject.SetActive(true);
        }
    }

    public void GoBack(bool animated)
    {
        if (TopMenu != null)
        {
            CloseMenu(TopMenu.name, animated);
        }
    }

    /// <summary>
    /// Its own menu of that name, else the loaded scene's.
    /// </summary>
    public MenuWindow GetMenu(string menuName)
    {
        return GetComponentsInChildren<MenuWindow>(true).Concat(Resources.FindObjectsOfTypeAll<MenuWindow>())
            .FirstOrDefault(x => x.name == menuName);
    }

    /// <summary>
    /// The popup menu on top of the opened menus, null when none is open.
    /// </summary>
    public MenuWindow CurrentPopupMenu
    {
        get { return openedMenus.LastOrDefault(x => x.isPopup); }
    }

    public void CloseMenu(MenuWindow menu, bool animated)
    {
        if (menu != null)
        {
            CloseMenu(menu.name, animated);
        }
    }

    /// <summary>
    /// The opened menus, the first opened first and the current one last.
    /// </summary>
    public List<MenuWindow> WindowsCycle
    {
        get { return openedMenus; }
    }

    public int WindowsInCycle
    {
        get { return openedMenus.Count; }
    }
}
