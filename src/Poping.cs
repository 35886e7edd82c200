/*
 * Pulses the object's x and y scale between about 0.8 and 1.2, in steps of 0.02 every 0.01 s of
 * real time, while CanPoping is true. SetBool starts or stops the pulse, and either way resets the
 * scale to 1.
 */
using System.Collections;
using UnityEngine;

public class Poping : MonoBehaviour
{

    public bool CanPoping;

    private bool ScaleWay;

    private float Scaler;

    public void SetBool(bool setter)
    {
        CanPoping = setter;
        if (!setter)
        {
            StopCoroutine("PopingEnumerator");
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else
        {
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // The pulse resumes from 1 in whichever direction ScaleWay was last heading.
            Scaler = transform.localScale.x;
            // A running pulse is stopped first, so a second call does not double the speed.
            StopCoroutine("PopingEnumerator");
            StartCoroutine("PopingEnumerator");
        }
    }

    void Start()
    {
        if (CanPoping)
        {
            Scaler = gameObject.transform.localScale.x;
            // Starts from the current x scale, so a scene scale other than 1 becomes the starting
            // point.
            StartCoroutine("PopingEnumerator");
        }
        else
            gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    void Update()
    {
    }

    IEnumerator PopingEnumerator()
    {
        while (CanPoping)
        {
            if (ScaleWay == false)
            {
                if (gameObject.transform.localScale.x > 0.8f)
                {
                    Scaler -= 0.020000001f;
                    gameObject.transform.localScale = new Vector3(Scaler, Scaler, 1.0f);
                }
                else
                    ScaleWay = true;
            }
            else
            {
                if (gameObject.transform.localScale.x < 1.2f)
                {
                    Scaler += 0.020000001f;
                    gameObject.transform.localScale = new Vector3(Scaler, Scaler, 1.0f);
                }
                else
                    ScaleWay = false;
            }
            // Real-time waits keep the pulse running while Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(0.01f);
        }
    }
}
