// Stand-in for Unity's animation (not Unity's code): an Animator that plays the states of the
// controller data the host supplies and calls their events on its own GameObject's behaviours;
// Animation and ParticleSystem keep their state only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Host-facing controller data: states, trigger transitions and what follows a state's end.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal class State
        {
            public string Name, Tag, Next;
            public float Length;
            public bool Loop;
            public readonly List<(float Time, string Method, string Arg)> Events = new List<(float, string, string)>();
        }

        internal readonly Dictionary<string, State> m_States = new Dictionary<string, State>();
        internal readonly Dictionary<string, string> m_Triggers = new Dictionary<string, string>();
        internal string m_Default;

        public RuntimeAnimatorController AddState(string state, float length, string tag = null, bool loop = false)
        {
            m_States[state] = new State { Name = state, Length = length, Tag = tag, Loop = loop };
            if (m_Default == null) m_Default = state;
            return this;
        }

        /// <summary>An event at a normalized time of the state: calls the method, with its optional string.</summary>
        public RuntimeAnimatorController AddEvent(string state, float normalizedTime, string method, string arg = null)
        {
            m_States[state].Events.Add((normalizedTime, method, arg));
            return this;
        }

        public RuntimeAnimatorController AddTrigger(string trigger, string state)
        {
            m_Triggers[trigger] = state;
            return this;
        }

        public RuntimeAnimatorController AddNext(string state, string next)
        {
            m_States[state].Next = next;
            return this;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name, m_Tag;
        public float length { get; internal set; }
        public bool IsName(string name) { return m_Name == name; }
        public bool IsTag(string tag) { return m_Tag != null && m_Tag == tag; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        [System.NonSerialized] string m_State;
        [System.NonSerialized] float m_Time;
        [System.NonSerialized] string m_PendingTrigger;

        string CurrentState { get { return m_State ?? runtimeAnimatorController?.m_Default; } }

        /// <summary>Remembered until the next frame's update plays the state it leads to, if any.</summary>
        public void SetTrigger(string trigger)
        {
            m_PendingTrigger = trigger;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            m_State = stateName;
            RuntimeAnimatorController.State s = Current;
            m_Time = s == null ? 0 : normalizedTime * s.Length;
        }

        RuntimeAnimatorController.State Current
        {
            get
            {
                RuntimeAnimatorController.State s = null;
                string name = CurrentState;
                if (runtimeAnimatorController != null && name != null) runtimeAnimatorController.m_States.TryGetValue(name, out s);
                return s;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            RuntimeAnimatorController.State s = Current;
            return new AnimatorStateInfo { m_Name = CurrentState, m_Tag = s?.Tag, length = s == null ? 1f : s.Length };
        }

        internal void Advance(float dt)
        {
            if (runtimeAnimatorController == null) return;
            if (m_PendingTrigger != null && runtimeAnimatorController.m_Triggers.TryGetValue(m_PendingTrigger, out string target))
                Play(target, 0, 0);
            // The trigger is cleared on the next update even when it leads to no state. Unity
            // instead keeps a trigger set until a transition uses it.
            m_PendingTrigger = null;
            RuntimeAnimatorController.State s = Current;
            if (s == null || speed == 0) return;
            float from = m_Time / s.Length;
            m_Time += dt * speed;
            float to = m_Time / s.Length;
            foreach (var e in s.Events.OrderBy(e => e.Time).ToList())
            {
                if ((e.Time > from || (from == 0 && e.Time == 0)) && e.Time <= to && Current == s)
                    foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>()) Engine.Call(mb, e.Method, e.Arg);
            }
            if (Current != s || to < 1f) return;
            if (s.Loop) m_Time -= s.Length;
            else if (s.Next != null) Play(s.Next, 0, 0);
            else m_Time = s.Length;
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// This stub only sets a flag and always returns true; no clip plays and isPlaying stays
        /// true until Stop. Unity returns false when there is nothing to play and clears isPlaying
        /// when playback ends.
        /// </summary>
        public bool Play() { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only a flag is set, and both arguments are ignored. No particles are emitted, and unlike
        /// Unity, isPlaying never turns false by itself.
        /// </summary>
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { isPlaying = false; }
    }
}
