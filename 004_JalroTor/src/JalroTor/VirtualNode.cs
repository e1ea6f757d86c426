using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using Common;
using Aldavo.Common.DataTypes.Preminet20;

namespace JalroTor
{
    public class VirtualNode : IDisposable
    {
        #region ' Initialization '

        /// <summary>
        /// Default constructor
        /// </summary>
        public VirtualNode(VirtualNode parent, SkinNodeGroup parentGroup)
        {
            m_parent = parent;

            if (m_parent != null)
            {
                m_parent.NodeExpandedEvent += new NodeExpanded(m_parent_NodeExpandedEvent);
                m_parent.NodeCollapsedEvent += new NodeCollapsed(m_parent_NodeCollapsedEvent);
            }

            m_delayedLoadings = new Dictionary<string, CatalogNode>();

            m_parentGroup = parentGroup;
            m_rootNode = m_parentGroup.RootNode;

            m_childNodes = new List<VirtualNode>();

            m_skinObject = new SkinObjectNew(parentGroup.MainForm);
            m_skinObject.EnableGradient("COLOR1000", "COLOR1001");
            m_skinObject.DrawMode = DrawMode.ETile;
            m_skinObject.EnableFilling(
                "PNG9000",
                "PNG9001",
                "PNG9002");
            m_skinObject.GradientType = GradientType.ELinearThreeColors;
            m_skinObject.SetMarginals(0, 0, 0, 0);
            m_skinObject.FireSkinChanged();

            HasIcon = true;
            IsCheckbox = false;

            this.NodeExpandedEvent += new NodeExpanded(VirtualNode_NodeExpandedEvent);
            this.NodeCollapsedEvent += new NodeCollapsed(VirtualNode_NodeCollapsedEvent);
            this.VirtualMouseUpEvent += new VirtualMouseUp(VirtualNode_VirtualMouseUpEvent);
            this.VirtualMouseMoveEvent += new VirtualMouseMove(VirtualNode_VirtualMouseMoveEvent);
            this.VirtualMouseDownEvent += new VirtualMouseDown(VirtualNode_VirtualMouseDownEvent);
            this.DisclaimerAcceptedEvent +=new DisclaimerAccepted(VirtualNode_DisclaimerAcceptedEvent);
            this.CheckStatusChangedEvent += new CheckStatusChanged(VirtualNode_CheckStatusChangedEvent);
            this.VirtualPositionChangedEvent += new VirtualPositionChanged(VirtualNode_VirtualPositionChangedEvent);
            this.ObjectStateChangedEvent += new ObjectStateChanged(VirtualNode_ObjectStateChangedEvent);
            this.NodeCollapsingEvent += new NodeCollapsing(VirtualNode_NodeCollapsingEvent);

            CreateControls();
        }

        ~VirtualNode()
        {
            this.Dispose(false);

            if (m_skinObject != null)
            {
                m_skinObject.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);

            m_bIsDisposed = true;
        }

        /// <summary>
        /// Disposer
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_bIsDisposed)
            {
                return;
            }

            #region ' Remove event handlers '

            this.NodeExpandedEvent -= new NodeExpanded(VirtualNode_NodeExpandedEvent);
            this.NodeCollapsedEvent -= new NodeCollapsed(VirtualNode_NodeCollapsedEvent);
            this.VirtualMouseUpEvent -= new VirtualMouseUp(VirtualNode_VirtualMouseUpEvent);
            this.VirtualMouseMoveEvent -= new VirtualMouseMove(VirtualNode_VirtualMouseMoveEvent);
            this.VirtualMouseDownEvent -= new VirtualMouseDown(VirtualNode_VirtualMouseDownEvent);
            this.DisclaimerAcceptedEvent -= new DisclaimerAccepted(VirtualNode_DisclaimerAcceptedEvent);
            this.CheckStatusChangedEvent -= new CheckStatusChanged(VirtualNode_CheckStatusChangedEvent);
            this.VirtualPositionChangedEvent -= new VirtualPositionChanged(VirtualNode_VirtualPositionChangedEvent);
            this.ObjectStateChangedEvent -= new ObjectStateChanged(VirtualNode_ObjectStateChangedEvent);
            this.NodeCollapsingEvent -= new NodeCollapsing(VirtualNode_NodeCollapsingEvent);

            if (m_parent != null)
            {
                m_parent.NodeExpandedEvent -= new NodeExpanded(m_parent_NodeExpandedEvent);
                m_parent.NodeCollapsedEvent -= new NodeCollapsed(m_parent_NodeCollapsedEvent);
            }

