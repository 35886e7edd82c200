using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Opens and closes the menus under its object by name. Opened menus stack up: the top one shows,
/// and going back closes it and shows the one below.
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
    /// The menu on top, null when none is open.
    /// </summary>
    public MenuWindow CurrentMenu
    {
        get { return openedMenus.LastOrDefault(); }
    }

    void Awake()
    {
        Instance = this;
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
        if (CurrentMenu != null)
        {
            CurrentMenu.gameObject.SetActive(false);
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
        if (CurrentMenu != null)
        {
            CurrentMenu.gameObject.SetActive(true);
        }
    }

    public void GoBack(bool animated)
    {
        if (CurrentMenu != null)
        {
            CloseMenu(CurrentMenu.name, animated);
        }
    }

    public MenuWindow GetMenu(string menuName)
    {
        return GetComponentsInChildren<MenuWindow>(true).FirstOrDefault(x => x.name == menuName);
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
