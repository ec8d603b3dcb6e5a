// Stands in for part of the Unity engine: the animator. Data holder: parameters read back as set and
// the state last played on each layer; no animation controller runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct AnimatorStateInfo
    {
        readonly string m_Name, m_Tag;

        internal AnimatorStateInfo(string name, string tag) { m_Name = name; m_Tag = tag; }

        // A state matches by its own name or by its path on the base layer.
        public bool IsName(string name) { return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name); }
        public bool IsTag(string tag) { return m_Tag != null && tag == m_Tag; }
    }

    public partial class Animator : Behaviour
    {
        // Replaced on every write, never changed in place, so a copied animator keeps its own values.
        Dictionary<string, object> m_Params = new Dictionary<string, object>();
        Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();

        void Set(string name, object value)
        {
            Dictionary<string, object> p = new Dictionary<string, object>(m_Params);
            p[name] = value;
            m_Params = p;
        }

        T Get<T>(string name)
        {
            object o;
            return m_Params.TryGetValue(name, out o) && o is T ? (T)o : default(T);
        }

        public void SetBool(string name, bool value) { Set(name, value); }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public float GetFloat(string name) { return Get<float>(name); }

        // Stand-in API for the host: the state (and its tag) a layer is in, as a controller would set it.
        internal void InternalSetState(int layer, string stateName, string tag)
        {
            Dictionary<int, AnimatorStateInfo> s = new Dictionary<int, AnimatorStateInfo>(m_States);
            s[layer] = new AnimatorStateInfo(stateName, tag);
            m_States = s;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info;
            m_States.TryGetValue(layerIndex, out info);
            return info;
        }
    }
}
