using UnityEngine;

/// <summary>
/// Base of scene objects that the game keeps; the code asks nothing more of it.
/// </summary>
public class StoringMonoBehaviour : MonoBehaviour
{
}
