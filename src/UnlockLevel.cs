using UnityEngine;

/// <summary>
/// Sits on the menu window that offers to unlock a level; whoever opens that window sets the level it offers.
/// </summary>
public class UnlockLevel : MonoBehaviour
{
    public static UnlockLevel Instance { get; private set; }

    /// <summary>
    /// The name of the menu window this offer shows in.
    /// </summary>
    public string menuName = "UnlockLevel";

    public int LevelID { get; set; }

    void Awake()
    {
        Instance = this;
    }
}
