// Stand-in for UnityEngine.AudioSource and AudioClip (Unity audio): stored settings; a clip plays for its length, nothing is heard.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop, mute;
        bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = clip != null; time = 0f; }
        public void Stop() { playing = false; time = 0f; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }

        // Called by the frame loop with the unscaled frame time: a clip that is not looped stops at its end.
        internal static void Tick(float dt)
        {
            foreach (AudioSource a in FindObjectsOfType<AudioSource>())
                if (a.playing && !a.loop && (a.time += dt * Math.Abs(a.pitch)) >= a.clip.length) a.Stop();
        }
    }
}
