// Stand-in for the Unity engine: Animator with its parameters and a small host-given state machine (AnimatorController).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        int m_FullPath, m_Name;
        float m_NormalizedTime;

        internal AnimatorStateInfo(int fullPath, int shortName, float normalizedTime)
        { m_FullPath = fullPath; m_Name = shortName; m_NormalizedTime = normalizedTime; }

        public int fullPathHash => m_FullPath;
        public int shortNameHash => m_Name;
        public float normalizedTime => m_NormalizedTime;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_FullPath || h == m_Name; }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Avatar : Object { }

    public class AnimationClip : Object
    {
        // Nothing is animated in the stand-in: sampling a clip leaves the object as it is.
        public void SampleAnimation(GameObject go, float time) { }
    }

    // The state machine an Animator follows; an asset in Unity, built by the host here.
    public class AnimatorController
    {
        internal class StateDef
        {
            public string name;
            public int layer, shortHash, fullHash;
            public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        }

        internal class Transition
        {
            public int layer, param;
            public string from, to;
            public bool isTrigger, value;
        }

        internal readonly List<List<StateDef>> layers = new List<List<StateDef>>();
        internal readonly List<StateDef> defaults = new List<StateDef>();
        internal readonly List<Transition> transitions = new List<Transition>();
        internal readonly List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();

        public AnimatorController State(string name, int layer = 0, bool isDefault = false)
        {
            StateDef s = Find(name, layer) ?? Add(name, layer);
            if (isDefault) defaults[layer] = s;
            return this;
        }

        public AnimatorController Trigger(string trigger, string toState, string fromState = null, int layer = 0)
        {
            Parameter(trigger, AnimatorControllerParameterType.Trigger);
            return AddTransition(new Transition { layer = layer, param = Animator.StringToHash(trigger), from = fromState, to = toState, isTrigger = true });
        }

        public AnimatorController OnBool(string param, bool value, string toState, string fromState = null, int layer = 0)
        {
            Parameter(param, AnimatorControllerParameterType.Bool);
            return AddTransition(new Transition { layer = layer, param = Animator.StringToHash(param), from = fromState, to = toState, value = value });
        }

        public AnimatorController Behaviour(string state, StateMachineBehaviour b, int layer = 0)
        {
            (Find(state, layer) ?? Add(state, layer)).behaviours.Add(b);
            return this;
        }

        // Declares a parameter (Animator.parameters lists the declared ones; triggers and bools of transitions are declared by them).
        public AnimatorController Parameter(string name, AnimatorControllerParameterType type)
        {
            if (!parameters.Exists(p => p.name == name)) parameters.Add(new AnimatorControllerParameter { name = name, type = type });
            return this;
        }

        AnimatorController AddTransition(Transition t)
        {
            if (t.from != null && Find(t.from, t.layer) == null) Add(t.from, t.layer);
            if (Find(t.to, t.layer) == null) Add(t.to, t.layer);
            transitions.Add(t);
            return this;
        }

        StateDef Add(string name, int layer)
        {
            while (layers.Count <= layer) { layers.Add(new List<StateDef>()); defaults.Add(null); }
            string layerName = layer == 0 ? "Base Layer" : "Layer " + layer;
            StateDef s = new StateDef { name = name, layer = layer, shortHash = Animator.StringToHash(name), fullHash = Animator.StringToHash(layerName + "." + name) };
            layers[layer].Add(s);
            if (defaults[layer] == null) defaults[layer] = s;
            return s;
        }

        internal StateDef Find(string name, int layer) =>
            layer >= 0 && layer < layers.Count ? layers[layer].Find(s => s.name == name) : null;

        internal StateDef Find(int hash, int layer) =>
            layer >= 0 && layer < layers.Count ? layers[layer].Find(s => s.shortHash == hash || s.fullHash == hash) : null;
    }

    public class Animator : Behaviour
    {
        [SerializeField] AnimatorController m_Controller;
        [SerializeField] Avatar m_Avatar;

        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();

        // Current state per layer: with a controller its State, else what Play named.
        List<AnimatorController.StateDef> m_Current;
        readonly Dictionary<int, AnimatorStateInfo> m_Played = new Dictionary<int, AnimatorStateInfo>();

        public Avatar avatar { get => m_Avatar; set => m_Avatar = value; }

        // Set by the host; the Animator then enters the default state of each layer.
        public AnimatorController controller
        {
            get => m_Controller;
            set { m_Controller = value; m_Current = null; EnsureStates(); }
        }

        public AnimatorControllerParameter[] parameters =>
            m_Controller == null ? new AnimatorControllerParameter[0] : m_Controller.parameters.ToArray();

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out float v) ? v : 0f;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) { m_Floats[id] = value; }

        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_Ints.TryGetValue(id, out int v) ? v : 0;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) { m_Ints[id] = value; }

        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Bools.TryGetValue(id, out bool v) ? v : m_Triggers.Contains(id);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) { m_Bools[id] = value; Evaluate(); }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) { m_Triggers.Add(id); Evaluate(); }
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) { m_Triggers.Remove(id); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureStates();
            if (m_Current != null && layerIndex >= 0 && layerIndex < m_Current.Count && m_Current[layerIndex] != null)
            {
                AnimatorController.StateDef s = m_Current[layerIndex];
                return new AnimatorStateInfo(s.fullHash, s.shortHash, 0f);
            }
            return m_Played.TryGetValue(layerIndex, out AnimatorStateInfo info) ? info : default(AnimatorStateInfo);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            EnsureStates();
            if (m_Controller == null)
            {
                int l = Math.Max(layer, 0);
                m_Played[l] = new AnimatorStateInfo(StringToHash((l == 0 ? "Base Layer" : "Layer " + l) + "." + stateName),
                    StringToHash(stateName), Math.Max(0f, normalizedTime));
                return;
            }
            for (int l = 0; l < m_Controller.layers.Count; l++)
            {
                if (layer >= 0 && l != layer) continue;
                AnimatorController.StateDef s = m_Controller.Find(stateName, l);
                if (s != null) { Enter(s); Evaluate(); return; }
            }
            Debug.LogWarning("Animator.GotoState: State could not be found");
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            EnsureStates();
            if (m_Controller == null)
            {
                m_Played[Math.Max(layer, 0)] = new AnimatorStateInfo(stateNameHash, stateNameHash, Math.Max(0f, normalizedTime));
                return;
            }
            for (int l = 0; l < m_Controller.layers.Count; l++)
            {
                if (layer >= 0 && l != layer) continue;
                AnimatorController.StateDef s = m_Controller.Find(stateNameHash, l);
                if (s != null) { Enter(s); Evaluate(); return; }
            }
            Debug.LogWarning("Animator.GotoState: State could not be found");
        }

        void EnsureStates()
        {
            if (m_Controller == null || m_Current != null) return;
            m_Current = new List<AnimatorController.StateDef>();
            foreach (AnimatorController.StateDef d in m_Controller.defaults) m_Current.Add(null);
            foreach (AnimatorController.StateDef d in m_Controller.defaults) if (d != null) Enter(d);
            Evaluate();
        }

        void Enter(AnimatorController.StateDef s)
        {
            AnimatorController.StateDef old = m_Current[s.layer];
            if (old != null)
                foreach (StateMachineBehaviour b in old.behaviours.ToArray())
                    if (b) b.OnStateExit(this, new AnimatorStateInfo(old.fullHash, old.shortHash, 1f), old.layer);
            m_Current[s.layer] = s;
            foreach (StateMachineBehaviour b in s.behaviours.ToArray())
                if (b) b.OnStateEnter(this, new AnimatorStateInfo(s.fullHash, s.shortHash, 0f), s.layer);
        }

        // Fires the transitions whose condition holds (any-state ones first), until none does.
        void Evaluate()
        {
            EnsureStates();
            if (m_Controller == null) return;
            for (int pass = 0; pass < 16; pass++)
            {
                List<int> consumed = new List<int>();
                bool fired = false;
                for (int layer = 0; layer < m_Current.Count; layer++)
                {
                    AnimatorController.Transition t = Pick(layer, true) ?? Pick(layer, false);
                    if (t == null) continue;
                    if (t.isTrigger) consumed.Add(t.param);
                    Enter(m_Controller.Find(t.to, layer));
                    fired = true;
                }
                foreach (int id in consumed) m_Triggers.Remove(id);
                if (!fired) return;
            }
        }

        AnimatorController.Transition Pick(int layer, bool anyState)
        {
            AnimatorController.StateDef cur = m_Current[layer];
            foreach (AnimatorController.Transition t in m_Controller.transitions)
            {
                if (t.layer != layer || (t.from == null) != anyState) continue;
                if (!anyState && (cur == null || cur.name != t.from)) continue;
                if (t.isTrigger ? !m_Triggers.Contains(t.param) : GetBool(t.param) != t.value) continue;
                // A bool from any state does not re-enter the state it leads to (it would fire forever).
                if (anyState && !t.isTrigger && cur != null && cur.name == t.to) continue;
                return t;
            }
            return null;
        }
    }
}
