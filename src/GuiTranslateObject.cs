/*
 * Slides an object between a show position and a hide position, in world or parent-local space.
 * The show position is where the object sits at Awake; the hide position is either an offset from
 * it or an absolute point. Show and Hide record the start time and enable the component. Update
 * then eases toward the target each frame and disables itself once within 0.03 units.
 * TranslateObject moves the object and its endpoints together.
 */
using UnityEngine;

public class GuiTranslateObject : MonoBehaviour
{
    public bool useLocalPos = false;
    [HideInInspector]
    public Vector3 showPosLocal;
    [HideInInspector]
    public Vector3 hidePosLocal;

    //Half pos that object to move
    public Vector3 hideOrDeltaPos;
    //If true - then hidePos = showPos + deltaPos; else hidePos = targetPos;
    public bool delta = false;

    Vector3 showPos;
    /// <summary>
    /// Holds a local position when useLocalPos is set, otherwise a world position.
    /// </summary>
    Vector3 hidePos;
    Transform trans;
    public float speed = 0.5f;

    public bool hideAtAwake = false;
    public bool showAnimAtAwake = false;
    public bool disableObjectAfterHide = false;
    public bool is3D = false;

    [HideInInspector]
    public bool show = false;

    /// <summary>
    /// Real seconds since the last Show or Hide. They come from realtimeSinceStartup, so the
    /// animation also runs at time scale zero.
    /// </summary>
    float startTime = 0, deltaTime = 0;

    void Awake()
    {
        awaked = true;
        trans = transform;

        showPos = trans.position;
        showPosLocal = trans.localPosition;
        if (useLocalPos)
        {
            if (delta)
            {
                // Example: a show position of (0, 0, 0) with an offset of (0, -200, 0) hides at
                // (0, -200, 0).
                hidePos = showPosLocal + hideOrDeltaPos;
            }
            else
            {
                hidePos = hideOrDeltaPos;
            }

            if (!is3D)
            {
                // Outside 3D mode the hide position keeps the show depth, so only x and y move.
                hidePos.z = showPosLocal.z; 
            }

            if (hideAtAwake)
            {
                show = false;
                trans.localPosition = hidePos;
            }

            // Update stays off until Show or Hide is called; with showAnimAtAwake the object
            // starts hidden and slides in.
            enabled = false;
            if (showAnimAtAwake)
            {
                trans.localPosition = hidePos;
                Show();
            }
        }
        else
        {
            if (delta)
            {
                hidePos = showPos + hideOrDeltaPos;
            }
            else
            {
                hidePos = hideOrDeltaPos;
            }

            if (!is3D)
            {
                hidePos.z = showPos.z; 
            }

            if (hideAtAwake)
            {
                show = false;
                trans.position = hidePos;
            }

            enabled = false;
            if (showAnimAtAwake)
            {
                trans.position = hidePos;
                Show();
            }
        }

        hidePosLocal = hidePos;
        }
    bool awaked;
    public void TranslateObject(Vector3 del)
    {
        if (awaked)
        {
            // Shifting the endpoints keeps later animations relative to the moved object; before
            // Awake they are not set yet.
            showPos += del;
            showPosLocal += del;
            hidePos += del;
        }
        transform.Translate(del);
    }

    /// <summary>
    /// Resetting the start time restarts the ease factor, so a Show during a Hide eases back from
    /// the current position.
    /// </summary>
    public void Show()
    {
        startTime = Time.realtimeSinceStartup;
        show = true;
        enabled = true;
    }

    public void Hide()
    {
        startTime = Time.realtimeSinceStartup;
        show = false;
        enabled = true;
    }

    void Update()
    {
        deltaTime = Time.realtimeSinceStartup - startTime;
        if (useLocalPos)
        {
            if (show)
            {
                if (Vector3.Distance(trans.localPosition, showPosLocal) > 0.03f)
                {
                    // The Lerp factor grows with time since the call. At speed 0.5 it is 0.25
                    // after half a second and reaches 1 after two seconds, when Lerp lands on the
                    // target.
                    trans.localPosition = Vector3.Lerp(trans.localPosition, showPosLocal, deltaTime * speed);
                }
                else
                {
                    trans.localPosition = showPosLocal;
                    enabled = false;
                }
            }
            else
            {
                if (Vector3.Distance(trans.localPosition, hidePos) > 0.03f)
                {
                    trans.localPosition = Vector3.Lerp(trans.localPosition, hidePos, deltaTime * speed);
                }
                else
                {
                    trans.localPosition = hidePos;
                    enabled = false;

                    // With disableObjectAfterHide, the whole object is deactivated when the hide
                    // finishes.
                    if (disableObjectAfterHide)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            if (show)
            {
                if (Vector3.Distance(trans.position, showPos) > 0.03f)
                {
                    trans.position = Vector3.Lerp(trans.position, showPos, deltaTime * speed);
                }
                else
                {
                    trans.position = showPos;
                    enabled = false;
                }
            }
            else
            {
                if (Vector3.Distance(trans.position, hidePos) > 0.03f)
                {
                    trans.position = Vector3.Lerp(trans.position, hidePos, deltaTime * speed);
                }
                else
                {
                    trans.position = hidePos;
                    enabled = false;

                    if (disableObjectAfterHide)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Snaps to the show position and stops any animation without changing the show flag.
    /// </summary>
    public void FixShowPos()
    {
        if (useLocalPos)
        {
            trans.localPosition = showPosLocal;
        }
        else
        {
            trans.position = showPos;
        }
        enabled = false;
    }
}
