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
}
