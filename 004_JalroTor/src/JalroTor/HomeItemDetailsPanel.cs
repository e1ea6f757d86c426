/*
 * Shows the details of one CatalogNode to the right of the home panel's HomeBGSubPanel. It has a
 * header with a back link, a HomeItemDetailSubPanel, a hidden Preview button and a Download
 * button. The constructor only sets styling and keeps the panel hidden, so Initialize must run
 * before UpdateLocalizations, the CatalogNode setter or Recalculate touch the children. Setting
 * CatalogNode passes the node to the sub-panel list and to both button tags. The Download button
 * forwards to HomePanel.CreatePurchase, and the back link sends the HomePanel to its basic or
 * browsed view depending on the node in the link's Tag.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Engine.Device;

namespace JalroTor
{
    public class HomeItemDetailPanel : SkinPanel
    {
        #region Data Fields

        /// <summary>
        /// Used when providing behind surface for children.
        /// </summary>
        HomePanel m_parent;

        /// <summary>
        /// The detail panel.
        /// </summary>
        HomeItemDetailSubPanel m_detailPanel;

        /// <summary>
        /// The header of the panel.
        /// </summary>
        BigSkinPanelHeader m_skinHeader;

        /// <summary>
        /// Preview button.
        /// </summary>
        SkinButton m_buttonPreview;

        /// <summary>
        /// Buy button.
        /// </summary>
        SkinButton m_buttonBuy;

        /// <summary>
        /// Its Tag holds the CatalogNode that the back link returns to, and
        /// m_backLink_SkinTextPanelClickedEvent reads that Tag.
        /// </summary>
        SkinTextPanel m_backLink;
        #endregion Data Fields

        /// <summary>
        /// BackLink - contains CatalogNode
        /// </summary>
        public SkinTextPanel Backlink
        {
            get { return m_backLink; }
            set { m_backLink = value; }
        }


        #region Public methods


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Parent panel</param>
        public HomeItemDetailPanel(HomePanel parent)
            : base(parent.GetMainForm())
        {
            // Kept for positioning against HomeBGSubPanel, for the behind bitmap and for
            // navigation and purchase calls.
            m_parent = parent;

            this.BorderStyle = BorderStyle.None;
            this.Dock = DockStyle.None;
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(true);
            // Opaque, with a vertical two-color gradient and 16-pixel marginals on every side.
            // Recalculate uses these marginals to place the panel inside its parent.
            m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;

            m_skinOptions.SetFontColor("COLOR5001");

            m_skinOptions.TopMarginal = 16;
            m_skinOptions.LeftMarginal = 16;
            m_skinOptions.BottomMarginal = 16;
            m_skinOptions.RightMarginal = 16;
            m_skinOptions.IsBorders = true;

            this.Visible = false;
        }

        #endregion Public methods

        #region Implemented abstract members of SkinPanel

        /// <summary>
        /// Initialize this panel and child components.
        /// </summary>
        /// <returns></returns>
        public override AldavoError Initialize()
        {
            AldavoError status = AldavoError.ENoError;

            m_skinHeader = new BigSkinPanelHeader(this, "");
            m_skinHeader.SkinOptions.SetSaveBehind(true);
            m_skinHeader.SkinOptions.SetTransparent(true);

            // The header height is recorded once here and again after the header is initialized
            // and the link is added, so the final value matches the header's height at that point.
            m_skinOptions.HeaderHeight = m_skinHeader.Height;
            m_skinHeader.Initialize();

            // Starts with placeholder text that UpdateLocalizations replaces at the end of
            // Initialize.
            this.m_backLink = new SkinTextPanel(m_skinHeader, "Back <<");
            this.m_backLink.SkinOptions.SetFontColor("COLOR5000");
            this.m_backLink.UsedFont = new Font("Nokia Sans", 12f, FontStyle.Bold);
            this.m_backLink.SetHyperlinkFont(new Font("Nokia Sans", 12f, FontStyle.Bold | FontStyle.Underline));
            this.m_backLink.IsHyperlink = true;
            this.m_backLink.Width = 400;
            this.m_backLink.SkinTextPanelClickedEvent += new SkinTextPanelClicked(this.m_backLink_SkinTextPanelClickedEvent);
            
            this.m_backLink.SkinOptions.FireSkinChanged();

            m_skinHeader.SkinOptions.SetFontColor("COLOR5000");
            m_skinHeader.Controls.Add(this.m_backLink);

            m_skinOptions.HeaderHeight = m_skinHeader.Height;
            this.Controls.Add(m_skinHeader);

            //Detail panel
            m_detailPanel = new HomeItemDetailSubPanel(this);
            m_detailPanel.Initialize();
            this.Controls.Add(m_detailPanel);

            //Preview button
            m_buttonPreview = new SkinButton(this, ButtonId.EPreview);
            m_buttonPreview.Text = "Preview";
            m_buttonPreview.Width = 100;
            m_buttonPreview.Height = 20;
            m_buttonPreview.SkinOptions.SetMarginals(0, 0, 16, 16);
            
            m_buttonPreview.Initialize();
            // Built and positioned by Recalculate but kept hidden.
            m_buttonPreview.Visible = false; //currently hide

            this.Controls.Add(m_buttonPreview);

            //Buy Button
            m_buttonBuy = new SkinButton(this, ButtonId.EBuy);
            m_buttonBuy.Text = "Download";
            m_buttonBuy.Width = 100;
            m_buttonBuy.Height = 20;
            m_buttonBuy.SkinOptions.SetMarginals(0, 0, 16, 16);

            m_buttonBuy.SkinButtonClickedEvent += new SkinButtonClicked(this.m_buttonBuy_SkinButtonClickedEvent);

            m_buttonBuy.Initialize();
            this.Controls.Add(m_buttonBuy);
            // Subscribing to the language events makes the three texts update on every language
            // change. The direct call below fills them in for the current language.
            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(this.OnLanguageChange);
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            this.Recalculate();

            return status;
        }

        void OnLanguageChange(LocalizationProvider localizer)
        {
            this.UpdateLocalizations(localizer);
        }

        /// <summary>
        /// Needs Initialize to have run, because it writes to the link and the two buttons that
        /// Initialize creates.
        /// </summary>
        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            this.m_backLink.Text = localizer.GetString("CatalogsBrowsing.BackLink");
            this.m_buttonPreview.Text = localizer.GetString("Global.Button.Preview");
            this.m_buttonBuy.Text = localizer.GetString("CatalogsPanel.Button.Download");
        }

        /// <summary>
        /// Event handler of buy button in detail panel.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="cmdObject">CmdObject attached to SkinButton.</param>
        /// <param name="data">Any data.</param>
        /// <returns>Status.</returns>
        AldavoError m_buttonBuy_SkinButtonClickedEvent(
            object sender, 
            CmdObject cmdObject, 
            object data)
        {
            return m_parent.CreatePurchase(cmdObject, data);
        }

        /// <summary>
        /// With no Tag on the link, or when the node is the root or a direct child of the root, the
        /// panel goes to the basic home view. Deeper nodes open the browsed view and expand that
        /// node in the home tree.
        /// </summary>
        private AldavoError m_backLink_SkinTextPanelClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            CatalogNode node = null;
            if ((this.m_backLink != null) && ((this.m_backLink.Tag) != null))
            {
                node = (CatalogNode)this.m_backLink.Tag;
                if (node.IsRoot)
                {
                    node = null;
                    this.m_parent.GoToHomeBasicView();
                    return AldavoError.ENoError;
                }

                if ((node != null) && (node.ParentNode.IsRoot))
                {
                    node = null;
                    this.m_parent.GoToHomeBasicView();
                    return AldavoError.ENoError;
                }

                this.m_parent.GoToHomeBrowsedView();
                this.m_parent.HomeBGSubPanel.HomeBGSubPanelTree.ExpandNode(node);
            }
            else
            {
                //no action specified for node, enters back to Home directly.
                this.m_parent.GoToHomeBasicView();
            } 

            return AldavoError.ENoError;
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        #endregion Implemented abstract members of SkinPanel

        /// <summary>
        /// Get/set the catalog node to this panel.
        /// </summary>
        public CatalogNode CatalogNode
        {
            // Returns the node stored in this panel's Tag, which the setter keeps equal to the
            // button tags.
            get
            {
                return (CatalogNode)this.Tag;
            }

            // Needs Initialize first, because it writes into m_detailPanel and both buttons.
            set
            {
                m_detailPanel.CatalogsItemDetailSubPanelList.CatalogNode = value;
                m_buttonPreview.Tag = value;
                m_buttonBuy.Tag = value;

                this.Tag = value;
            }
        }

        #region SkinPanel Members

        /// <summary>
        /// Fills the parent's height and the width to the right of HomeBGSubPanel. For a parent 800
        /// wide, with HomeBGSubPanel.Right at 300 and marginals of 16, x is 316 and the width is
        /// 800-316-16 = 468; the height is the parent height minus 32.
        /// </summary>
        public override AldavoError Recalculate()
        {
            AldavoError error = AldavoError.ENoError;

            SkinForm form = GetMainForm();

            if (form == null)
            {
                return error;
            }
            if (m_parent == null)
            {
                return error;
            }

            Rectangle parentRect = m_parent.ClientRectangle;

            int x, y, width, height;
            x = m_parent.HomeBGSubPanel.Right + m_skinOptions.LeftMarginal;
            y = parentRect.Top + m_skinOptions.TopMarginal;
            width = parentRect.Width - x - m_skinOptions.RightMarginal;
            height = parentRect.Height - m_skinOptions.TopMarginal - m_skinOptions.BottomMarginal;

            this.Location = new Point(x, y);
            this.Width = width;
            this.Height = height;

            // The base layout and the detail panel run after this panel's own size is set, and the
            // buttons are placed against the resulting client rectangle.
            base.Recalculate();

            m_detailPanel.Recalculate();

            int buttonBuyHeight = m_buttonBuy.Height;
            int buttonBuyWidth = m_buttonBuy.Width;

            Point buyButtonPos = new Point();
            // The Download button sits in the bottom-right corner, inset by its own right and
            // bottom marginals. With a client width of 468, a width of 100 and a marginal of 16, X
            // is 468-116 = 352.
            buyButtonPos.X = this.ClientRectangle.Right - (m_buttonBuy.SkinOptions.RightMarginal + buttonBuyWidth);
            buyButtonPos.Y = this.ClientRectangle.Bottom - (m_buttonBuy.SkinOptions.BottomMarginal + buttonBuyHeight);

            m_buttonBuy.SetPosition(buyButtonPos.X, buyButtonPos.Y);

            // The Preview button sits one button width plus this panel's right marginal to the
            // left of Download, at the same Y; in the example, X is 352-116 = 236.
            buyButtonPos.X -= (buttonBuyWidth + SkinOptions.RightMarginal);

            m_buttonPreview.SetPosition(buyButtonPos.X, buyButtonPos.Y);

            return error;
        }

        #endregion SkinPanel Members
    }
}
