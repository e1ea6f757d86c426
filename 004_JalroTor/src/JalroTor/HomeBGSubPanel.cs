using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Aldavo.Common;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.Configuration10;

using Common;
namespace JalroTor
{
    public class HomeBGSubPanel : SkinPanel
    {
        // parent panel
        public HomePanel m_parent = null;

        private HomeTree m_nodeGroup = null;
        
#region CatalogDownload-related

        private Dictionary<ulong, string> m_commandsInProgess = new Dictionary<ulong, string>();

#endregion
#region Public & protected Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public HomeBGSubPanel(HomePanel parent, int x, int y, int width, int height)
            : base(parent.GetMainForm())
        {
            m_parent = parent;

            BorderStyle = BorderStyle.None;

            this.SetStyle( System.Windows.Forms.ControlStyles.ResizeRedraw, true );
            Dock = DockStyle.None;

            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor("COLOR4005");
            m_skinOptions.FireSkinChanged();
            m_skinOptions.IsBorders = true;

            Location = new Point(x, y);
            Width = width;
            Height = height;

            Visible = false;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~HomeBGSubPanel()
        {
            m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);

            // unregister engine notification
            m_skinOptions.MainForm.UICommandReceivedEvent -= new MainForm.CommandDispatchHandler(OnCommandReceivedEvent);
        }

        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.EOk;

            m_panelHeader = new BigSkinPanelHeader(this, "Extras");
            m_panelHeader.SkinOptions.SetFontColor("COLOR4004");
            m_parent.SkinOptions.HeaderHeight = m_panelHeader.Height;
            m_panelHeader.Initialize();
            this.Controls.Add((Control)m_panelHeader);

            // tree
            m_nodeGroup = new HomeTree(this);
            m_nodeGroup.Initialize(true /*showIcon*/, false /*showLines*/);
            m_nodeGroup.CollapsedEvent += new Collapsed(m_nodeGroup_CollapsedEvent);
            m_nodeGroup.ExpandedEvent += new Expanded(m_nodeGroup_ExpandedEvent);
            m_nodeGroup.LeafSelectedEvent += new LeafSelected(m_nodeGroup_LeafSelectedEvent);
            m_nodeGroup.ShowDisclaimerEvent += new ShowDisclaimer(m_nodeGroup_ShowDisclaimerEvent);
            m_nodeGroup.CursorChangedEvent += m_nodeGroup_CursorChangedEvent;
            this.Controls.Add((Control)m_nodeGroup);

            m_skinOptions.TopMarginal = 16;
            m_skinOptions.LeftMarginal = 16;
            m_skinOptions.RightMarginal = 16;

            // register to localization notification
            m_skinOptions.MainForm.Lang.LanguageEvents +=new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            // register engine notification
            m_skinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(OnCommandReceivedEvent);
            // update localization
            UpdateLocalizations(m_skinOptions.MainForm.Lang);
            
            return err;
        }

        void m_nodeGroup_CursorChangedEvent(Cursor cursor)
        {
            m_parent.Cursor = cursor;
        }

        private void m_nodeGroup_ShowDisclaimerEvent(object sender, object data)
        {
            this.m_parent.HomeBGItemSubPanel.Visible = false;
            this.m_parent.HomeItemDetailPanel.Visible = false;
            this.m_parent.MyNokiaSubPanel.Visible = false;
            this.m_parent.HomeCatalogsSubPanel.Visible = false;

            this.m_parent.HomeDisclaimerPanel.CatalogNode = (CatalogNode)data;
            if (this.m_parent.HomeDisclaimerPanel.InitializeDisclaimer())
            {
                this.m_parent.HomeDisclaimerPanel.Visible = true;
            }
            else
            {
                this.m_parent.HomeDisclaimerPanel.AcceptButton.FireSkinButtonClicked(null, null);
            }
        }

        protected override void OnCursorChanged(EventArgs e)
        {
            base.OnCursorChanged(e);
            m_nodeGroup.Cursor = Cursor;
        }

        private void m_nodeGroup_LeafSelectedEvent(VirtualNode nodeSelected)
        {
            m_parent.GoToHomeBrowsedView();

            CatalogNode catNode = (CatalogNode)nodeSelected.Tag;
            m_parent.HomeItemDetailPanel.Backlink.Tag = catNode.ParentNode;
            
            if (catNode.Value.Type.Equals(EntityTypes.ItemRef))
            {
                m_parent.GoToHomeItemDetailView(catNode);
            }
        }

        private void m_nodeGroup_CollapsedEvent(VirtualNode nodeCollapsed)
        {
            if (nodeCollapsed.Level == 0)
            {
                m_parent.GoToHomeBasicView();
            }

            m_parent.HomeBGItemSubPanel.UpdateList((CatalogNode)nodeCollapsed.Parent.Tag);
        }

