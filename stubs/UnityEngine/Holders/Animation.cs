// Stand-in for the Unity engine's legacy animation (UnityEngine.Animation, AnimationState, WrapMode): plain holders of values, nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Loop = 2
    }

    public class AnimationState
    {
        internal AnimationState(string name, WrapMode wrapMode)
        {
            this.name = name;
            this.wrapMode = wrapMode;
        }

        public string name { get; set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    // Clips are not loaded: a state exists for every clip name the scripts use, made on first use.
    public class Animation : Behaviour
    {
        private readonly List<AnimationState> states = new List<AnimationState>();

        public WrapMode wrapMode { get; set; }

        public bool isPlaying
        {
            // Stays true after any Play, as no state ends by itself; in Unity a clip that does not
            // loop stops at its end.
            get
            {
                foreach (AnimationState state in states)
                {
                    if (state.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public AnimationState this[string name]
        {
            get { return State(name); }
        }

        public bool IsPlaying(string name)
        {
            foreach (AnimationState state in states)
            {
                if (state.name == name)
                {
                    return state.enabled;
                }
            }
            return false;
        }

        public bool Play(string animation)
        {
            AnimationState target = State(animation);
            foreach (AnimationState state in states)
            {
                if (state != target)
                {
                    state.enabled = false;
                    state.weight = 0f;
                }
            }
            if (!target.enabled)
            {
                target.time = 0f;
            }
            target.enabled = true;
            target.weight = 1f;
            // Always true, since every name gets a state; Unity returns false when the component
            // has no clip of that name.
            return true;
        }

        // No blending over time: the clip takes over at once.
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        private AnimationState State(string name)
        {
            foreach (AnimationState state in states)
            {
                if (state.name == name)
                {
                    return state;
                }
            }
            AnimationState created = new AnimationState(name, wrapMode);
            states.Add(created);
            return created;
        }
    }
}
