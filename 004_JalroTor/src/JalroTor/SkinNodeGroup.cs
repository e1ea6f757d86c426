using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;

using Common;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using JalroTor.Utils;
using SVGRasterizer;


namespace JalroTor
{

    public abstract class SkinNodeGroup : SkinPanel
    {
        #region Member variables
        private bool m_disposed;

        protected VirtualNode m_root;
        private CatalogNode m_prevNode = null;

        //Following variables and events are required for processing DeviceMgmg responses
        protected Dictionary<ulong, string> m_commandsInProgess = new Dictionary<ulong, string>();
        protected Dictionary<string, string> m_requestsOngoing = new Dictionary<string, string>();
        protected VirtualNode m_lastSelected;
        protected SkinPanel m_parentPanel;
        protected MainForm m_mainForm;
        protected int m_virtualWidth;
        protected int m_virtualHeight;
        protected int m_expandedIndex;
        protected string m_path;
        protected int m_topNodeIndex;
        protected Dictionary<string, Bitmap> m_icons;
        protected List<SkinControl> m_controls;

        public event ObjectStateChanged ObjectStateChangedEvent;
        private Dictionary<string, CatalogNode> m_parentFavoriteNodes = new Dictionary<string, CatalogNode>();

        private int m_rootChildCount = 0;
        protected string m_keyToFound = null;
        public event Expanded ExpandedEvent;
        public event Expanding ExpandingEvent;
        public event Collapsed CollapsedEvent;
        public event LeafSelected LeafSelectedEvent;
        public event BrowsingFailed BrowsingFailedEvent;
        public event CursorChangedDelegate CursorChangedEvent;
        public event TreeConstructComplete TreeConstructCompleteEvent;
        public event ShowDisclaimer ShowDisclaimerEvent;
        public event CheckStatusChanged CheckStatusChangedEvent;
        public event FavoritesBrowingStarted FavoritesBrowingStartedEvent;

        protected VirtualNode m_lastExpanded;
        protected bool m_bUseIcons = false;
        protected bool m_bUsePlusMinus = false;
        protected bool m_bUseLines = false;//By default don't use lines
        protected List<VirtualNode> m_checkedNodes;

        protected bool m_bExpandingAllowed = true;
        protected bool m_bTreeConstructComplete = false;
        protected int m_iconsToDonwload = 0;

        protected List<VirtualNode> m_parentNodes = new List<VirtualNode>();

        protected int m_nodeCount = 0;
        private bool m_allowLeafs = true;
        private bool m_allowActionItems = true;
        private int m_createstWidth = 0;
        private string m_favoritesNodeKey = null;

        protected bool m_bIsCatalogTree = true;

        private Timer m_constructTimer;

        int m_maxIconWidth = 68;
        int m_maxIconHeight = 62;

        // Virtual cursor position, state
        private int m_virtualCursorX = 0;
        private int m_virtualCursorY = 0;
        #endregion

        #region C'tors/D'tors
        public SkinNodeGroup(SkinPanel parent)
            : base(parent.GetMainForm())
        {
            m_parentPanel = parent;
            m_mainForm = m_parentPanel.GetMainForm();
            m_checkedNodes = new List<VirtualNode>();

            m_mainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(OnCommandReceivedEvent);
            ExpandedEvent += new Expanded(SkinNodeGroup_ExpandedEvent);
            CollapsedEvent += new Collapsed(SkinNodeGroup_CollapsedEvent);
            TreeConstructCompleteEvent += new TreeConstructComplete(SkinNodeGroup_TreeConstructCompleteEvent);
            BrowsingFailedEvent += new BrowsingFailed(SkinNodeGroup_BrowsingFailedEvent);
            ExpandingEvent += new Expanding(SkinNodeGroup_ExpandingEvent);
            FavoritesBrowingStartedEvent += new FavoritesBrowingStarted(SkinNodeGroup_FavoritesBrowingStartedEvent);
            m_mainForm.ActiveDeviceChangingEvent += new MainForm.ActiveDeviceChanging(OnActiveDeviceChangingEvent);
        }

        ~SkinNodeGroup()
        {
            if (m_mainForm != null)
            {
                m_mainForm.UICommandReceivedEvent -= new MainForm.CommandDispatchHandler(OnCommandReceivedEvent);
                m_mainForm.ActiveDeviceChangingEvent -= new MainForm.ActiveDeviceChanging(OnActiveDeviceChangingEvent);
            }
            ExpandedEvent -= new Expanded(SkinNodeGroup_ExpandedEvent);
            CollapsedEvent -= new Collapsed(SkinNodeGroup_CollapsedEvent);
            TreeConstructCompleteEvent -= new TreeConstructComplete(SkinNodeGroup_TreeConstructCompleteEvent);
            BrowsingFailedEvent -= new BrowsingFailed(SkinNodeGroup_BrowsingFailedEvent);
            ExpandingEvent -= new Expanding(SkinNodeGroup_ExpandingEvent);
            FavoritesBrowingStartedEvent -= new FavoritesBrowingStarted(SkinNodeGroup_FavoritesBrowingStartedEvent);

            if (m_checkedNodes != null)
            {
                m_checkedNodes.Clear();
                m_checkedNodes = null;
            }
            if (m_root != null)
            {
                foreach (VirtualNode node in m_root.ChildNodes)
                {//Unregister bubbleUp notifications
                    node.ShowDisclaimerEvent -= new ShowDisclaimer(virtualNode_ShowDisclaimerEvent);
                    node.CheckStatusChangedEvent -= new CheckStatusChanged(virtualNode_CheckStatusChangedEvent);
                }

                m_root.Dispose();
                m_root = null;
            }
            if (m_icons != null)
            {
                foreach (KeyValuePair<string, Bitmap> kvp in m_icons)
                {
                    kvp.Value.Dispose();
                }
                m_icons = null;
            }
        }
        #endregion

        #region Properties
        public string FavoritesNodeKey
        {
            get { return m_favoritesNodeKey; }
            set { m_favoritesNodeKey = value; }
        }
        public SkinPanel Parent
        {
            get { return m_parentPanel; }
        }
        public int VirtualWidth
        {
            get { return m_virtualWidth; }
            set { m_virtualWidth = value; }
        }
        public int VirtualHeight
        {
            get { return m_virtualHeight; }
            set { m_virtualHeight = value; }
        }
        public int ExpandedIndex
        {
            get { return m_expandedIndex; }
            set { m_expandedIndex = value; }
        }
        public String Path
        {
            get { return m_path; }
            set { m_path = value; }
        }
        public int TopNodeIndex
        {
            get { return m_topNodeIndex; }
        }
        public MainForm MainForm
        {
            get { return m_mainForm; }
        }
        public CatalogNode PrevNode
        {
            get { return m_prevNode; }
            set { m_prevNode = value; }
        }

        public VirtualNode RootNode
        {
            get { return m_root; }
        }
        public VirtualNode LastExpanded
        {
            get { return m_lastExpanded; }
            set { m_lastExpanded = value; }
        }

        public VirtualNode LastSelected
        {
            get { return m_lastSelected; }
            set { m_lastSelected = value; }
        }

        public Dictionary<string, Bitmap> Icons
        {
            get { return m_icons; }
            set { m_icons = value; }
        }

