/*
 * Hosts the "Mobile" folder tree as a skinned panel inside a MobileTabPage, with a thin header
 * strip drawn above it. Initialize sets the skin options, builds and sizes the header, adds the
 * tree, and keeps the header text in step with the current language. Moving the mouse onto the
 * panel or its header raises PanelFocusedEvent. Recalculate places the panel in the parent's
 * client area and then lays out the tree.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;

namespace JalroTor
{
    public class MobileTabMobileSubPanel : SkinPanel
    {
        /// <summary>
        /// Supplies the client rectangle used by Recalculate and the background bitmap returned by
        /// GetParentBehind.
        /// </summary>
        private MobileTabPage m_parent;
        private MobileFolderTreeView m_mobileTree;
        private ThinSkinPanelHeader m_header;

        /// <summary>
        /// Raised when the mouse enters this panel or its header.
        /// </summary>
        public event PanelFocused PanelFocusedEvent;

        public MobileFolderTreeView MobileFolderTreeView
        {
            get { return m_mobileTree; }
        }

        public MobileTabMobileSubPanel(MobileTabPage parent)
        : base(parent.GetMainForm())
        {
            // Assigned before Initialize runs, so later layout and background calls can reach the
            // parent.
            m_parent = parent;

            Initialize();
        }

        private void MobileTabMobileSubPanel_MouseEnter(object sender, EventArgs e)
        {
            FirePanelFocusedEvent();
        }

        public override AldavoError Initialize()
        {
            AldavoError error = AldavoError.SUCCESS;

            MouseEnter += new EventHandler(MobileTabMobileSubPanel_MouseEnter);

            // Because this empty handler is attached here, the event is not null after Initialize.
            PanelFocusedEvent += new PanelFocused(MobileTabMobileSubPanel_PanelFocusedEvent);
            // Options first.

            // NEVER remove these lines!
            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(true);

            m_skinOptions.IsBorders = true;

            m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;

            m_skinOptions.SetFontColor("COLOR5001");

            m_skinOptions.SetMarginals(0, 0, 0, 0);
            // Create header.

            m_panelHeader = m_header = new ThinSkinPanelHeader(this, "Mobile");
            m_header.SkinOptions.SetFontColors(new String[] { "COLOR3000", "COLOR3000", "COLOR3000" });

            m_header.SkinOptions.EnableColors("COLOR11003", "COLOR11002", "COLOR11003");
            m_header.SkinOptions.EnableFilling("PNG9000", "PNG9001", "PNG9002");

            m_header.Initialize();

            m_header.SkinOptions.SizeSetAllowedInFireSkin = false;

            // The header takes the height of its first fill bitmap, which is read only after
            // m_header.Initialize(). That height is then copied into the panel's HeaderHeight.
            m_header.Height = m_header.SkinOptions.FillBeginBitmap.Height;
            m_header.SkinOptions.DrawMode = DrawMode.ESolidColor;
            m_header.SkinOptions.IsFocused = false;

            m_skinOptions.HeaderHeight = m_header.Height;
            m_header.MouseEnter += new EventHandler(m_header_MouseEnter);

            this.Controls.Add(m_header);

            m_mobileTree = new MobileFolderTreeView(this);
            m_mobileTree.Initialize();

            this.Controls.Add(m_mobileTree);

            // Subscribing to language events and then updating right away sets the header text now
            // and again after every language change.
            m_skinOptions.MainForm.Lang.LanguageEvents +=
                new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);

            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            // Ret!

            return error;
        }

        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_header.Text = localizer.GetString("MyDownloadsPanel.MobileContentTab.Mobile.Header");
        }

        private void MobileTabMobileSubPanel_PanelFocusedEvent()
        {

        }

        public void FirePanelFocusedEvent()
        {
            if (PanelFocusedEvent != null)
            {
                PanelFocusedEvent();
            }
        }

        private void m_header_MouseEnter(object sender, System.EventArgs e)
        {
            FirePanelFocusedEvent();
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        public override AldavoError Recalculate()
        {
            AldavoError error = AldavoError.SUCCESS;

            // A hidden panel keeps its old bounds and does not lay out its tree.
            if (!Visible)
            {
                return error;
            }

            int x, y, width, height;
            x = m_parent.ClientRectangle.Left + m_skinOptions.LeftMarginal;
            y = m_parent.ClientRectangle.Top + m_skinOptions.TopMarginal;

            // With the zero marginals set in Initialize, an 800x600 client area at (0,0) gives
            // x=0, y=0, width 800/2-35=365 and height 600.
            width = m_parent.ClientRectangle.Width / 2 - 35;
            height = m_parent.ClientRectangle.Height - y - m_skinOptions.LeftMarginal;

            Location = new Point(x, y);
            Width = width;
            Height = height;

            // The base layout runs first, so the tree is laid out against the panel's new size.
            base.Recalculate();

            if (m_mobileTree != null)
            {
                m_mobileTree.Recalculate();
            }

            return error;
        }
    }
}
