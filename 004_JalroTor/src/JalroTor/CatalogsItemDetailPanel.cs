/*
 * Builds the detail view shown beside the catalog tree: a bordered gradient panel with a header
 * holding a back link, a sub-panel showing one catalog node, and Buy and Preview buttons. The
 * panel starts hidden, and Initialize must run before the CatalogNode setter or Recalculate,
 * because both use the child controls it creates. Setting CatalogNode passes the node to the
 * sub-panel's list and to the buttons' tags, and switches the Buy label between the Buy and
 * Download strings. Clicking Buy sends the parent's selected purchase, if there is one, to the
 * parent's CreatePurchase. Clicking the back link sends the parent to its basic or browsed view,
 * chosen by the node held in the link's Tag.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Aldavo.Common;
using Aldavo.Common.DataTypes.Preminet20;

namespace JalroTor
{
	/// <summary>
	/// CatalogItemDetailPanel is main panel that is contained in Detail dialogs.
	/// </summary>
	public class CatalogsItemDetailPanel : SkinPanel
	{
		#region members

		/// <summary>
		/// Owning catalogs panel. It supplies the main form, the layout rectangle and the tree
		/// panel's right edge, and it performs the view switches and purchases.
		/// </summary>
		public CatalogsPanel		m_parent;		// owning window

        private CatalogsItemDetailSubPanel m_detailPanel;
		private SkinButton m_buttonPreview;
	    private SkinButton m_buttonBuy;
        private SkinTextPanel m_backLink;
        private BigSkinPanelHeader header;

        /// <summary>
        /// Callers can set this link's Tag to choose where Back goes. A null Tag or a root node
        /// leads to the basic view, and any other node leads to the browsed view with that node
        /// expanded.
        /// </summary>
        public SkinTextPanel Backlink
        {
            get { return m_backLink;  }
            set { m_backLink = value; }
        }
		#endregion

		#region Constructors

        /// <summary>
        /// The base panel is built on the parent's main form. Recalculate uses the 16-pixel margins
        /// on each side to place this panel inside the parent.
        /// </summary>
        public CatalogsItemDetailPanel(CatalogsPanel parent)
            : base(parent.GetMainForm())
		{
			m_parent			= parent;

			BorderStyle			= BorderStyle.None;
			Dock				= DockStyle.None;

			SetStyle(ControlStyles.ResizeRedraw, true);

			m_skinOptions.SetTransparent(false);
			m_skinOptions.SetSaveBehind(true);

			m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
			m_skinOptions.GradientMode		= LinearGradientMode.Vertical;
			m_skinOptions.GradientType		= GradientType.ELinearTwoColors;

            m_skinOptions.SetFontColor("COLOR5001");

			m_skinOptions.TopMarginal		= 16;
			m_skinOptions.LeftMarginal		= 16;
			m_skinOptions.BottomMarginal	= 16;
			m_skinOptions.RightMarginal		= 16;

			m_skinOptions.IsBorders = true;

			Visible		= false;
		}
		#endregion

		#region Initialization

		/// <summary>
		/// Inititalize detail panel
		/// </summary>
		public override AldavoError Initialize()
		{
			AldavoError error = AldavoError.Success;

            // HeaderHeight is read from the header both before and after the link is added, so the
            // panel's header area follows the header's final height.
            header = new BigSkinPanelHeader(this, "");
            header.SkinOptions.SetSaveBehind(true);
            header.SkinOptions.SetTransparent(true);

			m_skinOptions.HeaderHeight = header.Height;
			header.Initialize();

            // Create back link in the header
            m_backLink = new SkinTextPanel(header, "Back <<");
			m_backLink.SkinOptions.SetFontColor("COLOR5000");
			m_backLink.UsedFont = new Font("Nokia Sans", 12, FontStyle.Bold);
			m_backLink.SetHyperlinkFont(new Font("Nokia Sans", 12, FontStyle.Bold|FontStyle.Underline));
            m_backLink.IsHyperlink = true;
		    m_backLink.Width = 400;
            // The click handler reads m_backLink.Tag, so the link's Tag decides which view is
            // restored.
            m_backLink.SkinTextPanelClickedEvent += new SkinTextPanelClicked(m_backLink_SkinTextPanelClickedEvent);
            m_backLink.SkinOptions.FireSkinChanged();
            
            header.SkinOptions.SetFontColor("COLOR5000");
		    header.Controls.Add(m_backLink);

		    m_skinOptions.HeaderHeight = header.Height;
            Controls.Add(header);

            m_detailPanel = new CatalogsItemDetailSubPanel(this);
            m_detailPanel.Initialize();
            Controls.Add(m_detailPanel);

            m_buttonPreview = new SkinButton(this, ButtonId.EPreview);
            m_buttonPreview.Text = "Preview";
            m_buttonPreview.Width = 70;
            m_buttonPreview.Height = 20;
			m_buttonPreview.SkinOptions.SetMarginals(0, 0, 16, 16);
            m_buttonPreview.Initialize();
			// Preview starts hidden, but Recalculate still places it to the left of Buy.
			m_buttonPreview.Visible = false;
			Controls.Add(m_buttonPreview);

            m_buttonBuy = new SkinButton(this, ButtonId.EBuy);
			m_buttonBuy.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Buy");
            m_buttonBuy.Width = 70;
            m_buttonBuy.Height = 20;
            m_buttonBuy.SkinOptions.SetMarginals(0, 0, 16, 16);
            m_buttonBuy.Initialize();
			m_buttonBuy.SkinButtonClickedEvent += new SkinButtonClicked(m_buttonBuy_SkinButtonClickedEvent);
			Controls.Add(m_buttonBuy);

			// This subscription keeps the Buy label in the current language.
			m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
			UpdateLocalizations(m_skinOptions.MainForm.Lang);
            
            // Layout runs only after every child exists, because Recalculate positions the
            // sub-panel and both buttons.
            Recalculate();

			return error;
		}

		private void OnLanguageChange(LocalizationProvider localizer)
		{
			UpdateLocalizations(localizer);
		}

		public void UpdateLocalizations(LocalizationProvider localizer)
		{
			m_buttonBuy.Text = localizer.GetString("CatalogsPanel.Button.Buy");
		}

		#endregion

		#region Events

		/// <summary>
		/// An item selected in the parent's item list takes priority over the data carried by the
		/// event. The error code from CreatePurchase is returned unchanged.
		/// </summary>
		private AldavoError m_buttonBuy_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
		{
		    if (m_parent.CatalogsItemSubPanel.CatalogsItemSubPanelList.SelectedPurchase != null)
                data = m_parent.CatalogsItemSubPanel.CatalogsItemSubPanelList.SelectedPurchase;
            
            return m_parent.CreatePurchase(cmdObject, data);
		}

        private AldavoError m_backLink_SkinTextPanelClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            Aldavo.Common.DataTypes.Preminet20.CatalogNode node = null;
            if (m_backLink != null && m_backLink.Tag != null)
            {
                node = (Aldavo.Common.DataTypes.Preminet20.CatalogNode)m_backLink.Tag;
                // A root node means there is nothing to browse back into, so the handler shows the
                // basic view and returns early.
                if (node.IsRoot)
                {
                    node = null;
                    m_parent.GoToCatalogBasicView();
                    return AldavoError.Success;
                }
                // The view is switched before ExpandNode is called, so the node is expanded in the
                // tree that the browsed view shows.
                m_parent.GoToCatalogBrowsedView();
                m_parent.CatalogsTreeSubPanel.CatalogsTreeView.ExpandNode(node);
            }
            else
            {
                m_parent.GoToCatalogBasicView();
            }
            return AldavoError.Success;
        }
		#endregion

		#region Helper Functions
		
		/// <summary>
		/// The behind bitmap comes from the parent, which matches the save-behind option set in the
		/// constructor.
		/// </summary>
		public override Bitmap GetParentBehind()
		{
			return m_parent.GetBehind();
		}

        /// <summary>
        /// The getter casts Tag back, so it returns null until a node has been set.
        /// </summary>
        public CatalogNode CatalogNode
        {
            get
            {
                return (CatalogNode)this.Tag;
            }
            set
            {
                m_detailPanel.CatalogsItemDetailSubPanelList.CatalogNode = value;
                m_buttonPreview.Tag = value;
                m_buttonBuy.Tag = value;
                // The value must not be null, and its entity needs a purchase option under key
                // "0". If that option is free, the button reads Download instead of Buy.
                if ( value.GetEntity().PurchaseOptions["0"].Free )
                {
                    m_buttonBuy.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Download");
                }
                else
                {
                    m_buttonBuy.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Buy");
                }
                    
                this.Tag = value;
            }
        }

		/// <summary>
		/// Called when parent changes size
		/// </summary>
        public override AldavoError Recalculate()
		{
			AldavoError error = AldavoError.Success;

			SkinForm form = GetMainForm();

			if (form == null)
			{
				return error;
			}

			if (m_parent == null)
			{
				return error;
			}

            // Example: with a parent client area of 800x600 and the tree panel's right edge at
            // 200, x = 216, y = 16, width = 800 - 216 - 16 = 568 and height = 600 - 32 = 568.
            Rectangle rect      = m_parent.ClientRectangle;
		    int x                   = m_parent.CatalogsTreeSubPanel.Right + m_skinOptions.LeftMarginal;
		    int y                   = rect.Top + m_skinOptions.TopMarginal;
            int width               = rect.Width - x - m_skinOptions.RightMarginal;
            int height              = rect.Height - m_skinOptions.TopMarginal - m_skinOptions.BottomMarginal; ;
            
            Location                = new Point(x, y);
            Width                   = width;
            Height                  = height;

            // The base layout and the sub-panel are recalculated only after this panel's own size
            // has been set, because they depend on it.
            base.Recalculate();
            
            m_detailPanel.Recalculate();

			int rectHeigth		    = m_buttonBuy.Height;
			int rectWidth		    = m_buttonBuy.Width;

			Point point			    = new Point();
			// Buy is anchored to the bottom-right of the client area. For example, with a 568x568
			// client area and right and bottom marginals of 16, Buy sits at (482, 532).
			point.X				    = this.ClientRectangle.Right	- (m_buttonBuy.SkinOptions.RightMarginal		+ rectWidth);
			point.Y				    = this.ClientRectangle.Bottom	- (m_buttonBuy.SkinOptions.BottomMarginal		+ rectHeigth);

			m_buttonBuy.SetPosition(point.X, point.Y);
			// Preview moves one button width plus this panel's right margin further left;
			// continuing the example, 482 - 70 - 16 = 396.
			point.X				    = point.X - rectWidth - SkinOptions.RightMarginal;
			m_buttonPreview.SetPosition(point.X, point.Y);


			return error;
		}
		#endregion
	}
}
