// Stand-in for the Unity engine: AudioClip and AudioSource (silent; they keep what plays, and a source that does not loop ends after its clip's length) and ParticleSystem (playing state only).
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }

        // A silent clip of the given samples; its length is samples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        bool m_Playing, m_Paused;
        float m_Start, m_PausedAt;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool isPlaying => m_Playing && !m_Paused && !Ended;

        // Audio runs in real time: a pause holds the clip's place.
        bool Ended => !m_Loop && m_Clip != null && Time.unscaledTime - m_Start >= m_Clip.length;

        public void Play() { m_Playing = true; m_Paused = false; m_Start = Time.unscaledTime; }
        public void Pause() { if (!m_Paused) m_PausedAt = Time.unscaledTime; m_Paused = true; }
        public void UnPause() { if (m_Paused) m_Start += Time.unscaledTime - m_PausedAt; m_Paused = false; }

        // As in Unity: a "One shot audio" object at the position plays the clip and goes when the clip ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip != null ? clip.length : 0f);
        }
    }

    public sealed class ParticleSystem : Component
    {
        bool m_Playing;

        public bool isPlaying => m_Playing;

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_Playing = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_Playing = false; }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }
}
