using System.Collections;
using UnityEngine;

/// <summary>
/// Hack to change whether the framerate slows down when unity is not focused
/// Save phone battery
/// </summary>
public class UnityFocusFix : MonoBehaviour
{
    /// <summary>
    /// Change the target frame rate
    /// </summary>
    /// <param name="hasFocus"></param>
    /// <returns></returns>
    IEnumerator OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            // Lower rate while unfocused to save battery.
            Application.targetFrameRate = 30;
        }
        else
        {
            // Waits one frame after regaining focus before restoring 60.
            yield return null;

            Application.targetFrameRate = 60;
        }
    }
}
