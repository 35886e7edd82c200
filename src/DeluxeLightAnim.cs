/*
 * Blinks a light by alternately activating its off and on objects, swapping every 16 frames while
 * the object is enabled; each re-enable restarts the loop.
 */
using System.Collections;
using UnityEngine;
using ParkingGame;

public class DeluxeLightAnim : MonoBehaviour {

    public GameObject lightOff;
    public GameObject lightOn;
    bool state;

    void OnEnable()
    {
        ResetAnimation();
    }

    void ResetAnimation()
    {
        StopCoroutine("AnimateLights");
        StartCoroutine("AnimateLights");
    }

    IEnumerator AnimateLights()
    {
        while (true)
        {
            lightOff.SetActive(state);
            lightOn.SetActive(!state);
            state = !state;
            yield return StartCoroutine(Util.WaitForFrames(16));
        }
    }
}
