using System.Collections;
using UnityEngine;

/// <summary>
/// Shows one message at a time across the screen, for a while.
/// </summary>
public class MessageDisplayManager : MonoBehaviour
{
    public static MessageDisplayManager Instance { get; private set; }

    /// <summary>
    /// The message on screen, null when none is shown.
    /// </summary>
    public string Message { get; private set; }

    public MessageStyle Style { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the message in place of any other, fading in and out over fadeTime seconds and
    /// staying displayTime seconds between.
    /// </summary>
    public void DisplayMessage(string message, MessageStyle style, float fadeTime, float displayTime)
    {
        StopAllCoroutines();
        Message = message;
        Style = style;
        StartCoroutine(HideAfter(2f * fadeTime + displayTime));
    }

    IEnumerator HideAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Message = null;
    }

    void OnGUI()
    {
        if (Message != null)
        {
            GUI.Label(new Rect(0f, Screen.height * 0.4f, Screen.width, 40f), Message);
        }
    }

    /// <summary>
    /// Shows the message as a warning, for as long as the other warnings show.
    /// </summary>
    public void DisplayMessage(string message)
    {
        DisplayMessage(message, MessageStyle.Warning, 0.25f, 2f);
    }
}
