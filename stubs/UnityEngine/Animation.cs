// Stand-in for the Unity engine: Animator, Animation, ParticleSystem, AudioSource: they keep state and a clock, and draw nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        internal string m_Name;
        internal float m_Time, m_Length, m_Speed;
        internal bool m_Loop;
        public int fullPathHash => m_Hash;
        public int shortNameHash => m_Hash;
        public int nameHash => m_Hash;
        public int tagHash => 0;
        public float normalizedTime => m_Length > 0 ? m_Time / m_Length : 0;
        public float length => m_Length;
        public float speed => m_Speed;
        public float speedMultiplier => 1f;
        public bool loop => m_Loop;
        public bool IsName(string name) => name != null && (name == m_Name || Animator.StringToHash(name) == m_Hash || name.EndsWith("." + m_Name));
        public bool IsTag(string tag) => false;
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    /// <summary>No state machine: Play/CrossFade make the named state current; its normalized time runs with the clock (1 s per state).</summary>
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        [NonSerialized] readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        [NonSerialized] string m_State;
        [NonSerialized] float m_StartTime, m_StartNormalized;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool isInitialized => true;
        public int layerCount => 1;
        public bool hasBoundPlayables => runtimeAnimatorController != null;
        /// <summary>Seconds one state takes (the stand-in has no clips).</summary>
        public float stateLength { get; set; } = 1f;
        /// <summary>The state last played or cross-faded to (null before any).</summary>
        public string currentState => m_State;

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (var ch in name ?? "") h = (h ^ ch) * 16777619;
                lock (s_Names) s_Names[(int)h] = name;
                return (int)h;
            }
        }
        static string HashToName(int hash) { lock (s_Names) return s_Names.TryGetValue(hash, out var n) ? n : hash.ToString(); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => SetState(stateName, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => SetState(HashToName(stateNameHash), normalizedTime);
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) => SetState(stateName, fixedTime == float.NegativeInfinity ? fixedTime : fixedTime / stateLength);
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => SetState(stateName, normalizedTime);
        public void CrossFade(int stateHashName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => SetState(HashToName(stateHashName), normalizedTime);
        public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1, float fixedTime = 0f) => SetState(stateName, fixedTime / stateLength);
        public void CrossFadeInFixedTime(int stateHashName, float transitionDuration, int layer = -1, float fixedTime = 0f) => SetState(HashToName(stateHashName), fixedTime / stateLength);

        void SetState(string name, float normalizedTime)
        {
            if (name != m_State || normalizedTime != float.NegativeInfinity)
            {
                m_State = name; m_StartTime = Time.time;
                m_StartNormalized = normalizedTime == float.NegativeInfinity ? 0 : normalizedTime;
            }
        }

        public bool HasState(int layerIndex, int stateID) => true;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo
        {
            m_Hash = m_State == null ? 0 : StringToHash(m_State), m_Name = m_State, m_Length = stateLength, m_Speed = speed,
            m_Time = m_State == null ? 0 : m_StartNormalized * stateLength + (Time.time - m_StartTime) * speed,
        };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        public float GetLayerWeight(int layerIndex) => 1f;
        public void SetLayerWeight(int layerIndex, float weight) { }
        public void Rebind() { m_State = null; m_Params.Clear(); }
        public void Update(float deltaTime) => m_StartTime -= deltaTime;

        T Get<T>(int id) => m_Params.TryGetValue(id, out var v) && v is T t ? t : default;
        public void SetBool(string name, bool value) => m_Params[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => m_Params[id] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetTrigger(string name) => m_Params[StringToHash(name)] = true;
        public void SetTrigger(int id) => m_Params[id] = true;
        public void ResetTrigger(string name) => m_Params[StringToHash(name)] = false;
        public void ResetTrigger(int id) => m_Params[id] = false;
        public void SetFloat(string name, float value) => m_Params[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => m_Params[id] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public float GetFloat(int id) => Get<float>(id);
        public void SetInteger(string name, int value) => m_Params[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => m_Params[id] = value;
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public int GetInteger(int id) => Get<int>(id);
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
        public string name { get; set; }
        public AnimationClip clip { get; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length => clip ? clip.length : 1f;
        internal float m_Start;
        public float time { get => (Time.time - m_Start) * speed; set => m_Start = Time.time - value / (speed == 0 ? 1 : speed); }
        public float normalizedTime { get => time / length; set => time = value * length; }
        internal bool Playing => enabled && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || (clip && clip.isLooping) || time < length);
    }

    /// <summary>Legacy animation: a clip plays for its length (1 s by default) unless it loops.</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        [NonSerialized] readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] => State(name);
        AnimationState State(string name)
        {
            if (name == null) return null;
            if (!m_States.TryGetValue(name, out var s))
                m_States[name] = s = new AnimationState(name, clip && clip.name == name ? clip : new AnimationClip { name = name }) { wrapMode = wrapMode };
            return s;
        }
        public void AddClip(AnimationClip c, string newName) => m_States[newName] = new AnimationState(newName, c) { wrapMode = c.wrapMode };
        public AnimationClip GetClip(string name) => m_States.TryGetValue(name, out var s) ? s.clip : null;
        public int GetClipCount() => m_States.Count;

        public bool Play() => clip ? Play(clip.name) : m_States.Count > 0 && Play(new List<string>(m_States.Keys)[0]);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = State(animation);
            foreach (var o in m_States.Values) o.enabled = false;
            s.enabled = true; s.time = 0;
            return true;
        }
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);
        public AnimationState PlayQueued(string animation) { var s = State(animation); if (!isPlaying) Play(animation); return s; }
        public void Stop() { foreach (var s in m_States.Values) s.enabled = false; }
        public void Stop(string name) { if (m_States.TryGetValue(name, out var s)) s.enabled = false; }
        public void Rewind() { foreach (var s in m_States.Values) s.time = 0; }
        public void Sample() { }
        public bool isPlaying { get { foreach (var s in m_States.Values) if (s.Playing) return true; return false; } }
        public bool IsPlaying(string name) => m_States.TryGetValue(name, out var s) && s.Playing;
        public IEnumerator GetEnumerator() => new List<AnimationState>(m_States.Values).GetEnumerator();
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public struct ParticleSystemMinMaxCurve
    {
        public float constant, constantMin, constantMax;
        public ParticleSystemMinMaxCurve(float c) { constant = constantMin = constantMax = c; }
        public static implicit operator ParticleSystemMinMaxCurve(float c) => new ParticleSystemMinMaxCurve(c);
    }

    /// <summary>Plays from Play (or on start) until Stop, or for its duration when it does not loop.</summary>
    public sealed class ParticleSystem : Component
    {
        [NonSerialized] float m_PlayTime = float.NaN;
        [NonSerialized] bool m_Paused;
        [NonSerialized] internal bool m_Awoken;
        float m_Duration = 5f;
        bool m_Loop = true, m_PlayOnAwake = true;
        Color m_StartColor = Color.white;
        float m_StartSize = 1f, m_StartLifetime = 5f, m_StartSpeed = 5f, m_SimulationSpeed = 1f;
        int m_MaxParticles = 1000;
        bool m_Emission = true;

        public struct MainModule
        {
            readonly ParticleSystem p;
            internal MainModule(ParticleSystem p) { this.p = p; }
            public float duration { get => p.m_Duration; set => p.m_Duration = value; }
            public bool loop { get => p.m_Loop; set => p.m_Loop = value; }
            public bool playOnAwake { get => p.m_PlayOnAwake; set => p.m_PlayOnAwake = value; }
            public MinMaxGradient startColor { get => p.m_StartColor; set => p.m_StartColor = value.color; }
            public ParticleSystemMinMaxCurve startSize { get => p.m_StartSize; set => p.m_StartSize = value.constant; }
            public ParticleSystemMinMaxCurve startLifetime { get => p.m_StartLifetime; set => p.m_StartLifetime = value.constant; }
            public ParticleSystemMinMaxCurve startSpeed { get => p.m_StartSpeed; set => p.m_StartSpeed = value.constant; }
            public float simulationSpeed { get => p.m_SimulationSpeed; set => p.m_SimulationSpeed = value; }
            public int maxParticles { get => p.m_MaxParticles; set => p.m_MaxParticles = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem p;
            internal EmissionModule(ParticleSystem p) { this.p = p; }
            public bool enabled { get => p.m_Emission; set => p.m_Emission = value; }
            public ParticleSystemMinMaxCurve rateOverTime { get; set; }
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public float duration => m_Duration;
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
        public float startSize { get => m_StartSize; set => m_StartSize = value; }
        public float time => float.IsNaN(m_PlayTime) ? 0 : Time.time - m_PlayTime;
        public bool isPlaying => !m_Paused && !float.IsNaN(m_PlayTime) && (m_Loop || Time.time - m_PlayTime < m_Duration) && (gameObject.activeInHierarchy);
        public bool isStopped => float.IsNaN(m_PlayTime) || !isPlaying && !m_Paused;
        public bool isPaused => m_Paused;
        public bool isEmitting => isPlaying && m_Emission;
        public int particleCount => isEmitting ? 1 : 0;

        public void Play() => Play(true);
        public void Play(bool withChildren) { if (!isPlaying) m_PlayTime = Time.time; m_Paused = false; if (withChildren) foreach (var c in Children()) c.Play(false); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { m_PlayTime = float.NaN; m_Paused = false; if (withChildren) foreach (var c in Children()) c.Stop(false); }
        public void Pause(bool withChildren = true) { if (isPlaying) m_Paused = true; }
        public void Clear(bool withChildren = true) { }
        public void Emit(int count) { if (float.IsNaN(m_PlayTime)) m_PlayTime = Time.time; }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
        public bool IsAlive(bool withChildren = true) => isPlaying;
        IEnumerable<ParticleSystem> Children() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) yield return p; }
        internal void OnAwake() { if (m_PlayOnAwake) m_PlayTime = Time.time; }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>Plays nothing; a clip counts as playing for its length.</summary>
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] float m_PlayTime = float.NaN;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float time { get => isPlaying ? Time.time - m_PlayTime : 0; set => m_PlayTime = Time.time - value; }
        public bool isPlaying => !float.IsNaN(m_PlayTime) && clip && (loop || Time.time - m_PlayTime < clip.length);
        public void Play() => m_PlayTime = Time.time;
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => m_PlayTime = Time.time + delay;
        public void Stop() => m_PlayTime = float.NaN;
        public void Pause() => m_PlayTime = float.NaN;
        public void UnPause() { }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
