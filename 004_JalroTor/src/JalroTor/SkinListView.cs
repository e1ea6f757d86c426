/*
 * Abstract base for owner-drawn, skinned list views: subclasses supply Initialize, while this
 * class sets up the shared skin, drawing hooks, scrolling behavior and a details panel. The
 * constructor builds a hidden text panel for item details plus two check-button holders whose
 * multistate bitmaps and icons for column headers and item backgrounds are exposed through
 * properties, along with a border pen. All three OnDraw overrides hand painting to SkinRenderer
 * unless the skinning mode is STANDARD. Activating an item toggles the details panel, and scroll
 * and wheel messages are processed with redraw suspended before the panel is moved under the first
 * selected item and the view repainted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using Aldavo.Common;
using Aldavo.Common.DataTypes.Preminet20;
using SkinningMode = JalroTor.SKINNINGMODE;

namespace JalroTor
{
    /// <summary>
    /// Skinnable 7.x listview component
    /// </summary>
    public abstract class SkinListView : ListView
    {
        protected const int m_kMargin = 16;
        /// <summary>
        /// Fallback column width Recalculate uses when the view has no columns.
        /// </summary>
        protected int m_columnWidth = 60;
        protected int m_itemCount;

        /// <summary>
        /// Skin panel hosting this view; its saved background is the fallback for GetBehind.
        /// </summary>
        protected SkinPanel m_parent;
        protected SkinForm m_mainForm;
        protected SkinObject m_skinOptions;

        protected SkinTextPanel m_detailsPanel;

        // COLUMN HEADER HEIGHT
        protected SkinCheckButton m_columnHeaderNormal;	// Column header bitmap container

        // ITEM HEIGHT
        protected SkinCheckButton m_itemBackground;	// Item bitmap container

        /// <summary>
        /// One-pixel gray pen at alpha 100, so column borders come out semi-transparent.
        /// </summary>
        private Pen m_columnBordersPen;                     //pen to draw column borders

        // Listview details panel visibility override workaround
        private bool m_bChangeDetected;
        /// <summary>
        /// Details panel visibility chosen by the last activation; vertical and wheel scrolling
        /// restore it after hiding the panel while the selected item is above the top edge.
        /// </summary>
        private bool m_bOldState;

        // Window messages
        private const int WM_HSCROLL = 0x0114;
        private const int WM_VSCROLL = 0x0115;
        private const int WM_MOUSEWHEEL = 0x020A;

        // Scrollbar commands
        private const int SB_LINEUP = 0;
        private const int SB_LINEDOWN = 1;

        /// <summary>
        /// Subclasses create their columns and items here; the base constructor does not call it.
        /// </summary>
        public abstract AldavoError Initialize();

        public SkinListView(SkinPanel parent, int x, int y, int width, int height)
        {
            m_parent = parent;
            m_mainForm = parent.GetMainForm();

            Dock = DockStyle.None;
            Location = new System.Drawing.Point(x, y);
            Width = width;
            Height = height;

            // Owner drawing routes every header, item and subitem through the OnDraw overrides
            // below; double buffering reduces flicker.
            OwnerDraw = true;
            DoubleBuffered = true;

            // Options
            FullRowSelect = true;
            // A single click activates an item, which toggles the details panel in
            // SkinListView_ItemActivate.
            Activation = ItemActivation.OneClick;
            CheckBoxes = true;

            // Skin state for the view itself, bound to the main form and this control.
            m_skinOptions = new SkinObject(parent.GetMainForm(), this);


            // Details Panel
            m_detailsPanel = new SkinTextPanel(m_parent, "Information not available.");
            // Hidden until an item is activated; it lives in this view's Controls.
            m_detailsPanel.Visible = false;
            m_detailsPanel.SkinOptions.DrawMode = DrawMode.ENormal;

            // COLUMN HEADER CONTAINER
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor("COLOR5001");

            // Details Panel
            m_detailsPanel.SkinOptions.Alpha = 1f;
            m_detailsPanel.SkinOptions.SetFontColor("COLOR5001");
            m_detailsPanel.SkinOptions.FireSkinChanged();

            Controls.Add(m_detailsPanel);

            // COLUMN HEADER NORMAL
            m_columnHeaderNormal = new SkinCheckButton(parent.GetMainForm());
            m_columnHeaderNormal.SkinOptions.DrawMode = DrawMode.ETile;
            // Twelve entries, all the same bitmap, so the header looks the same in every state.
            String[] forBitmapsNormal =
			{
				"PNG9051","PNG9051","PNG9051","PNG9051",
				"PNG9051","PNG9051","PNG9051","PNG9051",
				"PNG9051","PNG9051","PNG9051","PNG9051"
			};
            m_columnHeaderNormal.SkinOptions.EnableMultistate(forBitmapsNormal);

            // Four header icons, where only the third entry differs.
            String[] forIconsNormal = { "PNG9054", "PNG9054", "PNG9052", "PNG9054" };
            m_columnHeaderNormal.SkinOptions.EnableIcons(forIconsNormal);
            m_columnHeaderNormal.SkinOptions.FireSkinChanged();

            m_columnHeaderNormal.SkinOptions.RightMarginal = 5;

            // ITEM
            m_itemBackground = new SkinCheckButton(parent.GetMainForm());
            m_itemBackground.SkinOptions.DrawMode = DrawMode.ETile;
            // Twelve item backgrounds cycling through three bitmaps in a repeating pattern.
            String[] forItemBackground =
			{
				"PNG9000","PNG9001","PNG9002","PNG9000",
				"PNG9001","PNG9002","PNG9000","PNG9001",
				"PNG9002","PNG9000","PNG9001","PNG9002",
			};
            m_itemBackground.SkinOptions.EnableMultistate(forItemBackground);
            // Fire changes for default state
            m_itemBackground.SkinOptions.FireSkinChanged();

            // Subscribe events
            ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.SkinListView_ItemSelectionChanged);
            // Column clicks flip the column's Name; activations toggle the details panel;
            // selection changes only set a flag read on activation.
            ColumnClick += new ColumnClickEventHandler(this.SkinListView_ColumnClick);
            ItemActivate += new EventHandler(this.SkinListView_ItemActivate);

            // Create pen for column borders
            m_columnBordersPen = new Pen(System.Drawing.Color.FromArgb(100, 100, 100, 100), 1);

            Font = new System.Drawing.Font("Nokia Sans", 12);
        }

        /// <summary>
        /// Cases: panel hidden, so it is shown; panel shown with no selection change since the last
        /// activation, so it is hidden; panel shown but another item selected since, so it stays
        /// shown. In every case the change flag ends false and the resulting visibility is stored
        /// in m_bOldState.
        /// </summary>
        private void SkinListView_ItemActivate(object sender, System.EventArgs e)
        {
            // Double selection => collapse/expand description
            if ((DetailsPanel.Visible == true) && (m_bChangeDetected == false))
            {
                DetailsPanel.Visible = false;
            }
            else
            {
                m_bChangeDetected = false;
                DetailsPanel.Visible = true;
            }
            m_bOldState = DetailsPanel.Visible;
        }

        /// <summary>
        /// Flips the clicked column's Name between empty and "Checked"; any other existing name is
        /// also reset to empty.
        /// </summary>
        private void SkinListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (Columns[e.Column].Name.Equals(""))
            {
                Columns[e.Column].Name = "Checked";
            }
            else
            {
                Columns[e.Column].Name = "";
            }
        }

        /// <summary>
        /// Only records that the selection moved; the activation handler consumes and clears the
        /// flag.
        /// </summary>
        private void SkinListView_ItemSelectionChanged(object sender, System.Windows.Forms.ListViewItemSelectionChangedEventArgs e)
        {
            m_bChangeDetected = true;
        }

        public virtual AldavoError Recalculate()
        {
            // Recalculate view width
            if (m_mainForm != null)
            {
                int vscrollWidth = m_mainForm.GetVScrollWidth(); // This may be unnecessary
                vscrollWidth = m_mainForm.GetVScrollWidth();
            }
            int columnAmount = Columns.Count;

            // Integer division over the column count, e.g. 600 px over 4 columns gives 150; with
            // no columns the 60 px default applies.
            int columnWidth = (columnAmount > 0) ? (Width / columnAmount) : m_columnWidth;

            // Recalculate layout of details panel
            if (m_detailsPanel != null)
            {
                m_detailsPanel.Recalculate();
            }

            return AldavoError.ALDAVO_NO_ERROR;
        }

        public virtual System.Drawing.Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        /// <summary>
        /// Own background image when set, otherwise the hosting panel's saved background.
        /// </summary>
        public virtual System.Drawing.Bitmap GetBehind()
        {
            if (BackgroundImage != null)
            {
                return (System.Drawing.Bitmap)BackgroundImage;
            }
            else
            {
                return m_parent.GetBehind();
            }
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            // Any mode other than STANDARD paints through SkinRenderer and skips the default
            // drawing entirely.
            if (m_skinOptions.SkinningMode != SkinningMode.STANDARD)
            {
                SkinRenderer.RenderObject(this, e);
                return;
            }
            // <-- Skip when Default skinning mode enabled
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            if (m_skinOptions.SkinningMode != SkinningMode.STANDARD)
            {
                SkinRenderer.RenderObject(this, e);
                return;
            }
            // <-- Skip when STANDARD skinning mode enabled
            base.OnDrawItem(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            if (m_skinOptions.SkinningMode != SkinningMode.STANDARD)
            {
                SkinRenderer.RenderObject(this, e);
                return;
            }
            // <-- Skip when Default skinning mode enabled
            base.OnDrawSubItem(e);
        }

        /// <summary>
        /// Redraw is off while the base scrolls the view and back on afterwards, so intermediate
        /// positions are not painted.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Win32API.SetRedraw(this.Handle, 0);

            base.OnMouseWheel(e);

            Win32API.SetRedraw(this.Handle, 1);
        }

        public virtual SkinForm GetMainForm()
        {
            return m_mainForm;
        }

        /// <summary>
        /// The FullTrust demand applies to callers of this window procedure override.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // When the mouse wheel is used do all normal message handling, but skip painting to remove flicker.
                case WM_MOUSEWHEEL:
                    // Default handling runs with painting suspended, and the message result is
                    // then set to zero.
                    Win32API.SetRedraw(this.Handle, 0);
                    base.WndProc(ref m);
                    Win32API.SetRedraw(this.Handle, 1);

                    m.Result = (System.IntPtr)0;

                    // Details panel
                    if (SelectedItems.Count > 0)
                    {
                        // Check that description panel is still visible
                        if (SelectedItems[0].GetBounds(ItemBoundsPortion.ItemOnly).Y < 0)
                        {
                            DetailsPanel.Visible = false;
                        }
                        else
                        {
                            DetailsPanel.Visible = m_bOldState;
                        }

                        // The panel goes under the selected item at its left edge and width, at
                        // most 98 px tall; e.g. item bounds Left 0, Bottom 120, Width 500 give (0,
                        // 120, 500, 98).
                        int iX = SelectedItems[0].Bounds.Left;
                        int iY = SelectedItems[0].Bounds.Bottom;
                        int iWidth = SelectedItems[0].Bounds.Width;
                        int iMaxHeight = 98;

                        DetailsPanel.Recalculate(iX, iY, iWidth, iMaxHeight);
                    }

                    // Invalidates including child controls and paints at once, so the list and the
                    // panel show their new positions together.
                    this.Invalidate(this.DisplayRectangle, true);
                    this.Update();
                    return;

                // Vertical scrollbar event
                // This event might be received when View.Details is applied to ListView.
                case WM_VSCROLL:
                    // Same sequence as the wheel case, except the immediate Update is skipped for
                    // single-line steps.
                    Win32API.SetRedraw(this.Handle, 0);
                    base.WndProc(ref m);
                    Win32API.SetRedraw(this.Handle, 1);

                    m.Result = (System.IntPtr)0;

                    // Details panel
                    if (SelectedItems.Count > 0)
                    {
                        // Check that description panel is still visible
                        if (SelectedItems[0].GetBounds(ItemBoundsPortion.ItemOnly).Y < 0)
                        {
                            DetailsPanel.Visible = false;
                        }
                        else
                        {
                            DetailsPanel.Visible = m_bOldState;
                        }

                        int iX = SelectedItems[0].Bounds.Left;
                        int iY = SelectedItems[0].Bounds.Bottom;
                        int iWidth = SelectedItems[0].Bounds.Width;
                        int iMaxHeight = 98;

                        DetailsPanel.Recalculate(iX, iY, iWidth, iMaxHeight);
                    }

                    this.Invalidate(this.DisplayRectangle, true);

                    // Update only when necessary
                    if (m.WParam.ToInt32() != SB_LINEUP)
                    {
                        if (m.WParam.ToInt32() != SB_LINEDOWN)
                        {
                            // Reached for every scroll code other than SB_LINEUP and SB_LINEDOWN;
                            // those two wait for the queued paint from Invalidate.
                            this.Update();
                        }
                    }

                    return;

                // Horizontal scrollbar event
                case WM_HSCROLL:
                    // Horizontal scrolling only moves the panel; it leaves the panel's visibility
                    // unchanged.
                    Win32API.SetRedraw(this.Handle, 0);
                    base.WndProc(ref m);
                    Win32API.SetRedraw(this.Handle, 1);

                    m.Result = (System.IntPtr)0;

                    // Details panel
                    if (SelectedItems.Count > 0)
                    {
                        int iX = SelectedItems[0].Bounds.Left;
                        int iY = SelectedItems[0].Bounds.Bottom;
                        int iWidth = SelectedItems[0].Bounds.Width;
                        int iMaxHeight = 98;

                        DetailsPanel.Recalculate(iX, iY, iWidth, iMaxHeight);
                    }

                    this.Invalidate(this.DisplayRectangle, true);

                    // Update only when necessary
                    if ((m.WParam.ToInt32() != SB_LINEUP) && (m.WParam.ToInt32() != SB_LINEDOWN))
                    {
                        this.Update();
                    }
                    return;

                default:
                    // All other messages go to the default window procedure.
                    base.WndProc(ref m);
                    break;
            }
        }

        public SkinObject SkinOptions
        {
            get
            {
                return m_skinOptions;
            }
        }

        public SkinCheckButton ColumnHeader
        {
            get
            {
                return m_columnHeaderNormal;
            }
        }

        public SkinCheckButton ItemBackground
        {
            get
            {
                return m_itemBackground;
            }
        }

        public System.Drawing.Pen ColumnBordersPen
        {
            get
            {
                return m_columnBordersPen;
            }
        }

        public SkinTextPanel DetailsPanel
        {
            get
            {
                // The instance built in the constructor; the handlers above read and set its
                // visibility through this property.
                return m_detailsPanel;
            }
        }
    }
}
