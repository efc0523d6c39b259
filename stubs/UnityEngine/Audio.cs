// Stand-in for the engine's audio (AudioSource, AudioMixer): nothing is heard; a source plays for its clip's length in real time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;
        float startedAt = -1f;

        public bool isPlaying => startedAt >= 0f && isActiveAndEnabled && clip != null && (loop || Time.unscaledTime < startedAt + clip.length);

        // Stand-in only: a sound that starts is told on the console, as it would be heard.
        public void Play()
        {
            if (!isActiveAndEnabled) return;
            startedAt = Time.unscaledTime;
            if (clip != null) Debug.Log("Sound: " + clip.name + (mute ? " (muted)" : ""));
        }
        public void Stop() => startedAt = -1f;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public AudioMixer(string name = "AudioMixer") { this.name = name; }

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
        // Every parameter counts as exposed; one never set reads 0.
        public bool GetFloat(string name, out float value)
        {
            values.TryGetValue(name, out value);
            return true;
        }
    }
}
