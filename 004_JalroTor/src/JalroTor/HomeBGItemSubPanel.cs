/*
 * Shows the items of a browsed catalog node on the home view, to the right of the home tree panel.
 * The panel has a navigation header, Preview and Download buttons and an animated busy indicator.
 * The constructor applies the skin and hides the panel. Initialize builds the child controls and
 * must run before UpdateLocalizations, Recalculate or the animation methods, all of which use
 * them. The back link's Tag holds the current catalog node, set through SetBackLinkNode. The
 * return link reads it to move up one level in the tree or to go back to the basic home view.
 */
#region usings

using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;

using Common;

#endregion

namespace JalroTor
{
    public class HomeBGItemSubPanel : SkinPanel
    {
        #region members

        /// <summary>
        /// Owning home panel. It supplies the client area and tree panel used for layout, and the
        /// navigation back to the basic view.
        /// </summary>
        public HomePanel m_parent;

        private HomeBGITemSubPanelList m_list;
        private SkinButton m_previewButton;
        private SkinButton m_donwloadButton;

        /// <summary>
        /// Shows header text and carries the current catalog node in its Tag. IsHyperlink is set to
        /// false for it, so it is not drawn as a link.
        /// </summary>
        private SkinTextPanel m_backLink;
        private BigSkinPanelHeader m_navigateBar;
        /// <summary>
        /// Clickable link at the right end of the header, used to move up one level.
        /// </summary>
        private SkinTextPanel m_returnLink;

        private SkinProgressBar m_progress;
        #endregion

        #region c'tor

        /// <summary>
        /// The location and size set here are provisional; Recalculate replaces them with bounds
        /// measured from the tree panel.
        /// </summary>
        public HomeBGItemSubPanel(HomePanel parent, int x, int y, int width, int height)
            : base(parent.GetMainForm())
        {
            Location = new Point(x + SkinOptions.LeftMarginal, y + SkinOptions.TopMarginal);
            Width = width;
            Height = height - SkinOptions.TopMarginal - SkinOptions.BottomMarginal;
            m_parent = parent;
            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.TopMarginal = 16;
            m_skinOptions.LeftMarginal = 16;
            m_skinOptions.RightMarginal = 16;
            m_skinOptions.BottomMarginal = 16;
            m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.FireSkinChanged();
            m_skinOptions.IsBorders = true; 
            // Stays hidden until the home panel shows it.
            Visible = false;
        }
        #endregion

        #region public methods

        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_backLink.Text = localizer.GetString("CatalogsBrowsing.BackLink");
            m_previewButton.Text = localizer.GetString("Global.Button.Preview");
            m_donwloadButton.Text = localizer.GetString("CatalogsPanel.Button.Download");
        }

        /// <summary>
        /// BrowsingFailed calls the counterpart below, which hides the indicator and stops it
        /// again.
        /// </summary>
        public void EnableAnimation()
        {
            m_progress.SkinOptions.StartAnimation();
            m_progress.Visible = true;
        }

        public void DisableAnimation()
        {
            m_progress.Visible = false;
            m_progress.SkinOptions.StopAnimation();
        }

        /// <summary>
        /// Does nothing before Initialize has created the back link. The node stored here is where
        /// the return link starts navigating from.
        /// </summary>
        public void SetBackLinkNode(CatalogNode node)
        {
            if (null == m_backLink)
            { 
                return;
            }

            m_backLink.Tag = node;
        }

        public Aldavo.Common.AldavoError UpdateList(CatalogNode node)
        {
            Aldavo.Common.AldavoError status = Aldavo.Common.AldavoError.ENoError;
            
            m_list.UpdateList(node);

            return status;
        }

        public void BrowsingFailed()
        {
            DisableAnimation();
        }

        /// <summary>
        /// Always returns 0, whatever the list did.
        /// </summary>
        public int ClearList()
        {
            int status = 0;
            m_list.ClearList();
            return status;
        }
        #endregion

        #region protected methods