        private void m_nodeGroup_ExpandedEvent(CatalogNode aChildNode, SkinNodeGroup nodeGroup)
        {
            if (!(nodeGroup is HomeTree))
            {
                return;
            }

            m_parent.GoToHomeBrowsedView();

            CatalogNode node = (aChildNode);
            if (node.Value.Type.Equals(EntityTypes.FolderRef) && node.FirstChild != null)
            {
                // refresh catalog list
                m_parent.HomeBGItemSubPanel.UpdateList(node);
            }
            
            // form
            CatalogNode iter = node;
            string back = string.Empty;
            while (iter.ParentNode.ParentNode != null)
            {
                DataEntity entity = iter.GetEntity();
                if (entity != null)
                {
                    back = ((LocalEntity)entity).Name + " > " + back;
                }
                iter = (CatalogNode)iter.ParentNode;
                if (iter.IsRoot)
                {
                    break;
                }
            }

            back = "Home > " + back;

            m_parent.HomeBGItemSubPanel.Backlink.Text = back;

            m_nodeGroup.SetScrollBars();
            m_nodeGroup.Invalidate(true);
            m_nodeGroup.Update();
        }

#region Downloading

        private void OnCommandReceivedEvent(CommandItem cmdItem)
        {
            if (cmdItem.ErrorCode != AldavoError.EOk)
            {
                return;
            }

            switch (cmdItem.CommandNumber)
            {
                case Aldavo.Common.Queueing.ECommandNumber.ECatalogDownload:  // cmdNumber
                    {
                        ConfigurationResponse response = (ConfigurationResponse)cmdItem.Object;
                        
                        Dictionary<string, ICatalogBrowse> catalogs = response.ClientConfiguration.Catalogs;
                        ICatalogBrowse catalog = null;
                        if (catalogs.TryGetValue("catalogs", out catalog))
                        {
                            TriggerCatalogBrowse(catalog);
                        }
                       
                        break;
                    }
            }
        }

        private void TriggerCatalogBrowse(ICatalogBrowse catalog)
        {
            CommandItem cmd = new CommandItem(Aldavo.Common.Queueing.ECommandNumber.ECatalogBrowse);

            cmd.Object = catalog;

            ulong ticketID = m_skinOptions.MainForm.EnqueueCommand(cmd);
            m_commandsInProgess.Add(ticketID, ticketID.ToString());
        }

        private void OnBrowseResponseEvent(CommandItem cmdItem, Catalog20 catalog)
        {
            if (!m_commandsInProgess.ContainsKey(cmdItem.TicketID))
            {
                return;
            }

            if (cmdItem.ErrorCode != AldavoError.EOk)
            {
                m_commandsInProgess.Remove(cmdItem.TicketID);
                m_parent.HomeBGItemSubPanel.DisableAnimation();
                m_parent.Cursor = Cursors.Default;
                return;
            }

            switch (cmdItem.CommandNumber)
            {
                case Aldavo.Common.Queueing.ECommandNumber.ECatalogBrowse:
                    {
                        CatalogNode root = catalog.GetRootNode();
                        CatalogNode firstChild = (CatalogNode)root.FirstChild;
                        break;
                    }
                default: break;
            }
            m_commandsInProgess.Remove(cmdItem.TicketID);
        }

#endregion

        public void SetHeader(CatalogNode node)
        {
            if (node == null)
            {
                return;
            }

            if (m_panelHeader.Text.Equals(string.Empty))
            {
                m_panelHeader.Text = (((LocalEntity)node.GetEntity()).Name);
            }

            m_panelHeader.Invalidate();
            m_panelHeader.Update();
        }

        /// <summary>
        /// Notification of language change
        /// </summary>
        /// <param name="localizer"></param>
        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }


        #region UI Update methods

        ///<summary>
        /// Updates UI localozations
        ///</summary>
        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_panelHeader.Invalidate();
            m_panelHeader.Update();
        }

        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.EOk;

            SkinForm mainForm = m_parent.GetMainForm();
            if (mainForm != null)
            {
                // get parent ClientRectangle
                Rectangle rect = m_parent.ClientRectangle;

                int x = rect.Left + m_skinOptions.LeftMarginal;
                int y = rect.Top + m_skinOptions.TopMarginal;
                int width = 298;
                int height = rect.Height - y - 16;

                this.Location = new Point(x, y);
                this.Width = width;
                this.Height = height;

                if (m_panelHeader != null)
                {
                    m_panelHeader.Recalculate();
                }

                if (m_nodeGroup != null)
                {
                    m_nodeGroup.Recalculate();
                }
            }

            return err;
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        #endregion

#endregion

        public SkinNodeGroup HomeBGSubPanelTree
        {
            get
            {
                return m_nodeGroup;
            }
        }
    }
}
