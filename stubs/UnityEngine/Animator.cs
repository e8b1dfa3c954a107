// Stand-in for the Unity engine: Animator with its parameters and a small host-given state machine (AnimatorController) whose states may carry animation events.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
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
            public List<KeyValuePair<string, int>> events = new List<KeyValuePair<string, int>>();
        }

        internal class Transition
        {
            public int layer, param;
            public string from, to;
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
            return AddTransition(new Transition { layer = layer, param = Animator.StringToHash(trigger), from = fromState, to = toState });
        }

        // An animation event of the state: on entering it the object's scripts get the named method, with the argument where it takes an int.
        public AnimatorController Event(string state, string function, int argument = 0, int layer = 0)
        {
            (Find(state, layer) ?? Add(state, layer)).events.Add(new KeyValuePair<string, int>(function, argument));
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
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();

        // Current state per layer: with a controller its State, else what Play named.
        List<AnimatorController.StateDef> m_Current;
        readonly Dictionary<int, AnimatorStateInfo> m_Played = new Dictionary<int, AnimatorStateInfo>();
        readonly Dictionary<int, float> m_Times = new Dictionary<int, float>();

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
        /// <summary>
        /// Any id is stored, even one the controller never declared; Unity instead warns that the
        /// parameter does not exist and stores nothing.
        /// </summary>
        public void SetFloat(int id, float value) { m_Floats[id] = value; }

        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Bools.TryGetValue(id, out bool v) ? v : m_Triggers.Contains(id);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) { m_Bools[id] = value; }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// The trigger's transitions are taken at once, inside this call, while Unity takes them on
        /// the Animator's next update and may blend over a duration.
        /// </summary>
        public void SetTrigger(int id) { m_Triggers.Add(id); Evaluate(); }
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) { m_Triggers.Remove(id); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureStates();
            if (m_Current != null && layerIndex >= 0 && layerIndex < m_Current.Count && m_Current[layerIndex] != null)
            {
                AnimatorController.StateDef s = m_Current[layerIndex];
                return new AnimatorStateInfo(s.fullHash, s.shortHash, m_Times.TryGetValue(layerIndex, out float t) ? t : 0f);
            }
            return m_Played.TryGetValue(layerIndex, out AnimatorStateInfo info) ? info : default(AnimatorStateInfo);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int l = Math.Max(layer, 0);
            Play(StringToHash(stateName), StringToHash((l == 0 ? "Base Layer" : "Layer " + l) + "." + stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateNameHash, stateNameHash, layer, normalizedTime);
        }

        // With a controller the state of that hash is entered (in the given layer, or the first holding it);
        // without one the played state is only recorded, under the full path hash given.
        void Play(int stateNameHash, int fullPathHash, int layer, float normalizedTime)
        {
            EnsureStates();
            if (m_Controller == null)
            {
                m_Played[Math.Max(layer, 0)] = new AnimatorStateInfo(fullPathHash, stateNameHash, Math.Max(0f, normalizedTime));
                return;
            }
            for (int l = 0; l < m_Controller.layers.Count; l++)
            {
                if (layer >= 0 && l != layer) continue;
                AnimatorController.StateDef s = m_Controller.Find(stateNameHash, l);
                if (s != null) { Enter(s, normalizedTime); Evaluate(); return; }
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

        // Play's time is kept as given; any other entry starts the state at 0.
        void Enter(AnimatorController.StateDef s, float normalizedTime = float.NegativeInfinity)
        {
            m_Current[s.layer] = s;
            // This time is never advanced afterwards, so normalizedTime stays where the state was
            // entered, unlike Unity, where it grows as the state plays.
            m_Times[s.layer] = Math.Max(0f, normalizedTime);
            foreach (KeyValuePair<string, int> e in s.events) Fire(e.Key, e.Value);
        }

        // Animation events reach the awoken scripts of a live, active object.
        void Fire(string function, int argument)
        {
            if (!Engine.CanWake(m_GameObject) || !m_GameObject.activeInHierarchy) return;
            foreach (Component c in m_GameObject.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_Awoken) continue;
                const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                MethodInfo m = mb.GetType().GetMethod(function, any, null, new[] { typeof(int) }, null);
                // Only an int argument or none is passed, and an event that no script answers is
                // skipped silently, where Unity logs that the animation event has no receiver.
                if (m != null) Engine.Guard(() => m.Invoke(mb, new object[] { argument }));
                else if ((m = mb.GetType().GetMethod(function, any, null, Type.EmptyTypes, null)) != null) Engine.Guard(() => m.Invoke(mb, null));
            }
        }

        // The current state's name per layer, for the host (null where there is none).
        internal string[] StateNames()
        {
            EnsureStates();
            return m_Current != null ? m_Current.ConvertAll(s => s?.name).ToArray() : new string[0];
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
                    consumed.Add(t.param);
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
                if (!m_Triggers.Contains(t.param)) continue;
                return t;
            }
            return null;
        }
    }
}
