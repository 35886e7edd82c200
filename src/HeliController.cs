using UnityEngine;

/// <summary>
/// The helicopter's controller; the touch d-pad feeds its input channels only while one exists.
/// </summary>
public class HeliController : MonoBehaviour
{
    public static HeliController Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
}
