using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines on an object of its own that scene loads keep, for callers whose own object may go.
/// </summary>
public class CoroutineHost : MonoBehaviour
{
    private static CoroutineHost instance;

    public static Coroutine HostCoroutine(IEnumerator routine)
    {
        if (instance == null)
        {
            instance = new GameObject("CoroutineHost").AddComponent<CoroutineHost>();
            DontDestroyOnLoad(instance.gameObject);
        }
        return instance.StartCoroutine(routine);
    }
}
