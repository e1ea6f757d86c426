namespace JalroTor
{
    using System.Windows.Forms;

    using Aldavo.Common;
	
    public class CmdObject
    {
            ButtonId                m_buttonId;
            string                  m_parentName;
            string                  m_dataId;
            int                     m_buttonIndex;
            object                  m_tag;

            public ButtonId ButtonId
            {
                get
                {
                    return m_buttonId;
                }
                set
                {
                    m_buttonId  = value;
                }
            }
            
            public string ParentName
            {
                get
                {
                    return m_parentName;
                }
                set
                {
                    m_parentName  = value;
                }
            }
            
            public string DataId
            {
                get
                {
                    return m_dataId;
                }
                set
                {
                    m_dataId  = value;
                }
            }
            
            public int ButtonIndex
            {
                get
                {
                    return m_buttonIndex;
                }
                set
                {
                    m_buttonIndex  = value;
                }
            }
            
            public object Tag // Public property
            {
                get
                {
                    return m_tag;
                }
                set
                {
                    m_tag = value; // Copy public data into hidden field
                }
            }
    }
}
