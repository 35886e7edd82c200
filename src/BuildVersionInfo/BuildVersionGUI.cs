using UnityEngine;

namespace BuildVersionInfo
{
    /// <summary>
    /// Shows the build information in a corner of the screen.
    /// </summary>
    public class BuildVersionGUI : MonoBehaviour
    {
        void OnGUI()
        {
            GUI.Label(new Rect(0f, 0f, Screen.width, 20f), BuildVersion.Instance.BuildInfo.ToString());
        }
    }
}