        public List<SkinControl> SkinControls
        {
            get { return m_controls; }
        }

        public bool IsExpandingAllowed
        {
            get { return m_bExpandingAllowed; }
            set { m_bExpandingAllowed = value; }
        }
        public bool TreeConstructComplete
        {
            set { m_bTreeConstructComplete = value; }
            get { return m_bTreeConstructComplete; }
        }

        public bool AllowLeafs
        {
            get { return m_allowLeafs; }
            set { m_allowLeafs = value; }
        }
        public bool AllowActionItems
        {
            get { return m_allowActionItems; }
            set { m_allowActionItems = value; }
        }

        public bool IsCatalogTree
        {
            get { return m_bIsCatalogTree; }
            set { m_bIsCatalogTree = value; }
        }
        public bool UseIcons
        {
            get { return m_bUseIcons; }
            set { m_bUseIcons = value; }
        }

        public bool UseLines
        {
            get { return m_bUseLines; }
            set { m_bUseLines = value; }
        }

        public List<VirtualNode> CheckedNodes
        {
            get { return m_checkedNodes; }
            set { m_checkedNodes = value; }
        }

        public int MaxIconWidth
        {
            get { return m_maxIconWidth; }
            set { m_maxIconWidth = value; }
        }
        public int MaxIconHeight
        {
            get { return m_maxIconHeight; }
            set { m_maxIconHeight = value; }
        }
        public int CreatestWidth
        {
            get { return m_createstWidth; }
            set
            {
                if (value > m_createstWidth)
                {
                    m_createstWidth = value;
                }
            }
        }
        #endregion

        #region Interfaces

        public void ResetCreatestWidth()
        {
            m_createstWidth = 0;
        }

        public void UpdateVirtualHeight()
        {
            if (m_root.ChildNodes != null)
            {
                int count = m_root.ChildNodes.Count;
                if (count > 0)
                {
                    m_virtualHeight = m_root.ChildNodes[count - 1].VirtualY + m_root.ChildNodes[count - 1].VirtualHeight;
                }
            }
        }
        public AldavoError AddControl(SkinControl skinControl)
        {
            if (skinControl == null)
            {
                return AldavoError.NULL_POINTER;
            }
            if (m_controls == null)
            {
                m_controls = new List<SkinControl>();
            }
            int controlCount = m_controls.Count;
            if (controlCount > 0)
            {
                int x = m_controls[controlCount - 1].PositionX
                    + m_controls[controlCount - 1].VirtualWidth
                    + m_controls[controlCount - 1].SkinObject.LeftMarginal;
                skinControl.PositionX = x;
            }

            //Register to listen for button state change
            skinControl.ObjectStateChangedEvent += new ObjectStateChanged(skinControl_ObjectStateChangedEvent);
            m_controls.Add(skinControl);

            m_virtualWidth += skinControl.VirtualWidth + skinControl.SkinObject.LeftMarginal + skinControl.SkinObject.RightMarginal;
            int controlHeight = skinControl.VirtualHeight + skinControl.SkinObject.TopMarginal + skinControl.SkinObject.BottomMarginal;
            if (controlHeight > m_virtualHeight)
            {
                m_virtualHeight = controlHeight;
            }
            if (m_virtualHeight < Height)
            {
                m_virtualHeight = Height;
            }

            FireVirtualSizeChangedEvent(m_virtualWidth, m_virtualHeight);

            return AldavoError.SUCCESS;
        }

        private void skinControl_ObjectStateChangedEvent(ObjectState state, Rectangle rcUpdate)
        {
            FireObjectStateChangedEvent(state, rcUpdate);
        }

        public void ExpandNode(CatalogNode node)
        {
            if (node == null)
            {
                return;
            }
            m_parentNodes.Clear();
            DataEntity dataEntity = node.GetEntity();
            if (node.Key.Equals(m_favoritesNodeKey))
            {
                node.IsFavoritesNode = true;
                FireExpandingEvent(null);
                if (node.FirstChild != null)
                {
                    FireExpandedEvent(node);
                }
                else
                {
                    CreateBrowseFavoriteRequest(node);
                }
                return;
            }
            m_keyToFound = dataEntity.Id;

            m_parentNodes.AddRange(FindAllNodes(ref m_root));
            if (m_parentNodes.Count > 0)
            {
                if (m_parentNodes[0].Level == 0)
                {
                    CollapseRootLevelNodes();
                }
                m_parentNodes[0].Collapse();
                m_parentNodes[0].FireVirtualMouseUpEvent(-1, -1);
            }
            else
            {
                CreateBrowseRequest(node);
            }
            Invalidate(true);
            Update();
        }

        public bool AreAllRootNodesCollapsed()
        {
            foreach (VirtualNode node in m_root.ChildNodes)
            {
                if (node.IsExpanded == true)
                {
                    return false;
                }
            }
            return true;
        }

        public void CreateBrowseRequest(CatalogNode catalogNode)
        {
            if (m_requestsOngoing.Count > 0)
            {
                if (m_requestsOngoing.ContainsKey(catalogNode.Key) == true)
                {
                    return;
                }
            }
            if (catalogNode.Value.Type.Equals(EntityTypes.FolderRef) == false)
            {
                return;
            }
            FireCursorChanged(Cursors.WaitCursor);
            SendBrowseRequest(catalogNode, catalogNode.Catalog, false);
        }

        public void CreateBrowseRequest(CommandItem cmdItem)
        {
            CatalogNode node = (CatalogNode)cmdItem.Object2;
            if (m_requestsOngoing.Count > 0)
            {
                if (m_requestsOngoing.ContainsKey(node.Key) == true)
                {
                    return;
                }
            }
            if (node.Value.Type.Equals(EntityTypes.FolderRef) == false)
            {
                return;
            }
            FireCursorChanged(Cursors.WaitCursor);
            SendBrowseRequest(node, node.Catalog, false);
        }

        public void CreateBrowseRequest(VirtualNode node)
        {
            CatalogNode catalogNode = (CatalogNode)node.Tag;
            CreateBrowseRequest(catalogNode);
        }

        public void CreateBrowseFavoriteRequest(CatalogNode catalogNode)
        {
            if (m_requestsOngoing.Count > 0)
            {
                if (m_requestsOngoing.ContainsKey(catalogNode.Key) == true)
                {
                    return;
                }
            }
            catalogNode.Value = new EntityRef();
            catalogNode.Value.Uri = catalogNode.Catalog.UriAddress;
            catalogNode.Value.Type = "FolderRef";
            FireFavoritesBrowsingStartedEvent();
            Catalog20 catalog = catalogNode.Catalog;
            catalog.Id = catalogNode.Key;
            FireCursorChanged(Cursors.WaitCursor);
            m_favoritesNodeKey = catalogNode.Key;
            SendBrowseRequest(null, catalog, true);
        }

