// Part of the stand-in for the Unity engine (UnityEngine.Behaviour): a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        internal override bool IsEnabledFlag { get { return m_Enabled; } }

        // Sets the flag without messages (Instantiate and the loaders).
        internal void SetEnabledSilently(bool value) { m_Enabled = value; }
    }
}
