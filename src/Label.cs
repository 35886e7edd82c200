using UnityEngine;

/// <summary>
/// The game's text widget: it shows its Text.
/// </summary>
public class Label : MonoBehaviour
{
    public string Text { get; set; }
}