        public override Aldavo.Common.AldavoError Initialize()
        {
            Aldavo.Common.AldavoError status = Aldavo.Common.AldavoError.ENoError;
            m_navigateBar = new BigSkinPanelHeader(this, "");
            m_navigateBar.SkinOptions.SetSaveBehind(true);
            m_navigateBar.SkinOptions.SetTransparent(true);
            // The header height is copied into this panel's skin using the bar's height as
            // constructed, before the bar is initialized.
            m_skinOptions.HeaderHeight = m_navigateBar.Height;
            m_navigateBar.Initialize();

            m_backLink = new SkinTextPanel(m_navigateBar, "");
            m_backLink.SkinOptions.SetFontColor("COLOR5000");
            m_backLink.UsedFont = new Font("Nokia Sans", 12f, FontStyle.Bold);
            m_backLink.SetHyperlinkFont(new Font("Nokia Sans", 12f, FontStyle.Bold | FontStyle.Underline));
            m_backLink.IsHyperlink = false;
            m_backLink.Width = 400;
            m_backLink.SkinOptions.FireSkinChanged();
            m_navigateBar.Controls.Add(m_backLink);

            m_returnLink = new SkinTextPanel(m_navigateBar, "Back <<");
            m_returnLink.SkinOptions.SetFontColor("COLOR5000");
            m_returnLink.UsedFont = new Font("Nokia Sans", 12f, FontStyle.Bold);
            m_returnLink.SetHyperlinkFont(new Font("Nokia Sans", 12f, FontStyle.Bold | FontStyle.Underline));
            m_returnLink.IsHyperlink = true;
            // Placed in the last 100 pixels of the header and right-aligned. Recalculate reapplies
            // this after a resize.
            m_returnLink.Left = m_navigateBar.Width - 100;
            m_returnLink.Width = 100;
            m_returnLink.TextHorizontalAlignement = StringAlignment.Far;
            m_returnLink.SkinTextPanelClickedEvent += new SkinTextPanelClicked(returnLink_SkinTextPanelClickedEvent);
            m_returnLink.SkinOptions.FireSkinChanged();
            m_navigateBar.Controls.Add(m_returnLink);

            m_navigateBar.SkinOptions.SetFontColor("COLOR5000");

            this.Controls.Add(m_navigateBar);

            m_list = new HomeBGITemSubPanelList(this);
            m_list.Recalculate();
            m_list.Initialize();
            this.Controls.Add(m_list);

            // Both buttons start hidden at the origin. Recalculate pins Download to the
            // bottom-right corner and Preview just to its left.
            m_previewButton = new SkinButton(this, "Preview", 0, 0, 60, 50, ButtonId.EPreview);
            m_previewButton.Visible = false;
            m_previewButton.Initialize();
            m_previewButton.SkinOptions.RightMarginal = 16;
            m_previewButton.SkinOptions.BottomMarginal = 16;
            m_previewButton.SkinButtonClickedEvent += new SkinButtonClicked(m_previewButton_SkinButtonClickedEvent);
            this.Controls.Add(m_previewButton);

            m_donwloadButton = new SkinButton(this, "Download", 0, 0, 60, 50, ButtonId.EDownload);
            m_donwloadButton.Initialize();
            m_donwloadButton.SkinOptions.RightMarginal = 16;
            m_donwloadButton.SkinOptions.BottomMarginal = 16;
            m_donwloadButton.SkinButtonClickedEvent += new SkinButtonClicked(m_donwloadButton_SkinButtonClickedEvent);
            m_donwloadButton.Visible = false;
            this.Controls.Add(m_donwloadButton);

            // Animated indicator with one base bitmap and four animation frames. It stays hidden
            // until EnableAnimation is called.
            m_progress = new SkinProgressBar(this);
            m_progress.SkinOptions.DrawMode = DrawMode.ENormal;
            m_progress.SetProgressbarMode(SkinProgressBarMode.EAnimated);
            m_progress.SkinOptions.SetTransparent(true);
            m_progress.SkinOptions.SetBitmapIds("PNG9021");
            m_progress.SkinOptions.EnableAnimation(new string[] { "PNG9022", "PNG9023", "PNG9024", "PNG9025" });
            m_progress.SkinOptions.FireSkinChanged();
            m_progress.Visible = false;
            this.Controls.Add(m_progress);

            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            return status;
        }

