// Stand-in for Unity's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    OnEnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        internal virtual void OnEnabledChanged()
        {
        }
    }
}
