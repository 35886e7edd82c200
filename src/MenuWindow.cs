using UnityEngine;

/// <summary>
/// One menu screen, found by its object's name; it shows while its object is active.
/// </summary>
public class MenuWindow : MonoBehaviour
{
}