        /// <summary>
        /// Places the panel to the right of the tree panel, with skin margins on every side.
        /// Example: with a tree right edge of 200, margins of 16 and a parent client area of 800 by
        /// 600 at top 0, x = 216, y = 16, width = 800 - 216 - 16 = 568 and height = 600 - 32 = 568.
        /// </summary>
        public override Aldavo.Common.AldavoError Recalculate()
        {
            Aldavo.Common.AldavoError status = Aldavo.Common.AldavoError.ENoError;

            Rectangle panelClientRectangle = m_parent.ClientRectangle;
            HomeBGSubPanel treePanel = m_parent.HomeBGSubPanel;
            int x = treePanel.Right + m_skinOptions.LeftMarginal;
            int y = panelClientRectangle.Top + m_skinOptions.TopMarginal;
            int width = panelClientRectangle.Width - x - m_skinOptions.RightMarginal;
            int height = panelClientRectangle.Height - m_skinOptions.TopMarginal - m_skinOptions.BottomMarginal;
            this.Location = new Point(x, y);
            this.Width = width;
            this.Height = height;

            if (null != m_list)
            {
                m_list.Recalculate();
            }

            if (null != m_donwloadButton)
            {
                // Inset from the bottom-right corner by the button's own right and bottom margins.
                m_donwloadButton.SetPosition(ClientRectangle.Right - m_donwloadButton.Width - m_donwloadButton.SkinOptions.RightMarginal,
                                             ClientRectangle.Bottom - m_donwloadButton.Height - m_donwloadButton.SkinOptions.BottomMarginal);
            }

            if (null != m_previewButton)
            {
                // Depends on the Download button's Left, so Download has to be positioned first.
                m_previewButton.SetPosition(m_donwloadButton.Left - m_previewButton.Width - m_previewButton.SkinOptions.RightMarginal,
                                 ClientRectangle.Bottom - m_previewButton.Height - m_previewButton.SkinOptions.BottomMarginal);
            }

            if (null != m_progress)
            {
                Rectangle bound = this.ClientRectangle;
                // Centres the indicator in the client area. x and y are reused here, while width
                // and height still hold the panel size computed above.
                x = (bound.Width / 2) - (m_progress.Width / 2);
                y = (this.ClientRectangle.Height / 2) - (m_progress.Height / 2);

                m_progress.Recalculate(x, y, width, height);
            }

            // Keeps the return link at the header's right end after the header has been resized.
            m_returnLink.Left = m_navigateBar.Width - 100;

            base.Recalculate();
            return status;
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        /// <summary>
        /// Turns the command into a catalogs command, switches the main form to that panel and
        /// checks the matching navigation button.
        /// </summary>
        private AldavoError skinButton_SkinButtonClickedEvent(CmdObject cmdObject, object data)
        {
            cmdObject.ButtonId = ButtonId.ECatalogs;
            GetMainForm().ActivePanelChanged(cmdObject.ButtonId);
            GetMainForm().NavigationPanel.CheckNavigationButton(cmdObject.ButtonId);
            String url = cmdObject.DataId;
            return Aldavo.Common.AldavoError.ENoError;
        }

        #region event handler

        void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        /// <summary>
        /// With no stored node, goes straight to the basic home view. It also goes there when the
        /// stored node is the root or when its grandparent is the root. Otherwise it clears the
        /// list and expands the node's parent in the tree. Example: for root &gt; A &gt; B &gt; C,
        /// a stored C expands B, while a stored B returns to the basic view because its grandparent
        /// is the root.
        /// </summary>
        private AldavoError returnLink_SkinTextPanelClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            CatalogNode parent = null;
            if (m_backLink != null && m_backLink.Tag != null)
            {
                parent = (CatalogNode)m_backLink.Tag;

                if (parent.IsRoot)
                {
                    parent = null;
                    m_parent.GoToHomeBasicView();
                    return AldavoError.ENoError;
                }

                if (null != parent && ((CatalogNode)parent.ParentNode.ParentNode).IsRoot)
                {
                    parent = null;
                    m_parent.GoToHomeBasicView();
                    return AldavoError.ENoError;
                }

                ClearList();
                m_parent.HomeBGSubPanel.HomeBGSubPanelTree.ExpandNode((CatalogNode)parent.ParentNode);
            }
            else
            {
                m_parent.GoToHomeBasicView();
            }

            return AldavoError.ENoError;
        }

        private AldavoError m_donwloadButton_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            // Passes the clicked command and its data to the main form, which starts the download.
            SkinOptions.MainForm.StartDownload(cmdObject, data);
            return Aldavo.Common.AldavoError.ENoError;
        }

        Aldavo.Common.AldavoError m_previewButton_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            Aldavo.Common.AldavoError status = Aldavo.Common.AldavoError.ENoError;
            // Created only for its side effects. The command's Tag must hold the catalog node to
            // preview.
            new PreviewCreator((CatalogNode)cmdObject.Tag, SkinOptions.MainForm);
            return status;
        }
        #endregion

        #endregion

        #region properties

        /// <summary>
        /// The setters only replace the stored references; controls already added to Controls stay
        /// in place.
        /// </summary>
        public SkinButton DownloadButton
        {
            get { return m_donwloadButton; }
            set { m_donwloadButton = value; }
        }

        public SkinButton PreviewButton
        {
            get { return m_previewButton; }
            set { m_previewButton = value; }
        }

        public SkinTextPanel Backlink
        {
            get
            {
                return m_backLink;
            }

            set
            {
                m_backLink = value;
            }
        }

        public HomeBGITemSubPanelList HomeBGITemSubPanelList
        {
            get
            {
                return m_list;
            }

            set
            {
                m_list = value;
            }
        }
        #endregion
    }
}
