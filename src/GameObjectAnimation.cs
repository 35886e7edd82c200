using System;
using UnityEngine;

/// <summary>
/// Moves its object's local position through the segments of animationData, one after another:
/// forward with Play (from the start, unless it is playing), backward from where it is with
/// PlayReverse. Rewind puts it back at the start pose.
/// </summary>
public class GameObjectAnimation : MonoBehaviour
{
    [Serializable]
    public class AnimationData
    {
        public Vector3 positionFrom;
        public Vector3 positionTo;
        public float duration = 1f;
    }

    public AnimationData[] animationData = new AnimationData[0];

    private float time;
    private int direction;

    public bool IsPlaying
    {
        get { return direction != 0; }
    }

    public void Play()
    {
        if (!IsPlaying)
        {
            time = 0f;
        }
        direction = 1;
    }

    public void PlayReverse()
    {
        direction = -1;
    }

    public void Stop()
    {
        direction = 0;
    }

    public void Rewind()
    {
        direction = 0;
        time = 0f;
        Apply();
    }

    void Update()
    {
        if (direction == 0)
        {
            return;
        }
        time = Mathf.Clamp(time + direction * Time.unscaledDeltaTime, 0f, TotalDuration());
        Apply();
        if (time <= 0f || time >= TotalDuration())
        {
            direction = 0;
        }
    }

    private float TotalDuration()
    {
        float total = 0f;
        foreach (AnimationData data in animationData)
        {
            total += data.duration;
        }
        return total;
    }

    private void Apply()
    {
        float start = 0f;
        foreach (AnimationData data in animationData)
        {
            if (time <= start + data.duration || data == animationData[animationData.Length - 1])
            {
                float t = data.duration > 0f ? (time - start) / data.duration : 1f;
                transform.localPosition = Vector3.Lerp(data.positionFrom, data.positionTo, t);
                return;
            }
            start += data.duration;
        }
    }
}
