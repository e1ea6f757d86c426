/*
 * Builds a skinned panel that sits in the right half of its parent mobile tab page, made of a thin
 * "PC" header and a PC folder list view beneath it. The constructor hands the parent's main form
 * to the base panel and then runs Initialize, which sets the gradient and colour skin, builds and
 * sizes the header, adds the list view, and subscribes to language changes so the header text
 * follows the current language. Mouse entry on the panel or its header raises PanelFocusedEvent.
 * Recalculate derives the bounds from the parent's client rectangle and then lays out the list
 * view.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using JalroTor;
using System.Windows.Forms;
using Aldavo.Common;

namespace JalroTor
{
    /// <summary>
    /// Subpanel for PC content list, extended from SkinPanel
    /// </summary>
    public class MobileTabPCSubPanel : SkinPanel
    {
        #region public properties

        /// <summary>
        /// Exposes the list view built in Initialize; it is null until Initialize has run.
        /// </summary>
        public MobilePCFolderListView MobilePCFolderListView
        {
            get
            {
                return m_PClistView;
            }
        }

        #endregion

        #region public member variables

        /// <summary>
        /// Owning tab page; Recalculate sizes this panel against its client rectangle and
        /// GetParentBehind reads its background from it.
        /// </summary>
        public MobileTabPage m_parent;

        #endregion

        # region private member variables

        /// <summary>
        /// panel header
        /// </summary>
        private ThinSkinPanelHeader m_header;

        /// <summary>
        /// pc listview which contains the file list
        /// </summary>
        private MobilePCFolderListView m_PClistView;
       
        #endregion

        #region public method

        public MobileTabPCSubPanel(MobileTabPage parent)
            : base(parent.GetMainForm())
        {
            // The parent must be stored before Initialize, since the layout and background lookups
            // read it.
            m_parent = parent;
            this.Initialize();
        }

        /// <summary>
        /// Update the text value by new string value
        /// </summary>
        /// <param name="localizer">localization provider for the new text value</param>
        public void UpdateLocalizations( LocalizationProvider localizer )
        {
            // Only the header text is localized; the list view is not touched here.
            m_header.Text = localizer.GetString("MyDownloadsPanel.MobileContentTab.PC.Header");
        }

        #endregion

        #region private method

        /// <summary>
        /// Subscribed to the main form's language notifications in Initialize, so each language
        /// switch re-reads the header text.
        /// </summary>
        private void OnLanguageChange( LocalizationProvider localizer )
        {
            UpdateLocalizations( localizer );
        }

        /// <summary>
        /// Empty handler that Initialize subscribes to this panel's own event, so PanelFocusedEvent
        /// has a subscriber after initialization.
        /// </summary>
        private void MobileTabPCSubPanel_PanelFocusedEvent()
        {
         }

        private void m_header_MouseEnter(object sender, EventArgs e)
        {
            // Mouse entry over the header counts as focusing the whole panel.
            FirePanelFocusedEvent();
        }

        /// <summary>
        ///  Pc Subpanel mouseenter event
        /// </summary>
        /// <param name="sender">Reference to pc subpanel</param>
        /// <param name="e">EventArgs</param>
        private void MobileTabPCSubPanel_MouseEnter(object sender, EventArgs e)
        {
            FirePanelFocusedEvent();
        }

        /// <summary>
        /// Public so other code can raise the focus notification; the null check covers the case
        /// where no handler is attached yet.
        /// </summary>
        public void FirePanelFocusedEvent()
        {
            if (PanelFocusedEvent != null)
            {
                PanelFocusedEvent();
            }
        }
        #endregion


        #region event
        public event PanelFocused PanelFocusedEvent;

        #endregion

        #region from base class methods

        /// <summary>
        /// Initialization
        /// </summary>
        override public AldavoError Initialize()
        {
            // The method always returns no error; nothing below sets a different value.
            AldavoError returnValue = AldavoError.ALDAVO_NO_ERROR;

            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(false);
            m_skinOptions.IsBorders = true;

            m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;

            m_skinOptions.SetFontColor("COLOR5001");
            m_skinOptions.SetMarginals(0, 0, 0, 0);
            m_skinOptions.IsFocused = true;

            // Assigned to the base header field as well so the base panel can work with the same
            // header instance.
            m_panelHeader = m_header = new ThinSkinPanelHeader(this, "PC");
            m_header.SkinOptions.SetFontColors("COLOR3000", "COLOR3000", "COLOR3000");
            m_header.SkinOptions.EnableColors("COLOR11003", "COLOR11002", "COLOR11003");
            m_header.SkinOptions.EnableFilling("PNG9000", "PNG9001", "PNG9002");
            m_header.Initialize();
            // The header height comes from the height of its begin fill bitmap, and the panel's
            // header height is copied from it so the body is laid out below the header.
            m_header.Height = m_header.SkinOptions.FillBeginBitmap.Height;
            m_skinOptions.HeaderHeight = m_header.Height;
            m_header.SkinOptions.SizeSetAllowedInFireSkin = false;
            m_header.SkinOptions.IsFocused = true;
            m_header.SkinOptions.DrawMode = DrawMode.ESolidColor;
            // The header is a child control, so the panel's own MouseEnter is not raised while the
            // pointer is over the header; this handler covers that area.
            m_header.MouseEnter += new EventHandler(m_header_MouseEnter);
            Controls.Add(m_header);

            this.MouseEnter += new EventHandler(MobileTabPCSubPanel_MouseEnter);

            this.PanelFocusedEvent += new PanelFocused(MobileTabPCSubPanel_PanelFocusedEvent);
            m_PClistView = new MobilePCFolderListView(this);
            m_PClistView.Initialize();
            this.Controls.Add(m_PClistView);

            // Subscribe first and then apply the current language once, so the header has text
            // before any language change is raised.
            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            return returnValue;
        }

        /// <summary>
        /// Get Previous Panel Behind 
        /// </summary>
        public override System.Drawing.Bitmap GetParentBehind()
        {
            // The background behind this panel is taken from the parent tab page.
            return m_parent.GetBehind();
        }

        /// <summary>
        /// recalculation of content panel
        /// </summary>
        override public AldavoError Recalculate()
        {
            AldavoError returnValue = AldavoError.ALDAVO_NO_ERROR;

            // Hidden panels keep their old bounds; layout resumes on the next call while visible.
            if (!Visible)
            {
                return returnValue;
            }

            int width, x, y, height;

            // Example: a parent client area of 800 by 600 at the origin with zero marginals gives
            // width 365, x 435, y 0 and height 600.
            width = m_parent.ClientRectangle.Width/2 - 35;
            
            x = m_parent.ClientRectangle.Right - width - m_skinOptions.RightMarginal;
            y = m_parent.ClientRectangle.Top + m_skinOptions.TopMarginal;

            // The left marginal is subtracted from the height; all marginals are set to zero in
            // Initialize.
            height = m_parent.ClientRectangle.Height - y - m_skinOptions.LeftMarginal;

            Location = new Point(x, y);
            Width = width;
            Height = height;

            if (m_PClistView != null)
            {
                // The list view is laid out after this panel's new size is set and before the base
                // recalculation.
                m_PClistView.Recalculate();
            }

            base.Recalculate();

            return returnValue;
        }

        #endregion
    }
}
