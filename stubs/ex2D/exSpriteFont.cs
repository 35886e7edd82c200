// Stand-in for the ex2D asset's exSpriteFont: a bitmap-font text with a top-to-bottom colour gradient; holds what the scripts set.
using UnityEngine;

public class exSpriteFont : MonoBehaviour
{
    public string text = string.Empty;

    public Color topColor = Color.white;

    public Color botColor = Color.white;
}
