
namespace SageInternal
{
    /// <summary>
    /// Joins an output port to an input port. A value set on the output is stored on the input
    /// and reported to the input's slot together with the output it came from.
    /// </summary>
    public class SageBaseNodeLink : ISageNodeLink
    {
        private ISageEditorNodeLink m_oEditor;
        private ISageNodePort m_oSource;
        private ISageNodePort m_oTarget;
        private object m_oValue;

        public SageBaseNodeLink(ISageNodePort source, ISageNodePort target)
        {
            m_oSource = source;
            m_oTarget = target;
        }

        public ISageEditorNodeLink Editor
        {
            get { return m_oEditor; }
            set { m_oEditor = value; }
        }

        public SageNodeLinkType NodeLinkType
        {
            get { return SageNodeLinkType.Base; }
        }

        public ISageNodePort Source
        {
            get { return m_oSource; }
            set { m_oSource = value; }
        }

        public ISageNodePort Target
        {
            get { return m_oTarget; }
            set { m_oTarget = value; }
        }

        public ISageGraph Graph
        {
            get { return (m_oSource != null) ? m_oSource.Graph : null; }
        }

        public ISageLibrary Library
        {
            get { return (m_oSource != null) ? m_oSource.Library : null; }
        }

        public object Value
        {
            get { return m_oValue; }
        }

        public bool SetValue(ISageNodePort origin, object value)
        {
            if (origin != m_oSource || m_oTarget == null)
            {
                return false;
            }

            m_oValue = value;
            m_oTarget.Value = value;

            if (m_oTarget.Parent != null)
            {
                m_oTarget.Parent.OnInputValueChanged(origin, m_oTarget.Parent.Inputs.IndexOf(m_oTarget), value);
            }

            return true;
        }

        /// <summary>
        /// A new link carries over the value its source already holds.
        /// </summary>
        public void Init()
        {
            if (m_oSource != null && m_oSource.Value != null)
            {
                SetValue(m_oSource, m_oSource.Value);
            }
        }

        public void PostInit()
        {
        }

        public void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
        {
        }

        public bool IsActive()
        {
            return (m_oSource != null && m_oSource.IsActive());
        }
    }
}
