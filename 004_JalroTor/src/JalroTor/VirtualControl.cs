using System;

using Common;

namespace JalroTor
{
    /// <summary>
    /// One control (checkbox, plus/minus sign, icon, text or button) of a
    /// virtual row: a VirtualNode of a SkinNodeGroup or a VirtualItem of a
    /// SkinObjectGroupNew. The row's owner copies the state of the control
    /// from a SkinControl template; the template keeps the position.
    /// </summary>
    public class VirtualControl : IDisposable
    {
        #region ' Initialization '

        /// <summary>
        /// Control of a tree node, copied from the template
        /// parent.ParentGroup.SkinControls[templateIndex]
        /// </summary>
        public VirtualControl(VirtualNode parent, int templateIndex)
        {
            m_nodeParent = parent;
            m_templateIndex = templateIndex;
            m_cmdItem = m_nodeParent.ParentGroup.SkinControls[m_templateIndex].CmdItem;
        }

        /// <summary>
        /// Control of a list item, copied from the template
        /// item.Controls[templateIndex] of the list
        /// </summary>
        public VirtualControl(VirtualItem parent, int templateIndex)
        {
            m_parent = parent;
            m_templateIndex = templateIndex;
        }

        public void Dispose()
        {
            m_parent = null;
            m_nodeParent = null;
            m_cmdItem = null;
        }

        #endregion ' Initialization '
        #region ' Public methods '

        /// <summary>
        /// Checks if the cursor is over this control of a tree node and
        /// handles the click when the left button was released over it.
        /// </summary>
        public bool IsCursorOver(bool isLeftButtonUp, int virtualCursorX, int virtualCursorY, ref VirtualNode hoveredNode)
        {
            if (m_nodeParent == null || m_bIsVisible == false)
            {
                return false;
            }

            SkinControl skinControl = m_nodeParent.ParentGroup.SkinControls[m_templateIndex];

            int left = m_nodeParent.VirtualX + skinControl.PositionX + m_leftMarginal;
            int right = left + m_virtualWidth;
            int top = m_nodeParent.VirtualY + m_topMarginal;
            int bottom = top + m_virtualHeight - m_bottomMarginal;

            bool isOver = (virtualCursorX >= left && virtualCursorX <= right) &&
                          (virtualCursorY >= top && virtualCursorY <= bottom);

            // Plus/minus sign carries the expanded state of the node
            if (m_type != VirtualType.EPlusMinus)
            {
                m_state = isOver ? ObjectState.EHover : ObjectState.ENormal;
            }

            if (isOver == false)
            {
                return false;
            }

            hoveredNode = m_nodeParent;

            if (isLeftButtonUp == true)
            {
                HandleNodeClick(virtualCursorX, virtualCursorY);
            }

            return true;
        }

        #endregion ' Public methods '
        #region ' Private methods '

        private void HandleNodeClick(int virtualCursorX, int virtualCursorY)
        {
            switch (m_type)
            {
                case VirtualType.ECheckbox:
                    m_nodeParent.IsChecked = !m_nodeParent.IsChecked;
                    break;

                case VirtualType.EPlusMinus:
                    // Expands a collapsed node, collapses an expanded one
                    m_nodeParent.HandleNodeClick(virtualCursorX, virtualCursorY);
                    break;

                case VirtualType.EButton:
                case VirtualType.EToggleButton:
                case VirtualType.ERadioButton:
                    m_nodeParent.FireCommandEvent(this, m_cmdItem ?? new CommandItem());
                    break;
            }
        }

        #endregion ' Private methods '
        #region ' Properties '

        private VirtualItem m_parent;
        private VirtualNode m_nodeParent;
        private int m_templateIndex;

        private string m_name;
        private string m_text;
        private VirtualType m_type = VirtualType.EOther;
        private CommandItem m_cmdItem;

        private bool m_bIsVisible = true;
        private bool m_bIsChecked;
        private bool m_bIsOverlayIcon;
        private OverlayIcon m_overlayIcon = OverlayIcon.ENone;
        private ObjectState m_state = ObjectState.ENormal;

        private int m_virtualWidth;
        private int m_virtualHeight;
        private int m_topMarginal;
        private int m_leftMarginal;
        private int m_bottomMarginal;

        /// <summary>
        /// List item of the control, null for a tree node control
        /// </summary>
        public VirtualItem Parent
        {
            get
            {
                return m_parent;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        public string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                m_text = value;
            }
        }

        public VirtualType Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }

        public CommandItem CmdItem
        {
            get
            {
                return m_cmdItem;
            }
            set
            {
                m_cmdItem = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return m_bIsVisible;
            }
            set
            {
                m_bIsVisible = value;
            }
        }

        /// <summary>
        /// A tree node's check box is checked as its node is
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return m_type == VirtualType.ECheckbox && m_nodeParent != null ? m_nodeParent.IsChecked : m_bIsChecked;
            }
            set
            {
                m_bIsChecked = value;
            }
        }

        public bool IsOverlayIcon
        {
            get
            {
                return m_bIsOverlayIcon;
            }
            set
            {
                m_bIsOverlayIcon = value;
            }
        }

        public OverlayIcon OverlayIcon
        {
            get
            {
                return m_overlayIcon;
            }
            set
            {
                m_overlayIcon = value;
            }
        }

        public ObjectState State
        {
            get
            {
                return m_state;
            }
            set
            {
                m_state = value;
            }
        }

        public int VirtualWidth
        {
            get
            {
                return m_virtualWidth;
            }
            set
            {
                m_virtualWidth = value;
            }
        }

        public int VirtualHeight
        {
            get
            {
                return m_virtualHeight;
            }
            set
            {
                m_virtualHeight = value;
            }
        }

        public int TopMarginal
        {
            get
            {
                return m_topMarginal;
            }
            set
            {
                m_topMarginal = value;
            }
        }

        public int LeftMarginal
        {
            get
            {
                return m_leftMarginal;
            }
            set
            {
                m_leftMarginal = value;
            }
        }

        public int BottomMarginal
        {
            get
            {
                return m_bottomMarginal;
            }
            set
            {
                m_bottomMarginal = value;
            }
        }

        #endregion ' Properties '
    }
}