        public Bitmap GetIcon(CatalogNode node)
        {
            m_keyToFound = node.Key;

            m_parentNodes.Clear();
            m_parentNodes.AddRange(FindAllNodes(ref m_root));
            if (m_parentNodes.Count == 0)
            {
                return null;
            }
            VirtualNode targetNode = m_parentNodes[0].Parent;
            while (targetNode != null)
            {
                if (targetNode.ImageKey != null)
                {
                    break;
                }
                targetNode = targetNode.Parent;
            }
            if (targetNode == null)
            {
                return null;
            }
            return m_icons[targetNode.ImageKey];
        }
        public Bitmap GetIcon(string iconID)
        {
            Bitmap image = null;
            if (m_icons.TryGetValue(iconID, out image) == false)
            {
                string unkownIcon = "CatalogsNotSupportedFileFormatIcon";
                if (m_icons.TryGetValue(unkownIcon, out image) == false)
                {
                    return null;
                }
            }
            return image;
        }
        public void CollapseNode(CatalogNode node)
        {
            m_keyToFound = node.Key;
            m_parentNodes.Clear();
            m_parentNodes.AddRange(FindAllNodes(ref m_root));
            if (m_parentNodes.Count > 0)
            {
                m_parentNodes[0].Collapse();
            }
        }

        public void ExpandNodes()
        {
            foreach(VirtualNode node in m_root.ChildNodes)
            {
                node.ExpandNode();
            }
        }
        public void ClearCheckedNodes()
        {
            for (int i = 0; i < m_checkedNodes.Count; i++)
            {
                m_checkedNodes[i].IsChecked = false;
            }
            m_checkedNodes.Clear();
        }

        public void ClearCheckedNodes(List<VirtualNode> nodes)
        {
            foreach (VirtualNode node in nodes)
            {
                node.IsChecked = false;
                m_checkedNodes.Remove(node);
            }
        }
        public void CollapseRootLevelNodes()
        {
            if (m_root != null && m_expandedIndex >= 0 && m_root.ChildNodes != null && m_expandedIndex < m_root.ChildNodes.Count)
            {
                m_root.ChildNodes[m_expandedIndex].Collapse();
            }
        }

        public void CollapseAll()
        {
            if (m_root != null)
            {
                m_root.Collapse();
            }
        }

        #endregion

        #region - Override Methods-

        /// <summary>
        /// Creates root node which has two element-type;icon and checkbox
        /// Root node has also ScrolBars;
        /// </summary>
        /// <param name="isIcon">To generate icon as root node's element</param>
        /// <param name="isCheckbox">To generate checkbox as root node's element</param>
        public AldavoError Initialize(bool isIcon, bool isCheckbox)
        {
            AutoScroll = false;
            m_root = new VirtualNode(null, this); // set at top left corner 

            //Icons storage needs to be initialized before controls are created
            m_icons = new Dictionary<string, Bitmap>();
            m_root.HasIcon = isIcon;
            m_root.IsCheckbox = isCheckbox;
            m_root.UsePlusMinus = m_bUsePlusMinus;
            m_skinOptions.IsBorders = false;

            InitializeScrollbars();
            InitializeControls();
            InitializeTimer();
            return AldavoError.SUCCESS;
        }

        public void AddChild(VirtualNode virtualNode)
        {
            virtualNode.RootNodeIndex = m_rootChildCount++;
            if (m_virtualWidth > virtualNode.VirtualWidth)
            {
                virtualNode.VirtualWidth = m_virtualWidth;
            }
            m_root.AddChildNode(virtualNode);
            m_virtualHeight += virtualNode.VirtualHeight;

            virtualNode.ShowDisclaimerEvent += new ShowDisclaimer(virtualNode_ShowDisclaimerEvent);
            virtualNode.CheckStatusChangedEvent += new CheckStatusChanged(virtualNode_CheckStatusChangedEvent);

            SetScrollBars();

            int count = m_root.ChildNodes.Count;
            if (this is HomeTree)
            {
                virtualNode.SkinObject.IsSolidColorUsed = true;
                if (count % 2 == 0)
                {
                    virtualNode.SkinObject.BackColor = Color.FromArgb(200, 230, 230, 230);
                }
                else
                {
                    virtualNode.SkinObject.BackColor = Color.FromArgb(200, 255, 255, 255);
                }
            }

            if (count <= 1)//Only the first element
            {
                return;
            }
            m_root.ChildNodes[count - 2].NextSibling = m_root.ChildNodes[count - 1];
            m_root.ChildNodes[count - 1].PrevSibling = m_root.ChildNodes[count - 2];
            m_nodeCount++;
        }
        #endregion

        #region - Protected Methods-
        protected abstract void OnBrowseCatalogChildNodes(Catalog20 catalog, CatalogNode node);

