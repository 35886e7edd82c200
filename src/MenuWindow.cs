using UnityEngine;

/// <summary>
/// One menu screen, found by its object's name; it shows while its object is active.
/// </summary>
public class MenuWindow : MonoBehaviour
{
    /// <summary>
    /// Marks a popup; MenuManager.CurrentPopupMenu is the open popup on top.
    /// </summary>
    public bool isPopup;

    public enum MenuState
    {
        Closed,
        Opening,
        Open
    }

    /// <summary>
    /// Menus open and close at once, so a window is Open while it shows and Closed otherwise.
    /// </summary>
    public MenuState CurrentMenuState
    {
        get { return gameObject.activeSelf ? MenuState.Open : MenuState.Closed; }
    }
}
