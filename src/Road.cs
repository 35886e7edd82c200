/*
 * Lazily finds the Road in the scene with FindObjectOfType and caches it; a null result is
 * searched again on the next call.
 */
using UnityEngine;

public class Road : StoringMonoBehaviour
{
    private static Road instance;

    public static Road Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(Road)) as Road;
            return instance;
        }
    }
}