        protected void ResolveMaxIconSize(string maxIconSize)
        {
            if (maxIconSize == null || maxIconSize.Equals(string.Empty) == true)
            {
                return;
            }
            try
            {
                string[] splitted = maxIconSize.Split(new char[] { 'x' });
                if (splitted.Length == 2)
                {
                    m_maxIconWidth = int.Parse(splitted[0]);
                    m_maxIconHeight = int.Parse(splitted[1]);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region - Notify Events-

        public void FireCheckStatusChangedEvent(bool checkState, int itemBottom)
        {
            if (CheckStatusChangedEvent != null)
            {
                CheckStatusChangedEvent(checkState, itemBottom);
            }
        }
        public void FireObjectStateChangedEvent(ObjectState state, Rectangle rcUpdate)
        {
            if (ObjectStateChangedEvent != null)
            {
                ObjectStateChangedEvent(state, rcUpdate);
            }
        }

        public void FireCollapsedEvent(VirtualNode nodeCollapsed)
        {
            if (CollapsedEvent != null)
            {
                CollapsedEvent(nodeCollapsed);
            }
        }
        public void FireExpandedEvent(CatalogNode nodeExpanded)
        {
            if (ExpandedEvent != null)
            {
                ExpandedEvent(nodeExpanded, this);
            }
        }

        public void FireExpandingEvent(VirtualNode nodeExpanded)
        {
            if (ExpandingEvent != null)
            {
                ExpandingEvent(nodeExpanded);
            }
        }

        public void FireBrowsingFailed()
        {
            if (BrowsingFailedEvent != null)
            {
                BrowsingFailedEvent();
            }
        }

        public void FireLeafNodeSelectedEvent(VirtualNode nodeSelected)
        {
            if (LeafSelectedEvent != null)
            {
                LeafSelectedEvent(nodeSelected);
            }
        }

        public void FireCursorChanged(Cursor cursor)
        {
            // Raise the event
            if (CursorChangedEvent != null)
            {
                CursorChangedEvent(cursor);
            }
        }

        public void FireTreeConstructComplete(SkinNodeGroup tree)
        {
            if (TreeConstructCompleteEvent != null)
            {
                TreeConstructCompleteEvent(tree);
            }
        }

        public void FireShowDisclaimer(Object sender, object data)
        {
            if (ShowDisclaimerEvent != null)
            {
                ShowDisclaimerEvent(sender, data);
            }
        }

        public void FireFavoritesBrowsingStartedEvent()
        {
            if (FavoritesBrowingStartedEvent != null)
            {
                FavoritesBrowingStartedEvent(this);
            }
        }
        #endregion

        #region - EventHandlers-

        private void virtualNode_CheckStatusChangedEvent(bool checkState, int itemBottom)
        {
            FireCheckStatusChangedEvent(checkState, itemBottom);
        }

        private void virtualNode_ShowDisclaimerEvent(Object sender, object data)
        {
            VirtualNode node = (VirtualNode)sender;
            if (node == null)
            {
                return;
            }
            CatalogNode catalogNode = (CatalogNode)node.Tag;
            if (catalogNode.Catalog.DisclaimerShown == true)
            {
                node.FireDisclaimerAccepted();
                return;
            }
            FireShowDisclaimer(this, catalogNode);
        }

        public virtual void virtualNode_CommandEvent(Object sender, CommandItem cmdItem)
        {
        }

        #endregion
        #region - Scrolling -
        private void m_horScroll_Scroll(object sender, ScrollEventArgs e)
        {
            m_virtualX = e.NewValue;
        }

        private void m_verScroll_Scroll(object sender, ScrollEventArgs e)
        {
            m_virtualY = e.NewValue;
            ResolveTopNodeIndex();
        }
        #endregion
        #region - UI Controls -

        protected virtual void InitializeControls()
        {
            if (m_root.HasIcon)
            {
                CreateIcon();
            }
            if (m_root.UsePlusMinus)
            {
                CreatePlusMinus();
            }
            if (m_root.IsCheckbox)
            {
                CreateCheckbox();
            }
            CreateTextPanel();
            if (AllowActionItems == true)
            {
                CreateDownloadButton();
            }
            m_verScroll.SmallChange = m_controls[0].Objects[0].VirtualHeight
                             + m_controls[0].SkinObject.TopMarginal
                             + m_controls[0].SkinObject.BottomMarginal;

            m_verScroll.LargeChange = m_controls[0].Objects[0].VirtualHeight
                             + m_controls[0].SkinObject.TopMarginal
                             + m_controls[0].SkinObject.BottomMarginal * 5;
        }
        protected void CreateIcon()
        {
            SkinControl control = new SkinControl(m_root, VirtualType.EIconButton, null);
            control.Name = "icon";
            control.SkinObject.RedrawOnStateChange = true;
            control.SkinObject.SetMarginals(18, 14, 0, 0);
            control.VirtualSizeChangedEvent += new VirtualSizeChanged(button_VirtualSizeChangedEvent);

            SkinObjectNew iconPlate = new SkinObjectNew(control);
            iconPlate.SetMarginals(18, 14, 0, 0);
            iconPlate.IsCheckingUsed = false;
            iconPlate.TextHorizontalAlignement = StringAlignment.Center; 
            iconPlate.TextVerticalAlignement = StringAlignment.Center;
            iconPlate.RedrawOnStateChange = true;
            iconPlate.IsTextRendered = false;
            string[] fontColors = { "COLOR3000", "COLOR3001", "COLOR3000", "COLOR3001" };
            iconPlate.SetFontColors(fontColors);
            iconPlate.FireSkinChanged();

            iconPlate.DrawMode = DrawMode.ENormal;
            string[] icons = { "CatalogsNotSupportedFileFormatIcon", "CatalogsNotSupportedFileFormatIcon", "CatalogsNotSupportedFileFormatIcon", "CatalogsNotSupportedFileFormatIcon" };
            iconPlate.EnableMultistate(icons);
            iconPlate.FireSkinChanged();
            control.AddObject(iconPlate);

            if (m_bUseIcons == true)
            {
                control.IsOverlayIcon = true;
                SkinObjectNew icon = new SkinObjectNew(control);
                icon.RedrawOnStateChange = true;
                icon.IsTextRendered = false;
                string[] downloadingFiles = { "PNG10007","PNG10008","PNG10009","PNG10009" };
                icon.EnableIcons(downloadingFiles);
                icon.FireSkinChanged();
                control.AddObject(icon);
            }
            AddControl(control);
            m_root.VirtualHeight = control.VirtualHeight;
        }

        void SkinNodeGroup_FavoritesBrowingStartedEvent(object sender)
        {
        }

        void SkinNodeGroup_ExpandingEvent(VirtualNode nodeExpanding)
        {
        }

        void OnActiveDeviceChangingEvent(object sender, IDevice activeDevice)
        {
            if (this is MobileFolderTreeView)
            {
                return;
            }
            ClearTree();
        }

        void SkinNodeGroup_BrowsingFailedEvent()
        {
        }

        void SkinNodeGroup_TreeConstructCompleteEvent(SkinNodeGroup tree)
        {
        }

        void OnCommandReceivedEvent(CommandItem cmdItem)
        {
            switch(cmdItem.CommandNumber)
            {
                case ECommandNumber.DM_BROWSE_CATALOG:
                    if (cmdItem.ResponseHandled == false)
                    {
                        TriggerCatalogLoading(cmdItem);
                    }
                    break;
                case ECommandNumber.DM_BROWSE_CHILD_NODE:
                    ProcessBrowseChildNodes(cmdItem, (Catalog20)cmdItem.Object);
                    break;
            }
        }

        protected abstract void TriggerCatalogLoading(CommandItem cmdItem);

        void SkinNodeGroup_CollapsedEvent(VirtualNode nodeCollapsed)
        {
            if (nodeCollapsed.Tag!= null && nodeCollapsed.Tag is CatalogNode && ((CatalogNode)nodeCollapsed.Tag).ParentNode.IsRoot)
            {
                Cursor = Cursors.Hand;
            }
        }

        void SkinNodeGroup_ExpandedEvent(CatalogNode nodeExpanded, SkinNodeGroup nodeGroup)
        {
        }
        void OnSvgConversionCompleted(Object sender,RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null || e.Cancelled == true)
            {
                return;
            }
            if (this.InvokeRequired == true)
            {
                Object[] parameters = new object[] { sender, e };
                Invoke(new RunWorkerCompletedEventHandler(OnSvgConversionCompleted), parameters);
                return;
            }
            ExtendedBackgroundWorker worker = sender as ExtendedBackgroundWorker;
            if (worker == null || worker.UserData == null || e.Result == null)
            {
                return;
            }
            m_icons[((Rasterizer)worker.UserData).Identifier] = (Bitmap)e.Result;
            Invalidate();
            Update();
        }

        private void InitializeTimer()
        {
            ResetTimer();
        }

        private void button_VirtualSizeChangedEvent(object sender,int virtualWidth,int virtualHeight)
        {
            m_controls[1].PositionX = m_controls[0].PositionX + virtualWidth;
            m_controls[1].VirtualHeight = m_controls[0].VirtualHeight;
        }

        public void ResetTimer()
        {
            m_bTreeConstructComplete = false;
            if (m_constructTimer == null)
            {
                m_constructTimer = new Timer();
                m_constructTimer.Interval = 15000;
                m_constructTimer.Tick += new EventHandler(m_constructTimer_Tick);
            }
            m_constructTimer.Enabled = true;
        }

        public void StopTimer()
        {
            m_constructTimer.Enabled = false;
        }


        void m_constructTimer_Tick(object sender, EventArgs e)
        {
            FireTreeConstructComplete(this);
            m_constructTimer.Enabled = false;
        }

        void InitializeScrollbars()
        {
            m_verScroll = new VScrollBar();
            m_horScroll = new HScrollBar();
            m_verScroll.Scroll += new ScrollEventHandler(m_verScroll_Scroll);
            m_horScroll.Scroll += new ScrollEventHandler(m_horScroll_Scroll);
            m_verScroll.Visible = false;
            m_horScroll.Visible = false;
            m_verScroll.Dock = DockStyle.Right;
            m_horScroll.Dock = DockStyle.Bottom;
            Controls.Add(m_horScroll);
            Controls.Add(m_verScroll);
        }

        protected void CreateDownloadButton()
        {
            SkinControl control = new SkinControl(m_root, VirtualType.EButton, null);
            int scrollbarWidth = 8+m_skinOptions.MainForm.GetVScrollWidth();
            control.Name = "downloadbutton";
            control.SkinObject.RedrawOnStateChange = true;
            control.SkinObject.SetMarginals(16, 0, scrollbarWidth, 0);
            SkinObjectNew skinObject = new SkinObjectNew(control);
            skinObject.SetMarginals(16, 0, scrollbarWidth, 0);
            skinObject.IsCheckingUsed = false;
            skinObject.TextHorizontalAlignement = StringAlignment.Center;
            skinObject.TextVerticalAlignement = StringAlignment.Center;
            skinObject.RedrawOnStateChange = true;
            skinObject.IsTextRendered = false;
            string[] fontColors = { "COLOR3000", "COLOR3001", "COLOR3000", "COLOR3001" };
            skinObject.SetFontColors(fontColors);
            skinObject.FireSkinChanged();
            skinObject.IsIcon = true;
            skinObject.DrawMode = DrawMode.ENormal;
            string[] stateBitmapIds = { "PNG9030", "PNG9031", "PNG9032", "PNG9033" };
            string[] buttons = { "PNG9062", "PNG9062", "PNG9062", "PNG9062" };
            skinObject.EnableMultistate(stateBitmapIds);
            skinObject.EnableIcons(buttons);
            skinObject.FireSkinChanged();
            control.AddObject(skinObject);
            AddControl(control);
            if (m_root.VirtualHeight < control.VirtualHeight)
            {
                m_root.VirtualHeight = control.VirtualHeight;
            }
        }

        protected void CreateCheckbox()
        {
            SkinControl control = new SkinControl(m_root, VirtualType.ECheckbox,null);
            control.Name = "checkbox";
            control.SkinObject.SetMarginals(5, 0, 0, 0);
            SkinObjectNew skinObject = new SkinObjectNew(control);
            skinObject.Name = "checkbox";
            skinObject.IsIcon = true;
            skinObject.IsTextRendered = false;
            skinObject.SetMarginals(0, 0, 0, 0);
            skinObject.DrawMode = DrawMode.ENormal;
            skinObject.UsedFont = new Font("Nokia Sans", 8f, FontStyle.Regular);
            string[] checkStates = { "PNG9034", "PNG9035", "PNG9036", "PNG9034", "PNG9037" };
            skinObject.EnableMultistate(checkStates);
            skinObject.FireSkinChanged();
            control.AddObject(skinObject);
            AddControl(control);
        }

        protected void CreatePlusMinus()
        {
            SkinControl control = new SkinControl(m_root, VirtualType.EPlusMinus, null);
            control.Name = "plusminus";
            control.SkinObject.SetMarginals(3, 3, 3, 3);
            SkinObjectNew skinObject = new SkinObjectNew(control);
            skinObject.Name = "plusminus";
            skinObject.IsIcon = true;
            skinObject.IsTextRendered = false;
            skinObject.SetMarginals(0, 0, 0, 0);
            skinObject.DrawMode = DrawMode.ENormal;
            string[] checkStates = { "PNG9090", "PNG9090", "PNG9090", "PNG9090", "PNG9091" };
            skinObject.EnableMultistate(checkStates);
            skinObject.FireSkinChanged();
            control.AddObject(skinObject);
            AddControl(control);
        }

        protected virtual void CreateTextPanel()
        {
            SkinControl control = new SkinControl(m_root, VirtualType.EOther,null);
            control.SkinObject.VirtualHeight = 19;
            control.SkinObject.SetMarginals(14, 14, 0, 0);
            SkinObjectNew tPanel = new SkinObjectNew(control);
            tPanel.Name = "textpanel";
            tPanel.VirtualHeight = 19;
            tPanel.SetMarginals(14, 14, 0, 0);
            tPanel.TextHorizontalAlignement = StringAlignment.Near;
            if (this is HomeTree)
            {
                tPanel.IsHyperlink = true;
                tPanel.TextVerticalAlignement = StringAlignment.Center;
            }
            else if (this is CatalogsTree)
            {
                tPanel.TextVerticalAlignement = StringAlignment.Center;
            }
            else
            {
                tPanel.TextVerticalAlignement = StringAlignment.Far;
            }
            tPanel.IsCheckingUsed = false;
            tPanel.VirtualWidth = 100; // The actual width shall be resolved when drawn
            tPanel.DrawMode = DrawMode.ENone;
            tPanel.Text = "Test text is here";
            string[] textColors = { "COLOR3000", "COLOR3001", "COLOR3000", "COLOR3001" };
            tPanel.SetFontColors(textColors);
            tPanel.FireSkinChanged();
            control.AddObject(tPanel);
            if (m_root.HasIcon)
            {
                control.SkinObject.SetMarginals(14, 14, 0, 0);
                control.VirtualHeight = m_controls[0].Objects[0].VirtualHeight;
            }
            if (this is MobileFolderTreeView)
            {
                control.SkinObject.SetMarginals(11, 14, 0, 0);
            }

            AddControl(control);
        }
        #endregion

        #region -Protected Methods-
        protected void AddToCatalogTree(Catalog20 catalog, CatalogNode parentNode, CatalogNode rootNode)
        {
            if (parentNode == null)
            {
                CatalogNode node = (rootNode != null) ? rootNode : catalog.GetRootNode();
                for(CatalogNode subNode = (CatalogNode)node.FirstChild;subNode != null; subNode = (CatalogNode)subNode.NextSibling)
                {
                    VirtualNode virtualNode = CreateVirtualNode(null, subNode);
                    PopulateCatalogTree(virtualNode, (CatalogNode)subNode.FirstChild);
                    AddChild(virtualNode);
                }
            }
            else
            {
                CatalogNode node = (rootNode != null) ? rootNode : (CatalogNode)catalog.GetRootNode().FirstChild;
                parentNode.Merge(node);
                m_keyToFound = parentNode.Key;
                m_parentNodes.Clear();
                m_parentNodes.AddRange(FindAllNodes(ref m_root));
                if (m_parentNodes != null && m_parentNodes.Count > 0)
                {
                    PopulateCatalogTree(m_parentNodes[0], (CatalogNode)parentNode.FirstChild);
                }
            }
            m_parentPanel.Invalidate(true);
            m_parentPanel.Update();
        }

        protected List<VirtualNode> FindAllNodes(ref VirtualNode parentCatalog)
        {
            if ((parentCatalog.ChildNodes != null) && (parentCatalog.ChildNodes.Count > 0))
            {
                int count = parentCatalog.ChildNodes.Count;
                for (int i = 0; i < count; ++i)
                {
                    VirtualNode virNode = parentCatalog.ChildNodes[i];
                    List<VirtualNode> matchingNodes = FindAllNodes(ref virNode);
                    if (matchingNodes.Count > 0)
                    {
                        m_parentNodes.AddRange(FindAllNodes(ref virNode));
                    }

                }
            }
            return parentCatalog.ChildNodes.FindAll(new Predicate<VirtualNode>(MatchedNodes));
        }

        protected CatalogNode FindFavoritesNodeFromCatalog(Catalog20 catalog)
        {
            CatalogNode root = catalog.GetRootNode();
            if (root == null)
            {
                return null;
            }
            return FindFavoritesNode(root);
        }

        protected CatalogNode FindFavoritesNode(CatalogNode node)
        {
            CatalogNode result = null;
            for (CatalogNode subNode = (CatalogNode)node.FirstChild; subNode != null; subNode = (CatalogNode)subNode.NextSibling)
            {
                if (subNode.HasChildren == true)
                {
                    result = FindFavoritesNode(subNode);
                    if (result != null)
                    {
                        return result;
                    }
                }
                if (subNode.Key.Equals(m_favoritesNodeKey) == true)
                {
                    return subNode;
                }
            }
            if (node.Key.Equals(m_favoritesNodeKey) == true)
            {
                return node;
            }
            return null;
        }
        protected void ClearTree()
        {//Clears both the root node and the VirtualNode structure recursively
            m_root.ClearNode();
            m_lastExpanded = null;
            m_lastSelected = null;
            m_virtualHeight = 0;
            m_virtualWidth = 0;
            m_nodeCount = 0;
            m_createstWidth = 0;
            m_virtualX = 0;
            m_virtualY = 0;
            if (m_horScroll != null)
            {
                m_horScroll.Value = m_horScroll.Minimum;
            }
            if (m_verScroll != null)
            {
                m_verScroll.Value = m_verScroll.Minimum;
            }
            m_topNodeIndex = 0;
            SetScrollBars();
        }
        protected void ClearRootfolders()
        {
            foreach (VirtualNode rootNode in m_root.ChildNodes)
            {
                rootNode.ClearNode();
            }
            m_icons.Clear();
        }

        public override void SetScrollBars()
        {
            UpdateVirtualHeight();
            m_virtualWidth = m_createstWidth;
            m_verScroll.SmallChange = m_controls[0].Objects[0].VirtualHeight +
                         m_controls[0].SkinObject.TopMarginal +
                         m_controls[0].SkinObject.BottomMarginal;

            m_verScroll.LargeChange = m_controls[0].Objects[0].VirtualHeight
                             + m_controls[0].SkinObject.TopMarginal
                             + m_controls[0].SkinObject.BottomMarginal * 5;

            int verMax = m_virtualHeight - (this.ClientRectangle.Height - m_parentPanel.SkinOptions.HeaderHeight - m_parentPanel.SkinOptions.StatusbarHeight) + m_verScroll.LargeChange;
            int horMax = m_virtualWidth - this.ClientRectangle.Width  - m_skinOptions.MainForm.GetVScrollWidth();

            m_verScroll.Minimum = ClientRectangle.Top;
            if (verMax - m_parentPanel.SkinOptions.HeaderHeight - m_parentPanel.SkinOptions.StatusbarHeight > 0)
            {
                m_verScroll.Maximum = verMax;
                m_verScroll.Visible = true;
            }
            else
            {
                m_virtualY = 0;
                m_verScroll.Visible = false;
            }

            m_horScroll.Minimum = ClientRectangle.Left;
            if (horMax > 0)
            {
                m_horScroll.Maximum = horMax;
                m_horScroll.Visible = true;
            }
            else
            {
                m_virtualX = 0;
                m_horScroll.Visible = false;
            }
        }

        public override Bitmap GetBehind()
        {
            if (BackgroundImage != null)
            {
                return (Bitmap)BackgroundImage;
            }
            return m_parentPanel.GetBehind();
        }
        public override Bitmap GetParentBehind()
        {
            return m_parentPanel.GetBehind();
        }
        #endregion

        #region - Overrided -

        public override AldavoError Recalculate()
        {
            AldavoError error = AldavoError.SUCCESS;
            // Calculate the starting co-ordinate
            int x = m_parentPanel.ClientRectangle.Left + m_skinOptions.LeftMarginal;
            int y = m_parentPanel.ClientRectangle.Top + m_skinOptions.TopMarginal + m_parentPanel.SkinOptions.HeaderHeight - m_skinOptions.HeaderHeight;
            int width = m_parentPanel.ClientRectangle.Width - m_skinOptions.LeftMarginal - m_skinOptions.RightMarginal;
            int height = m_parentPanel.ClientRectangle.Height - y - m_skinOptions.BottomMarginal - m_parentPanel.SkinOptions.StatusbarHeight;

            Location = new Point(x, y);
            this.Width = width;
            this.Height = height;
            if (m_virtualWidth < width - m_mainForm.GetVScrollWidth())
            {
                m_virtualWidth = width - m_mainForm.GetVScrollWidth();
            }
            base.Recalculate();
            return error;
        }

        #endregion
        #region - Mouse Events-
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            try
            {
                if (m_lastSelected != null)
                {
                    m_lastSelected.IsSelected = false;
                }
                m_virtualCursorX = e.Location.X + m_virtualX;
                m_virtualCursorY = e.Location.Y + m_virtualY;
                VirtualNode hitNode = m_root.ChildNodes.Find(new Predicate<VirtualNode>(FindMouseOverNode));

                if (hitNode == null)
                {
                    if (Cursor != Cursors.WaitCursor)
                    {
                        m_parentPanel.Cursor = Cursors.Default;
                    }
                    return;
                }
                hitNode.FireVirtualMouseMoveEvent(m_virtualCursorX, m_virtualCursorY);
                Invalidate();
                Update();
            }
            catch (System.Exception)
            {
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            try
            {
                m_virtualCursorX = e.Location.X + m_virtualX;
                m_virtualCursorY = e.Location.Y + m_virtualY;
                VirtualNode hitNode = m_root.ChildNodes.Find(new Predicate<VirtualNode>(FindMouseOverNode));

                if (hitNode == null)
                {
                    return;
                }
                hitNode.FireVirtualMouseDownEvent(m_virtualCursorX, m_virtualCursorY);
                Invalidate();
                Update();
            }
            catch (System.Exception)
            {
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                try
                {
                    m_virtualCursorX = e.Location.X + m_virtualX;
                    m_virtualCursorY = e.Location.Y + m_virtualY;
                    VirtualNode hitNode = m_root.ChildNodes.Find(new Predicate<VirtualNode>(FindMouseOverNode));

                    if (hitNode == null)
                    {
                        return;
                    }
                    hitNode.FireVirtualMouseUpEvent(m_virtualCursorX, m_virtualCursorY);
                    Invalidate();
                    Update();
                }
                catch (System.Exception)
                {
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (m_lastSelected != null)
            {
                m_lastSelected.IsSelected = false;
            }
            Invalidate();
            Update();
        }
        #endregion

        #region - Private Methods-
        private void ReconstructCatalogNode(Catalog20 catalog, ref CatalogNode node)
        {
            if (catalog == null)
            {
                return;
            }
            try
            {
                node = catalog.EntityRefs[node.Key];
                if (m_parentFavoriteNodes.ContainsKey(node.Key))
                {
                    node = m_parentFavoriteNodes[node.Key];
                }
                else
                {
                    if (m_prevNode != null)
                    {
                        node.ParentNode = m_parentFavoriteNodes[m_prevNode.Key];
                    }

                    m_parentFavoriteNodes.Add(node.Key, node);
                    m_prevNode = node;
                }
            }
            catch (Exception)
            {
            }
        }

        private void SendBrowseRequest(CatalogNode catalogNode, Catalog20 catalog, bool bIsFavoritesRequest)
        {
            CommandItem cmdItem = new CommandItem(ECommandNumber.DM_BROWSE_CHILD_NODE);
            cmdItem.Object = catalog;
            cmdItem.Object2 = catalogNode;
            ulong ticketID = m_skinOptions.MainForm.EnqueueCommand(cmdItem);
            if (bIsFavoritesRequest == false)
            {
                m_requestsOngoing.Add(catalogNode.Key, catalogNode.Key);
                m_commandsInProgess.Add(ticketID, catalogNode.Key);
            }
        }

        private void ResolveTopNodeIndex()
        {
            int index = 0;
            if(m_root != null)
            {
                List<VirtualNode> childNodes = m_root.ChildNodes;
                foreach (VirtualNode node in childNodes)
                {
                    if (node.Bottom > m_virtualY)
                    {
                        m_topNodeIndex = index;
                        return;
                    }
                    index++;
                }
            }
        }
        protected void ProcessBrowseChildNodes(CommandItem cmdItem, Catalog20 catalog)
        {
            if (cmdItem == null)  
            {
                FireBrowsingFailed();
                return;
            }
            CatalogNode node = cmdItem.Object2 as CatalogNode;
            if (m_commandsInProgess.ContainsKey(cmdItem.TicketID) == false)
            {
                Cursor = Cursors.Default;
                if (node == null && m_favoritesNodeKey != null && catalog != null)
                {
                    CatalogNode favoritesNode = FindFavoritesNodeFromCatalog(catalog);
                    if (favoritesNode != null)
                    {
                        favoritesNode.IsFavoritesNode = true;
                        FireExpandedEvent(favoritesNode);
                    }
                }
                return;
            }
            if (node != null)
            {
                m_requestsOngoing.Remove(node.Key);
            }
            if (cmdItem.ErrorCode == AldavoError.SUCCESS)
            {//If catalog and root folder found, browse child nodes
                OnBrowseCatalogChildNodes(catalog, node);
                if (m_lastExpanded != null)
                {//Expanded successfully, notify client(FileManager) to refresh the node
                    if (m_lastExpanded.IsExpanded == true && m_lastExpanded.DelayedExpansion == true)
                    {
                        node.SilentLoading = false;
                        if (m_lastExpanded.DelayedLoadings.Count > 0)
                        {
                            if (m_lastExpanded.DelayedLoadings.ContainsKey(node.Key))
                            {
                                m_lastExpanded.DelayedLoadings.Remove(node.Key);
                                if (m_lastExpanded.DelayedLoadings.Count == 0)
                                {
                                    m_lastExpanded.DelayedExpansion = false;
                                    FireExpandedEvent(m_lastExpanded.Tag as CatalogNode);
                                }
                            }
                        }
                    }
                    else if(node != null)
                    {
                        FireExpandedEvent(node);
                    }
                }
                else
                {
                    FireBrowsingFailed();
                }
            }
            else
            { //416 means that the catalog has changed
                if (catalog != null && catalog.Error != null && catalog.Error.ContainsKey("416"))
                    {//416, retry, but skip the session
                        ((CatalogNode)cmdItem.Object2).Catalog.IgnoreSession = true;
                        CreateBrowseRequest(cmdItem);
                    }
                    else
                    {
                        FireBrowsingFailed();
                    }
            }
            m_commandsInProgess.Remove(cmdItem.TicketID);
            if (m_bTreeConstructComplete == false && m_iconsToDonwload <= 0 && m_commandsInProgess.Count <= 0)
            {
                m_bTreeConstructComplete = true;
                FireTreeConstructComplete(this);
            }
        }
        private VirtualNode CreateVirtualNode(VirtualNode parentNode,CatalogNode node)
        {
            DataEntity dataEntity = node.GetEntity();
            if (dataEntity == null)
            {//If we are already expanding the parent node, forward the request to Device Mgr
                if (parentNode != null && parentNode.IsExpanded == true)
                {
                    CreateBrowseRequest(node);
                }
                else if(parentNode == null)
                {
                    CreateBrowseRequest(node);
                }
            }
            VirtualNode virtualNode = null;
            if (parentNode == null)
            {
                virtualNode = new VirtualNode(m_root, this);
                virtualNode.HasIcon = true;
                virtualNode.Name = node.Key;
                virtualNode.Tag = node;
                virtualNode.SkinObject.SetMarginals(0, 0, 0, 0);
            }
            else
            {
                virtualNode = new VirtualNode(parentNode, this);
                virtualNode.HasIcon = false;
                virtualNode.Name = node.Key;
                virtualNode.Tag = node;
                virtualNode.SkinObject.SetMarginals(18, 0, 0, 0);
                if (m_lastExpanded != null)
                {
                    if (m_lastExpanded.DelayedExpansion == true)
                    {
                        m_lastExpanded.IsExpanded = true;
                    }
                }
                parentNode.ChildNodes.Add(virtualNode);
            }
            if (virtualNode.HasIcon)
            {
                string iconId = SkinOptions.DefaultIconName;
                Bitmap image = SkinOptions.GetDefaultIcon();
                if (dataEntity != null)
                {
                    iconId = ((LocalEntity)dataEntity).Name; 
                    image = ResolveIcon(dataEntity, node.Catalog, ref iconId);
                    foreach (KeyValuePair<string, Detail> kvp in dataEntity.Details)
                    {
                        switch (kvp.Value.Identifier)
                        {
                            case "target":
                                switch (kvp.Value.Value)
                                {
                                    case "PC":
                                        virtualNode.SetOverlayIcon(OverlayIcon.EPC);
                                        break;
                                    case "terminal":
                                        virtualNode.SetOverlayIcon(OverlayIcon.EMobile);
                                        break;
                                    case "services":
                                        virtualNode.SetOverlayIcon(OverlayIcon.EService);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                if (m_icons.ContainsKey(iconId) == false)
                {
                    m_icons.Add(iconId, image);
                }
                virtualNode.ImageKey = iconId;
            }
            if (node.Value.Type.Equals(EntityTypes.FolderRef)) 
            {
                virtualNode.SetDownloadbuttonVisible(false);
            }
            virtualNode.CommandEvent += new Command(virtualNode_CommandEvent);
            return virtualNode;
        }

        Bitmap ResolveIcon(DataEntity dataEntity,Catalog20 catalog,ref string iconId)
        {
            Bitmap image = null;
            SVGRasterizer.Rasterizer rasterizer;
            if ((image = SkinOptions.ResolveEmbeddedIcon(((LocalEntity)dataEntity).Icon, catalog, out rasterizer)) != null)
            {
                iconId = ((LocalEntity)dataEntity).Icon.Id;
            }
            else if(rasterizer != null)
            {
                image = SkinOptions.GetDefaultIcon();
                //It could be too early to get this event
                iconId = ((LocalEntity)dataEntity).Icon.Id;
                rasterizer.Identifier = iconId;
                Bitmap bitmap = null;
                if ((bitmap = rasterizer.AddWorkerCompletedListener(
                    new RunWorkerCompletedEventHandler(OnSvgConversionCompleted))) != null)
                {
                    image = bitmap;
                }
              }
            else
            {
                // Reserve the "not supported" icon until a proper one can arrived
                image = SkinOptions.GetDefaultIcon();
                iconId = "CatalogsNotSupportedFileFormatIcon";
                if (((LocalEntity)dataEntity).Icon != null && ((LocalEntity)dataEntity).Icon.Uri.Equals(string.Empty) == false)
                {
                    string folderSeparator = "_";
                    string fileName = ((LocalEntity)dataEntity).Icon.Uri + folderSeparator + ((LocalEntity)dataEntity).Icon.Id;
                    fileName = System.Web.HttpUtility.UrlEncode(fileName);
                    string downloadPath = (Folders.GetIconDownloadsFolder(SkinOptions.MainForm.Settings, SkinOptions.MainForm.ActiveDevice) + System.IO.Path.DirectorySeparatorChar);

                    string file = File.Exists(downloadPath + fileName) ? fileName : System.IO.Path.GetFileName(((LocalEntity)dataEntity).Icon.Uri);
                    if (File.Exists(downloadPath + file) == true)
                    {
                        try
                        {
                            image = (Bitmap)Bitmap.FromFile(downloadPath + file);
                            iconId = fileName;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        MainForm mainForm = SkinOptions.MainForm;

                        FileDownload download = new FileDownload(((LocalEntity)dataEntity).Icon.Uri,
                            fileName, mainForm.EngineInstance, mainForm.Settings,
                            Folders.GetIconDownloadsFolder(mainForm.Settings, mainForm.ActiveDevice) + System.IO.Path.DirectorySeparatorChar);
                        if (((LocalEntity)dataEntity).Icon.Uri.EndsWith(".svg") == true)
                        {
                            download.AllowConversion = true;
                        }
                        iconId = fileName;
                        download.Silent = true;//No UI messages
                        download.AddProgressCompletedListener(new ProgressCompletedHandler(OnDownloadCompleted));
                        m_iconsToDonwload++;
                        CommandItem cmdItem = new CommandItem(ECommandNumber.STORE_ICON);
                        cmdItem.Object = download;
                        mainForm.EnqueueCommand(cmdItem);
                    }
                }
            } 
            return image;
        }

        void OnDownloadCompleted(Object sender, uint status, string fileName)
        {
            if (ProgressMonitorUtil.CheckInvokeRequiredOnMonitorProcessCompletedCallback(m_skinOptions.MainForm,
                new ProgressCompletedHandler(OnDownloadCompleted), sender, status, fileName) == true)
            {
                return;
            }
            m_iconsToDonwload--;
            if (m_bTreeConstructComplete == false && m_iconsToDonwload <= 0 && m_commandsInProgess.Count <= 0)
            {
                m_bTreeConstructComplete = true;
                FireTreeConstructComplete(this);
            }
            if (status != 0)
            {
                return;
            }
            try
            {
                FileDownload download = sender as FileDownload;
                Bitmap image = null;
                image = (Bitmap)Bitmap.FromFile(fileName);
                m_icons[download.Identifier] = image;
                Invalidate();
                Update();
            }
            catch (Exception)
            {
            }
        }

        void PopulateCatalogTree(VirtualNode parentVirtualNode, CatalogNode node)
        {//Use this to traverse the tree of child nodes
            while (node != null)
            {
                if (node.Value.Type.Equals(EntityTypes.FolderRef) == true)
                {
                    VirtualNode virtualNode = CreateVirtualNode(parentVirtualNode, node);
                    if (node.HasChildren == true)
                    {
                        PopulateCatalogTree(virtualNode, (CatalogNode)node.FirstChild);
                    }
                }
                else if (node.Value.Type.Equals(EntityTypes.ItemRef) == true)
                {
                    if (m_allowLeafs == true)
                    {
                        CreateVirtualNode(parentVirtualNode, node);
                    }
                }
                node = (CatalogNode)node.NextSibling;
            }
        }


        bool FindMouseOverNode(VirtualNode node)
        {
            if (m_virtualCursorX >= node.VirtualX && m_virtualCursorX <= (node.VirtualX + node.VirtualWidth))
            {
                if (m_virtualCursorY >= node.VirtualY && m_virtualCursorY <= (node.VirtualY + node.VirtualHeight))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        bool MatchedNodes(VirtualNode node)
        {
            try
            {
                if (((CatalogNode)node.Tag).GetEntity().Id == m_keyToFound && ((LocalEntity)((CatalogNode)node.Tag).GetEntity()).Name != "")
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        bool GetNode(VirtualNode node)
        {
            if (((CatalogNode)node.Tag).GetEntity().Id == m_keyToFound)
            {
                return true;
            }
            return false;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                try
                {
                    if (m_mainForm != null)
                    {
                        m_mainForm.UICommandReceivedEvent -= new MainForm.CommandDispatchHandler(OnCommandReceivedEvent);
                        m_mainForm.ActiveDeviceChangingEvent -= new MainForm.ActiveDeviceChanging(OnActiveDeviceChangingEvent);
                    }
                    ExpandedEvent -= new Expanded(SkinNodeGroup_ExpandedEvent);
                    CollapsedEvent -= new Collapsed(SkinNodeGroup_CollapsedEvent);
                    TreeConstructCompleteEvent -= new TreeConstructComplete(SkinNodeGroup_TreeConstructCompleteEvent);
                    BrowsingFailedEvent -= new BrowsingFailed(SkinNodeGroup_BrowsingFailedEvent);
                    ExpandingEvent -= new Expanding(SkinNodeGroup_ExpandingEvent);
                    FavoritesBrowingStartedEvent -= new FavoritesBrowingStarted(SkinNodeGroup_FavoritesBrowingStartedEvent);

                    if (m_checkedNodes != null)
                    {
                        m_checkedNodes.Clear();
                        m_checkedNodes = null;
                    }
                    if (m_root != null)
                    {
                        foreach (VirtualNode node in m_root.ChildNodes)
                        {//Unregister bubbleUp notifications
                            node.ShowDisclaimerEvent -= new ShowDisclaimer(virtualNode_ShowDisclaimerEvent);
                            node.CheckStatusChangedEvent -= new CheckStatusChanged(virtualNode_CheckStatusChangedEvent);
                        }

                        m_root.Dispose();
                        m_root = null;
                    }
                    if (m_icons != null)
                    {
                        foreach (KeyValuePair<string, Bitmap> kvp in m_icons)
                        {
                            kvp.Value.Dispose();
                        }
                        m_icons = null;
                    }
                    m_disposed = true;
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible == true)
            {
                Invalidate();
                Update();
            }
        }
    }
}
