// Stand-in for the Unity engine: Animator, Animation, ParticleSystem: they keep the state played and a clock, and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal float m_Time;
        public float length => 1f;
        public float normalizedTime => m_Time / length;
    }

    // No state machine: Play/CrossFade make the named state current; its normalized time runs with the clock (1 s per state).
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        readonly Dictionary<string, bool> m_Params = new Dictionary<string, bool>();
        float m_Start, m_StartNormalized;

        public float speed { get; set; } = 1f;
        public string currentState { get; private set; }

        /// <summary>
        /// Hashes are string.GetHashCode values rather than Unity's, so a hash number taken from
        /// Unity does not match here.
        /// </summary>
        public static int StringToHash(string name) { var h = name.GetHashCode(); s_Names[h] = name; return h; }
        static string Name(int hash) => s_Names.TryGetValue(hash, out var n) ? n : hash.ToString();

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => SetState(stateName, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => SetState(Name(stateNameHash), normalizedTime);
        /// <summary>
        /// No blending: the transition duration and layer are ignored and the state switches at
        /// once.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => SetState(stateName, normalizedTime);
        public void CrossFade(int stateHashName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => SetState(Name(stateHashName), normalizedTime);
        public void CrossFadeInFixedTime(string stateName, float transitionDuration) => SetState(stateName, 0f);

        void SetState(string name, float normalizedTime)
        {
            if (name == currentState && float.IsNegativeInfinity(normalizedTime)) return;
            currentState = name; m_Start = Time.time;
            m_StartNormalized = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
        }

        public bool HasState(int layerIndex, int stateID) => true;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { m_Time = currentState == null ? 0 : m_StartNormalized + (Time.time - m_Start) * speed };

        public void SetBool(string name, bool value) => m_Params[name] = value;
        /// <summary>
        /// A trigger stays true until ResetTrigger here; Unity clears it when a transition consumes
        /// it.
        /// </summary>
        public void SetTrigger(string name) => m_Params[name] = true;
        public void ResetTrigger(string name) => m_Params[name] = false;
        public bool GetBool(string name) => m_Params.TryGetValue(name, out var v) && v;
    }

    // Legacy animation: a clip plays for 1 s.
    public sealed class Animation : Behaviour
    {
        string m_Playing;
        float m_Start;
        public bool Play(string animation) { m_Playing = animation; m_Start = Time.time; return true; }
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public bool IsPlaying(string name) => name == m_Playing && Time.time - m_Start < 1f;
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
