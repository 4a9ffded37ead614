// Stand-in for UnityEngine.Animation, AnimationState and AnimationClip (Unity legacy animation): named clip states whose time the frame loop advances while they play.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time, speed = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        internal bool ended;

        public float length { get { return clip.length; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        List<AnimationState> states = new List<AnimationState>();
        List<string> queue = new List<string>();

        // A clip the scene would hold is created on first use (the art is not here); AddClip sets a real one.
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = states.Find(x => x.name == name);
                if (s == null) states.Add(s = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : new AnimationClip { name = name } });
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }

        public bool isPlaying { get { return states.Exists(s => s.enabled); } }
        public bool IsPlaying(string name) { return this[name].enabled; }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            queue.Clear();
            Begin(this[animation]);
            return true;
        }
        /// <summary>
        /// No blending happens here: the clip starts at once and every other state stops and
        /// rewinds, while Unity fades weights over fadeLength.
        /// </summary>
        public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

        /// <summary>
        /// Unity plays a queued clip on a copy of its state and returns that copy, while here the
        /// named state itself is queued and returned.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers)
        {
            if (queue == QueueMode.PlayNow || !isPlaying) Begin(this[animation]);
            else this.queue.Add(animation);
            return this[animation];
        }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue); }

        public void Stop() { queue.Clear(); states.ForEach(Halt); }
        public void Stop(string name) { Halt(this[name]); }

        void Begin(AnimationState s)
        {
            foreach (AnimationState o in states) if (o != s) Halt(o);
            if (s.ended) Halt(s);
            s.enabled = true;
        }
        static void Halt(AnimationState s) { s.enabled = s.ended = false; s.time = 0f; }

        // Called by the frame loop with the scaled frame time. A Once clip holds its last frame for one
        // frame (normalizedTime 1), then stops and rewinds; queued clips start when nothing plays.
        internal static void Tick(float dt)
        {
            foreach (Animation a in FindObjectsOfType<Animation>())
            {
                foreach (AnimationState s in a.states)
                {
                    if (!s.enabled) continue;
                    if (s.ended) { Halt(s); continue; }
                    s.time += dt * s.speed;
                    WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : a.wrapMode;
                    if (w == WrapMode.Loop || w == WrapMode.PingPong) continue;
                    if (s.time >= s.length || s.time <= 0f && s.speed < 0f)
                    {
                        s.time = s.speed < 0f ? 0f : s.length;
                        s.ended = w != WrapMode.ClampForever;
                    }
                }
                if (a.queue.Count > 0 && !a.isPlaying)
                {
                    AnimationState next = a[a.queue[0]];
                    a.queue.RemoveAt(0);
                    a.Begin(next);
                }
            }
        }
    }
}
