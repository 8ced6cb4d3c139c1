// Stand-in for the Unity engine: audio (AudioClip, AudioSource, AudioListener) and Animator, as state only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }   // blank placeholder of an asset
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Makes a clip with no sample data and ignores stream; Unity allocates the samples so
            // that SetData can fill them.
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
        public int samples { get; private set; }
        public int channels { get; private set; } = 2;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
    }

    // Playing is a state: Play sets it (when there is a clip), Pause/Stop clear it; the clip does not run out.
    public sealed class AudioSource : Behaviour, IEngineBehaviour
    {
        bool m_playing, m_paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spread { get; set; }
        public float time { get; set; }
        public int timeSamples
        {
            get { return clip != null ? (int)(time * clip.frequency) : 0; }
            set { time = clip != null && clip.frequency > 0 ? (float)value / clip.frequency : 0f; }
        }
        public bool isPlaying { get { return m_playing && !m_paused; } }

        public void Play() { if (clip == null) return; m_playing = true; m_paused = false; }
        public void Pause() { m_paused = true; }
        public void UnPause() { m_paused = false; }
        public void Stop() { m_playing = false; m_paused = false; time = 0f; }
        /// <summary>
        /// Plays nothing and leaves isPlaying as it was, whereas Unity plays the clip once over the
        /// current sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }

        void IEngineBehaviour.OnEngineEnable() { if (playOnAwake) Play(); }
        void IEngineBehaviour.OnEngineDisable() { Stop(); }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class RuntimeAnimatorController : Object
    {
        RuntimeAnimatorController() { }   // blank placeholder of an asset
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public sealed class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; } = AnimatorControllerParameterType.Bool;
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        internal float m_time;
        public bool IsName(string name) { return !string.IsNullOrEmpty(m_name) && (name == m_name || name.EndsWith("." + m_name)); }
        public float normalizedTime { get { return m_time; } }
    }

    // Parameters and the current state, nothing is animated. The controller's parameters come from the view
    // ("m_Parameters = Open | Close", bool parameters). As the project's controllers are built, a bool set true
    // (or a trigger) leads to the state of the same name; Play enters a state directly.
    public sealed class Animator : Behaviour
    {
        [SerializeField] string[] m_Parameters = new string[0];
        List<string> m_names = new List<string>();
        List<float> m_values = new List<float>();
        string m_state = "";
        float m_time;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorControllerParameter[] parameters
        {
            get { return m_Parameters.Select(n => new AnimatorControllerParameter { name = n }).ToArray(); }
        }

        float Get(string name) { int i = m_names.IndexOf(name); return i < 0 ? 0f : m_values[i]; }
        void Set(string name, float value)
        {
            int i = m_names.IndexOf(name);
            if (i < 0) { m_names.Add(name); m_values.Add(value); } else m_values[i] = value;
        }

        public void SetBool(string name, bool value) { Set(name, value ? 1f : 0f); if (value) Enter(name); }
        public bool GetBool(string name) { return Get(name) != 0f; }
        public void SetTrigger(string name) { Set(name, 1f); Enter(name); }
        public void ResetTrigger(string name) { Set(name, 0f); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public float GetFloat(string name) { return Get(name); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public int GetInteger(string name) { return (int)Get(name); }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { m_state = stateName; m_time = normalizedTime; }
        public void SetTime(double time) { m_time = (float)time; }
        /// <summary>
        /// The layer index is ignored, so every layer reports the single current state; Unity keeps
        /// a state for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_name = m_state, m_time = m_time }; }
        void Enter(string state) { if (m_state != state) { m_state = state; m_time = 0f; } }
    }
}