            #endregion ' Remove event handlers '
            #region ' Dispose child nodes '
            if (m_childNodes != null)
            {
                int n = m_childNodes.Count;
                for (int i = 0; i < n; i++)
                {
                    m_childNodes[i].Dispose(disposing);

                    m_childNodes[i] = null;
                }
                m_childNodes.Clear();
                m_childNodes = null;
            }
            #endregion ' Dispose child nodes '
            #region ' Dispose virtual controls '
            if (m_virtualControls != null)
            {
                int n = m_virtualControls.Count;
                for (int i = 0; i < n; i++)
                {
                    m_virtualControls[i].Dispose();
                }
                m_virtualControls.Clear();
                m_virtualControls = null;
            }
            #endregion ' Dispose virtual controls '
        }

        #endregion ' Initialization '
        #region ' Event handlers '

        private void VirtualNode_NodeCollapsingEvent(VirtualNode nodeCollapsing)
        {

        }

        private void VirtualNode_ObjectStateChangedEvent(ObjectState state, Rectangle rcUpdate)
        {
        }

        private void VirtualNode_VirtualPositionChangedEvent(int virtualX, int virtualY)
        {

        }

        private void VirtualNode_CheckStatusChangedEvent(bool checkState, int itemBottom)
        {
        }

        #endregion ' Event handlers '
        #region ' Public methods '

        public void SetOverlayIcon(OverlayIcon overlayIcon)
        {
            if (m_parentGroup == null) return;
            if ((m_parentGroup.UseIcons == false)) return;
            if ((overlayIcon != OverlayIcon.EMobile) &&
                (overlayIcon != OverlayIcon.EPC) &&
                (overlayIcon != OverlayIcon.ENone))
                return;

            foreach (VirtualControl virtualControl in m_virtualControls)
            {
                if (virtualControl.Type == VirtualType.EIconButton)
                {
                    virtualControl.IsOverlayIcon = true;
                    virtualControl.OverlayIcon = overlayIcon;
                }
            }
        }

        public void SetCheckboxVisible(bool visible)
        {
            if (m_bIsCheckbox)
            {
                foreach (VirtualControl virtualControl in m_virtualControls)
                {
                    if (virtualControl.Name == "checkbox")
                    {
                        virtualControl.IsVisible = visible;
                    }
                }
            }
        }

        public void SetDownloadbuttonVisible(bool visible)
        {
            if (m_parentGroup.AllowActionItems == true)
            {
                foreach (VirtualControl virtualControl in m_virtualControls)
                {
                    if (virtualControl.Name == "downloadbutton")
                    {
                        virtualControl.IsVisible = visible;
                    }
                }
            }
        }

        private void VirtualNode_DisclaimerAcceptedEvent(object sender, object data)
        {
            CatalogNode itemSelected = (CatalogNode)m_tag;
            Catalog20 c = itemSelected.Catalog;
            c.DisclaimerShown = true;

            this.HandleExpand(this);
        }

        #endregion ' Public methods '
        #region ' Virtual tree methods '

        /// <summary>
        /// Adds new child node
        /// </summary>
        public void AddChildNode(VirtualNode nodeToAdd)
        {
            nodeToAdd.NodeExpandedEvent += new NodeExpanded(nodeToAdd_NodeExpandedEvent);
            nodeToAdd.NodeCollapsedEvent += new NodeCollapsed(nodeToAdd_NodeCollapsedEvent);
            nodeToAdd.VirtualSizeChangedEvent += new VirtualSizeChanged(nodeToAdd_VirtualSizeChangedEvent);
            nodeToAdd.CheckStatusChangedEvent += new CheckStatusChanged(nodeToAdd_CheckStatusChangedEvent);

            if (nodeToAdd.Level > 0)
            {
                m_parent.VirtualHeightExpanded = nodeToAdd.VirtualHeight;
                m_parent.VirtualWidthExpanded = nodeToAdd.VirtualWidth;
            }

            m_childNodes.Add(nodeToAdd);
        }

        private void nodeToAdd_CheckStatusChangedEvent(bool checkState, int itemBottom)
        {
            m_parentGroup.FireCheckStatusChangedEvent(checkState, itemBottom);
        }

        /// <summary>
        /// Clear node recursively
        /// </summary>
        public void ClearNode()
        {
            m_virtualHeight = 0;
            m_virtualWidth = 0;

            for (int i = 0, n = m_virtualControls.Count; i < n; i++)
            {
                m_virtualControls[i] = null;
            }
            m_virtualControls.Clear();
            for (int i = 0, n = m_childNodes.Count; i < n; i++)
            {
                m_childNodes[i].Dispose();
                m_childNodes[i] = null;
            }
            m_childNodes.Clear();
        }

        public void Clear()
        {
            m_childNodes.Clear();
            m_virtualHeight = 0;
            m_virtualWidth = 0;
        }

        private void VirtualNode_VirtualMouseDownEvent(int vCursorX, int vCursorY)
        {
            int nHowMany = m_childNodes.Count;

            m_virtualCursorX = vCursorX;
            m_virtualCursorY = vCursorY;

            if (IsCursorOverControl(false, vCursorX, vCursorY) == true)
            {
                return;
            }

            m_state = ObjectState.EHover;

            if (nHowMany == 0)
            {
                return;
            }

            VirtualNode nodeToHandle = m_childNodes.Find(this.FindMouseOverNode);

            if (nodeToHandle != null)
            {
                m_state = ObjectState.ENormal;
                nodeToHandle.FireVirtualMouseDownEvent(m_virtualCursorX,m_virtualCursorY);
            }
            else
            {
                return;
            }
        }

        private void VirtualNode_VirtualMouseMoveEvent(int vCursorX, int vCursorY)
        {
            if (m_parentGroup.Cursor != Cursors.WaitCursor)
            {
                m_parentGroup.Cursor = Cursors.Hand;
            }

            m_virtualCursorX = vCursorX;
            m_virtualCursorY = vCursorY;

            if (IsCursorOverControl(false, vCursorX, vCursorY) == true)
            {
                return;
            }

            int nHowMany = m_childNodes.Count;

            m_state = ObjectState.EHover;

            // This node doesnt have any child nodes, so wont check child nodes
            if(nHowMany == 0)
            {
                return;
            }
            // Node is not expanded, cant check child nodes
            if(m_bIsExpanded == false)
            {
                return;
            }
            VirtualNode nodeToHandle = m_childNodes.Find(this.FindMouseOverNode);

            if(nodeToHandle != null)
            {
                m_state = ObjectState.ENormal;
                nodeToHandle.IsSelected = true;
                m_parentGroup.LastSelected = nodeToHandle;
                nodeToHandle.FireVirtualMouseMoveEvent(m_virtualCursorX,m_virtualCursorY);
            }
            else
            {
                return;
            }
        }

        private void VirtualNode_VirtualMouseUpEvent(int vCursorX, int vCursorY)
        {
            m_virtualCursorX = vCursorX;
            m_virtualCursorY = vCursorY;

            if (m_parentGroup.IsCatalogTree == true)
            {
                this.HandleCatalogTreeClick(m_virtualCursorX, m_virtualCursorY);
            }
            else
            {
                this.HandleNormalTreeClick(m_virtualCursorX, m_virtualCursorY);
            }
        }
        #endregion ' Virtual tree methods '

        #region ' Node group catalog methods '

        public void HandleCatalogTreeClick(int vCursorX, int vCursorY)
        {
            int nHowMany = m_childNodes.Count;

            if (vCursorX > 0 && vCursorY > 0)
            {
                if (IsCursorOverControl(true, vCursorX, vCursorY) == true)
                {
                    return;
                }
            }

            m_state = ObjectState.EHover;

            if (nHowMany == 0)
            {
                // CHECK IF TREENODE IS ITEM OR FOLDER
                CatalogNode itemSelected = (CatalogNode)this.Tag;
                if (itemSelected.Value.Type.Equals(EntityTypes.FolderRef))
                {
                    m_parentGroup.LastExpanded = this;
                    this.IsBrowseRequest = true;

                    // Check if rootlevel folder
                    if(this.IsRootLevelFolderNode(this) == true)
                    {
                        // Check disclaimer
                        this.FireShowDisclaimer(this, itemSelected);
                    }
                    else
                    {
                        this.HandleExpand(this);
                    }
                }
                else if (itemSelected.Value.Type.Equals(EntityTypes.ItemRef) == true)
                {
                    this.ParentGroup.FireLeafNodeSelectedEvent(this);
                }

                return;
            }


            if (m_bIsExpanded == true)
            {
                this.IsBrowseRequest = false;

                VirtualNode nodeToHandle = m_childNodes.Find(this.FindMouseOverNode);

                if (nodeToHandle == null)
                {
                    this.Collapse();
                    m_parentGroup.FireCollapsedEvent(this);
                    return;
                }
                else
                {
                    m_state = ObjectState.ENormal;
                    nodeToHandle.FireVirtualMouseUpEvent(m_virtualCursorX, m_virtualCursorY);
                }
            }
            else
            {
                // Clear expanded changed variables
                m_parentGroup.LastExpanded = this;

                // Check if rootlevel folder
                if(this.IsRootLevelFolderNode(this) == true)
                {
                    // Check disclaimer
                    this.FireShowDisclaimer(this, null);
                }
                else
                {
                    this.HandleExpand(this);
                }
            }
        }

        #endregion ' Node group catalog methods '

        #region ' Node group normal treeview methods '
        public void HandleNormalTreeClick(int vCursorX, int vCursorY)
        {


            if (IsCursorOverControl(true, vCursorX, vCursorY) == true)
            {
                return;
            }

            m_state = ObjectState.EHover;

            this.HandleNodeClick(vCursorX, vCursorY);
        }

        public void HandleNodeClick(int vCursorX, int vCursorY)
        {
            int nHowMany = m_childNodes.Count;

            if (m_bIsExpanded == true)
            {
                VirtualNode nodeToHandle = m_childNodes.Find(this.FindMouseOverNode);

                if (nodeToHandle == null)
                {
                    this.CollapsePlusSign();
                    this.Collapse();
                    m_parentGroup.FireCollapsedEvent(this);
                    return;
                }
                else
                {
                    m_state = ObjectState.ENormal;
                    nodeToHandle.FireVirtualMouseUpEvent(m_virtualCursorX, m_virtualCursorY);
                }
            }
            else
            {
                ExpandPlusSign();

                if (m_parentGroup.IsExpandingAllowed == true)
                {
                    m_bIsExpanded = true;
                    this.FireExpandedEvent(0);
                }

                m_parentGroup.LastExpanded = this;
                m_parentGroup.FireExpandedEvent(null);
            }
        }

        private void HandleExpand(VirtualNode node)
        {
            m_parentGroup.FireExpandingEvent(node);

            // Level 0 is custom level
            if (node.Level == 0)
            {
                // Collapse other custom nodes
                node.ParentGroup.CollapseRootLevelNodes();
            }

            if (node.ParentGroup.IsExpandingAllowed == true)
            {
                if (node.Parent != null)
                {
                    node.Parent.CollapseChildnodes();
                }
            }

            if (node.IsBrowseRequest == true)
            {
                node.IsExpanded = true;
                node.ParentGroup.CreateBrowseRequest(node);
                node.IsBrowseRequest = false;
            }
            else
            {
                if (CheckChildNodeEntities(node) == false)
                {
                    if (node.ParentGroup.IsExpandingAllowed == true)
                    {
                        node.IsExpanded = true;
                    }

                    node.ParentGroup.FireExpandedEvent((CatalogNode)node.Tag);
                }
            }

            if (node.ParentGroup.IsExpandingAllowed == true)
            {
                node.IsExpanded = true;
            }

            m_parentGroup.LastExpanded = node;
        }

        private bool FindMouseOverNode(VirtualNode node)
        {
            if ((m_virtualCursorX >= node.VirtualX) &&
                (m_virtualCursorX <= node.VirtualX + node.VirtualWidth))
            {
                if ((m_virtualCursorY >= node.VirtualY) &&
                    (m_virtualCursorY <= node.VirtualY + node.VirtualHeight))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public void ExpandAllChildren()
        {
            foreach (VirtualNode node in m_childNodes)
            {
                node.ExpandAllChildren();
            }

            ExpandNode();
        }

        /// <summary>
        /// Expands node
        /// </summary>
        public void ExpandNode()
        {
            if (m_childNodes.Count == 0)
            {
                return;
            }

            m_bIsExpanded = true;

            ExpandPlusSign();
            this.FireExpandedEvent(0);
        }

        public void Collapse()
        {
            if (m_parentGroup.IsExpandingAllowed == true)
            {
                m_bIsExpanded = false;

                int widthChange = m_virtualWidthCollapsed - m_virtualWidth;
                int heightChange = m_virtualHeightCollapsed - m_virtualHeight;

                m_virtualHeight = m_virtualHeightCollapsed;
                m_virtualWidth = m_virtualWidthCollapsed;

                this.CollapsePlusSign();

                this.FireVirtualSizeChangedEvent(this, widthChange, heightChange);
                this.FireCollapsedEvent(0);
            }
        }

        private void ExpandPlusSign()
        {
            if (m_bUsePlusMinus == true)
            {
                foreach (VirtualControl virtualControl in m_virtualControls)
                {
                    if (virtualControl.Name == "plusminus")
                    {
                        virtualControl.State = ObjectState.EPushedHover;
                        virtualControl.IsChecked = true;
                    }
                }
            }
        }

        private void CollapsePlusSign()
        {
            if (m_bUsePlusMinus == true)
            {
                foreach (VirtualControl virtualControl in m_virtualControls)
                {
                    if (virtualControl.Name == "plusminus")
                    {
                        virtualControl.State = ObjectState.ENormal;
                        virtualControl.IsChecked = false;
                    }
                }
            }
        }

        public void HidePlusSign()
        {
            if (m_bUsePlusMinus == true)
            {
                foreach (VirtualControl virtualControl in m_virtualControls)
                {
                    if (virtualControl.Name == "plusminus")
                    {
                        virtualControl.IsVisible = false;
                    }
                }
            }
        }

        public void ShowPlusSign()
        {
            if (m_bUsePlusMinus == true)
            {
                foreach (VirtualControl virtualControl in m_virtualControls)
                {
                    if (virtualControl.Name == "plusminus")
                    {
                        virtualControl.IsVisible = true;
                    }
                }
            }
        }

        public bool IsCursorOverControl(bool isLeftButtonUp, int virtualCursorX, int virtualCursorY)
        {
            bool returnValue = false;
            bool foundMouseOverControl = false;
            VirtualNode hoveredNode = this;

            int nControls = m_virtualControls.Count;
            for (int i = 0; i < nControls; i++)
            {
                VirtualControl virtualControl = m_virtualControls[i];

                if (virtualControl.IsCursorOver(isLeftButtonUp, virtualCursorX, virtualCursorY, ref hoveredNode) == true)
                {
                    if (foundMouseOverControl == false)
                    {
                        foundMouseOverControl = true;
                        returnValue = true;
                    }

                    if (virtualControl.Type == VirtualType.EOther)
                    {
                        returnValue = false;
                        foundMouseOverControl = false;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Checks catalogtree node child nodes,
        /// If atleast one childnode is folder ref and null entity, then
        /// returns true
        /// </summary>
        private bool CheckChildNodeEntities(VirtualNode node)
        {
            bool delayedExpansionActive = false;
            // Get child nodes
            CatalogNode catalogNode = (CatalogNode)node.Tag;

            CatalogNode firstChild = (CatalogNode)catalogNode.FirstChild;

            while(firstChild != null)
            {
                // Check value entity, so if value ref, then item, if folder
                // ref then folder
                if (firstChild.GetEntity() == null && 
                    firstChild.Value.Type.Equals(EntityTypes.FolderRef) == true)
                    
                {
                    // Check if already added to node delayed unfinished list
                    if (node.DelayedLoadings.Count > 0)
                    {
                        if (node.DelayedLoadings.ContainsKey(firstChild.Key) == false)
                        {
                           
                            // Found folder node with null entity
                            // This node must be expanded AFTER
                            // background load is complete
                            delayedExpansionActive = true;

                            // Set node as silent loading
                            firstChild.SilentLoading = true;
                            firstChild.Catalog.IgnoreSession = true;

                            // Add new node to delayed list
                            node.DelayedLoadings.Add(firstChild.Key, firstChild);

                            node.ParentGroup.CreateBrowseRequest(firstChild);

                           
                        }
                    }
                    else
                    {
                        
                        // Found folder node with null entity
                        // This node must be expanded AFTER
                        // background load is complete
                        delayedExpansionActive = true;

                        // Set node as silent loading
                        firstChild.SilentLoading = true;
                        firstChild.Catalog.IgnoreSession = true;

                        // Add new node to delayed list
                        node.DelayedLoadings.Add(firstChild.Key, firstChild);

                        node.ParentGroup.CreateBrowseRequest(firstChild);

                       
                    }
                }

                // Get next sibling
                firstChild = (CatalogNode)firstChild.NextSibling;
            }

            // Check delayed expansion:
            // If there are delayed expansions in process,
            // then dont expand this node yet
            if (delayedExpansionActive == true)
            {
                node.DelayedExpansion = true;
                m_parentGroup.LastExpanded = node;
            }
            return delayedExpansionActive;
        }

        private void m_parent_NodeCollapsedEvent(int extractCollapsedHeight)
        {

            m_bIsVisible = false;
            this.Collapse();
        }

        private void m_parent_NodeExpandedEvent(int addExpandedHeight)
        {
            m_bIsVisible = true;
        }

        private void VirtualNode_NodeExpandedEvent(int addExpandedHeight)
        {

        }

        private void VirtualNode_NodeCollapsedEvent(int extractCollapsedHeight)
        {

        }

        public void FireVirtualSizeChangedEvent(object sender, int virtualWidth, int virtualHeight)
        {
            if (VirtualSizeChangedEvent != null)
            {
                VirtualSizeChangedEvent(sender, virtualWidth, virtualHeight);
            }
        }

        public void FireVirtualMouseEnterEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseEnterEvent != null)
            {
                VirtualMouseEnterEvent(vCursorX, vCursorY);
            }
        }

        public void FireVirtualMouseLeaveEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseLeaveEvent != null)
            {
                VirtualMouseLeaveEvent(vCursorX, vCursorY);
            }
        }

        public void FireVirtualMouseMoveEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseMoveEvent != null)
            {
                VirtualMouseMoveEvent(vCursorX, vCursorY);
            }
        }

        public void FireVirtualMouseDownEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseDownEvent != null)
            {
                VirtualMouseDownEvent(vCursorX, vCursorY);
            }
        }

        public void FireVirtualMouseUpEvent(int vCursorX, int vCursorY)
        {
            if (VirtualMouseUpEvent != null)
            {
                VirtualMouseUpEvent(vCursorX, vCursorY);
            }
        }

        public void FireCollapsedEvent(int height)
        {
            if (NodeCollapsedEvent != null)
            {
                NodeCollapsedEvent(height);
            }
        }

        public void FireExpandedEvent(int height)
        {
            if (NodeExpandedEvent != null)
            {
                NodeExpandedEvent(height);
            }
        }

        public void FireExpandingEvent()
        {
            if (NodeExpandingEvent != null)
            {
                NodeExpandingEvent(this);
            }
        }

        public void FireShowDisclaimer(object sender, object data)
        {
            if (ShowDisclaimerEvent != null)
            {
                ShowDisclaimerEvent(sender, data);
            }
        }

        public void FireDisclaimerAccepted()
        {
            if (DisclaimerAcceptedEvent != null)
            {
                DisclaimerAcceptedEvent(this, null);
            }
        }

        private void nodeToAdd_VirtualSizeChangedEvent(object sender, int virtualWidth, int virtualHeight)
        {
            FireVirtualSizeChangedEvent(sender, m_virtualWidth, m_virtualHeight);
        }

        public void CollapseChildnodes()
        {
            foreach (VirtualNode node in m_childNodes)
            {
                node.Collapse();
            }
        }

        private void nodeToAdd_NodeCollapsedEvent(int extractCollapsedHeight)
        {
            this.VirtualHeight = m_virtualHeight - extractCollapsedHeight;
        }

        private void nodeToAdd_NodeExpandedEvent(int addExpandedHeight)
        {
            this.VirtualHeight = m_virtualHeight + addExpandedHeight;
        }

        public void FireCheckStatusChangedEvent(bool checkState, int itemBottom)
        {
            if (CheckStatusChangedEvent != null)
            {
                CheckStatusChangedEvent(checkState, itemBottom);
            }
        }

        #endregion ' Public methods '
        #region ' Private methods '

        private void CreateControls()
        {
            try
            {
                if (m_virtualControls == null)
                {
                    m_virtualControls = new List<VirtualControl>();
                }

                List<SkinControl> skinControls = m_parentGroup.SkinControls;
                int nCount = skinControls.Count;

                // Create virtual controls
                for (int i = 0; i < nCount; i++)
                {
                    SkinControl skinControl = skinControls[i];
                    VirtualControl virtualControl = new VirtualControl(this, i);

                    // Copy properties
                    virtualControl.Name = skinControl.Name;
                    virtualControl.Type = skinControl.Type;

                    // hack
                    if(virtualControl.Name != null)
                    {
                        if(virtualControl.Name.Equals("checkbox") == true)
                        {
                            m_bIsCheckbox = true;
                        }
                        else if (virtualControl.Name.Equals("plusminus") == true)
                        {
                            m_bUsePlusMinus = true;
                        }
                    }
                    // hack

                    virtualControl.IsOverlayIcon = skinControl.IsOverlayIcon;
                    virtualControl.VirtualWidth = skinControl.VirtualWidth;
                    virtualControl.VirtualHeight = skinControl.VirtualHeight;
                    virtualControl.TopMarginal = skinControl.SkinObject.TopMarginal;
                    virtualControl.LeftMarginal = skinControl.SkinObject.LeftMarginal;
                    virtualControl.BottomMarginal = skinControl.SkinObject.BottomMarginal;

                    if (this.Level > 0)
                    {
                        // If this is catalog tree
                        if (m_parentGroup.IsCatalogTree == true)
                        {
                            virtualControl.LeftMarginal = 0;
                            virtualControl.VirtualHeight = 19;

                            // If this is subitem in node groups
                            if (virtualControl.Type == VirtualType.EOther)
                            {
                                virtualControl.VirtualWidth = 200;
                            }
                        }
                        else
                        {
                            virtualControl.TopMarginal = 0;
                            virtualControl.BottomMarginal = 0;
                            virtualControl.VirtualHeight = 12;
                        }
                    }

                    if (virtualControl.VirtualHeight > m_virtualHeight)
                    {
                        m_virtualHeight = virtualControl.VirtualHeight;
                    }

                    if (virtualControl.VirtualWidth > m_virtualWidth)
                    {
                        m_virtualWidth = virtualControl.VirtualWidth;
                    }

                    m_virtualWidthCollapsed = m_virtualWidth;
                    m_virtualHeightCollapsed = m_virtualHeight;

                    m_virtualControls.Add(virtualControl);
                }
            }
            catch (System.Exception)
            {
            }
        }

        private bool ShowDisclaimer(CatalogNode node)
        {
            return node.Catalog.DisclaimerShown;
        }

        private bool IsRootLevelFolderNode(VirtualNode vnode)
        {
            CatalogNode node = (CatalogNode)vnode.Tag;
            if (node != null)
            {
                // Check node type
                if (vnode.Level == 0 &&
                    node.Value.Type.Equals(EntityTypes.FolderRef) == true)
                {
                    return true;
                }
            }

            return false;
        }

        public void FireCommandEvent(object sender, CommandItem cmdItem)
        {
            cmdItem.Object = m_tag;
            cmdItem.Object2 = this;

            if (CommandEvent != null)
            {
                CommandEvent(sender, cmdItem);
            }
        }

        #endregion ' Private methods '

        #region ' Events '

        public event VirtualSizeChanged VirtualSizeChangedEvent;

        public event VirtualMouseEnter VirtualMouseEnterEvent;

        public event VirtualMouseLeave VirtualMouseLeaveEvent;

        public event VirtualMouseMove VirtualMouseMoveEvent;

        public event VirtualMouseDown VirtualMouseDownEvent;

        public event VirtualMouseUp VirtualMouseUpEvent;

        public event Command CommandEvent;

        public event ShowDisclaimer ShowDisclaimerEvent;

        public event DisclaimerAccepted DisclaimerAcceptedEvent;

        public event CheckStatusChanged CheckStatusChangedEvent;

        public event VirtualPositionChanged VirtualPositionChangedEvent;

        public event ObjectStateChanged ObjectStateChangedEvent;

        public event NodeExpanded NodeExpandedEvent;

        public event NodeCollapsed NodeCollapsedEvent;

        public event NodeExpanding NodeExpandingEvent;

        /// <summary>
        /// Called before collapsing
        /// </summary>
        public event NodeCollapsing NodeCollapsingEvent;

        #endregion ' Events '
        #region ' Properties '

        protected string m_name;
        protected string m_imageKey;

        private VirtualNode m_parent;
        
        private string m_absolutePath;

        private SkinNodeGroup m_parentGroup;
        private VirtualNode m_rootNode;
        
        private List<VirtualNode> m_childNodes;
        private List<VirtualControl> m_virtualControls;

        private VirtualNode m_nextSibling;
        private VirtualNode m_prevSibling;

        protected ObjectState m_state;
        protected ObjectState m_prevState;
        private SkinObjectNew m_skinObject;

        private int m_spacing;
        protected string m_text;

        protected bool m_bIsIcon;
        protected bool m_bIsCheckbox;
        protected bool m_bIsExpanded;
        protected bool m_bIsVisible = true;
        private bool m_bDelayedExpansion;
        private bool m_bIsSelected = false;
        private bool m_bIsChecked = false;

        private Dictionary<string, CatalogNode> m_delayedLoadings;

        protected bool m_bUsePlusMinus;
        protected bool m_bHasFolders = true;
        protected bool m_bCreateBrowserRequest = false;

        private int m_rootNodeIndex = -1;
        protected int m_virtualX;
        protected int m_virtualY;
        protected int m_virtualWidth;
        protected int m_virtualHeight;
        protected int m_virtualWidthCollapsed;
        protected int m_virtualHeightCollapsed;
        protected int m_virtualWidthExpanded;
        protected int m_virtualHeightExpanded;
        private int m_virtualCursorX = 0;
        private int m_virtualCursorY = 0;

        protected object m_tag;

        private bool m_bIsDisposed = false;

        public bool DelayedExpansion
        {
            get
            {
                return m_bDelayedExpansion;
            }
            set
            {
                m_bDelayedExpansion = value;
            }
        }

        public Dictionary<string, CatalogNode> DelayedLoadings
        {
            get
            {
                return m_delayedLoadings;
            }
            set
            {
                m_delayedLoadings = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return m_bIsSelected;
            }
            set
            {
                m_bIsSelected = value;
            }
        }

        public VirtualNode Parent
        {
            get
            {
                return m_parent;
            }
        }



        public SkinNodeGroup ParentGroup
        {
            get
            {
                return m_parentGroup;
            }
        }

        public SkinObjectNew SkinObject
        {
            get
            {
                return m_skinObject;
            }
        }


        public bool HasIcon
        {
            get
            {
                return m_bIsIcon;
            }
            set
            {
                m_bIsIcon = value;
            }
        }

        public bool HasFolders
        {
            get
            {
                return m_bHasFolders;
            }
            set
            {
                m_bHasFolders = value;
            }
        }

        public bool IsCheckbox
        {
            get
            {
                return m_bIsCheckbox;
            }
            set
            {
                m_bIsCheckbox = value;
            }
        }

        public bool UsePlusMinus
        {
            get
            {
                return m_bUsePlusMinus;
            }
            set
            {
                m_bUsePlusMinus = value;
            }
        }

        public bool IsExpanded
        {
            get
            {
                return m_bIsExpanded;
            }
            set
            {
                if (m_parentGroup.IsExpandingAllowed == true)
                {
                    m_bIsExpanded = value;

                    if (m_bIsExpanded == false)
                    {
                        m_virtualHeight = m_virtualHeightCollapsed;
                    }
                }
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

        public int VirtualX
        {
            get
            {
                return m_virtualX;
            }
            set
            {
                m_virtualX = value;
            }
        }

        public int VirtualY
        {
            get
            {
                return m_virtualY;
            }
            set
            {
                m_virtualY = value;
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
                int widthChange = value - m_virtualWidth;

                m_virtualWidth = value;

                FireVirtualSizeChangedEvent(this, widthChange, 0);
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

        public int VirtualWidthExpanded
        {
            get
            {
                return m_virtualWidthExpanded;
            }
            set
            {
                m_virtualWidthExpanded = value;
            }
        }

        public int VirtualHeightExpanded
        {
            get
            {
                return m_virtualHeightExpanded;
            }
            set
            {
                m_virtualHeightExpanded = value;
            }
        }

        /// <summary>
        /// Used to show node's level in the tree
        /// </summary>
        public int Level
        {
            get
            {
                int nLevel = 0;
                VirtualNode currentNode = this;
                VirtualNode tempNode = null;

                while ((tempNode = currentNode.m_parent) != null)
                {
                    nLevel++;
                    currentNode = tempNode;
                }

                // Root level is excluded
                return nLevel - 1;
            }
        }

        public int Spacing
        {
            get
            {
                return m_spacing;
            }
            set
            {
                m_spacing = value;
            }
        }

        public object Tag
        {
            get
            {
                return m_tag;
            }
            set
            {
                m_tag = value;
            }
        }

        public bool IsChecked
        {
            get
            {
                return m_bIsChecked;
            }
            set
            {
                m_bIsChecked = value;

                if (m_parentGroup != null)
                {
                    try
                    {
                        if (m_bIsChecked == true)
                        {
                            m_parentGroup.CheckedNodes.Add(this);
                        }
                        else
                        {
                            m_parentGroup.CheckedNodes.Remove(this);
                        }

                        FireCheckStatusChangedEvent(m_bIsChecked, -1);
                    }
                    catch (System.Exception)
                    {
                    }
                }

            }
        }
        #endregion ' Properties '
        #region ' Virtual tree properties '
        public List<VirtualNode> ChildNodes
        {
            get
            {
                return m_childNodes;
            }
        }

        public VirtualNode NextSibling
        {
            get
            {
                return m_nextSibling;
            }
            set
            {
                m_nextSibling = value;
            }
        }

        public VirtualNode PrevSibling
        {
            get
            {
                return m_prevSibling;
            }
            set
            {
                m_prevSibling = value;
            }
        }

        public int Bottom
        {
            get
            {
                return m_virtualY + m_virtualHeight;
            }
        }
        #endregion ' Virtual tree properties '

        public MainForm MainForm
        {
            get
            {
                return m_parentGroup.MainForm;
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

        public string ImageKey
        {
            get
            {
                return m_imageKey;
            }
            set
            {
                m_imageKey = value;
            }
        }

        public string AbsolutePath
        {
            get
            {
                return m_absolutePath;
            }
            set
            {
                m_absolutePath = value;
            }
        }

        public List<VirtualControl> VirtualControls
        {
            get
            {
                return m_virtualControls;
            }
        }

        public int RootNodeIndex
        {
            get
            {
                return m_rootNodeIndex;
            }
            set
            {
                m_rootNodeIndex = value;
            }
        }

        public ObjectState ObjectState
        {
            get
            {
                return m_state;
            }
            set
            {
                m_prevState = m_state;
                m_state = value;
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

        public bool IsBrowseRequest
        {
            get
            {
                return m_bCreateBrowserRequest;
            }
            set
            {
                m_bCreateBrowserRequest = value;
            }
        }
    }

    #region ' Events '

    /// <summary>
    /// Called before collapsing actual collapsing is done
    /// </summary>
    #endregion ' Events '
}
