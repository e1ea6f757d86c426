/*
 * Lays out tab buttons side by side along the bottom of a header panel and reports which tab
 * becomes active. Initialize must run first: it creates the thin header, whose height AddButton
 * uses, and adds four tabs that share the same skin settings. It also starts with the first tab
 * pushed and attaches to language changes, so the captions follow the current language. Selecting
 * a tab goes through ActiveButtonChanged, which clears the other tabs, pushes the tab named after
 * the ButtonId and raises activeTabPageChanged. Recalculate pins the control to its parent's
 * bottom edge at full width.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Aldavo.Common;

namespace JalroTor
{
    /// <summary>
    /// Summary description for SkinTabControl.
    /// </summary>
    public class SkinTabControl : SkinButtonGroup
    {
        private ThinSkinPanelHeader m_thinHeader;
        private SkinCheckButton m_mobileTab;
        private SkinCheckButton m_pcTab;
        private SkinCheckButton m_downloadHistoryTab;
        private SkinCheckButton m_subscriptionsTab;
        public event ActiveTabPageChanged activeTabPageChanged;

        /// <summary>
        /// The base constructor is given the header's own parent, after which m_parent is replaced
        /// by the header, so later lookups go through the header.
        /// </summary>
        public SkinTabControl(SkinTabControlHeader parent)
            : base(parent.m_parent)
        {
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            m_parent = parent;
            this.Name = "";
            BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Detaches the language handler that Initialize attaches.
        /// </summary>
        ~SkinTabControl()
        {
            m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
        }

        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.NoError;

            int x, y;
            Rectangle rect = this.ClientRectangle;
            x = rect.X;
            y = rect.Y;

            // Starts the count again before the four tabs are added.
            m_buttonCount = 0;

            // Initialize header
            m_thinHeader = new ThinSkinPanelHeader(this);
            // The header is created before any AddButton call, because AddButton reads its height
            // to place the buttons.
            m_thinHeader.SkinOptions.DrawMode = DrawMode.ETile;
            m_thinHeader.SkinOptions.SetBitmapIds("PNG7003",
                "PNG7003",
                "PNG7003");
            m_thinHeader.SkinOptions.FireSkinChanged();

            // Add buttons
            m_mobileTab = new SkinCheckButton(this, 
                "Mobile content", 
                x,
                y,
                500,
                25,
                ButtonId.EMobileTab);
            // Only the first tab starts pushed, which makes it the tab that is active at first.
            m_mobileTab.SetObjectState(ObjectState.EPushed);

            // These arrays hold one entry per button state, and the same arrays are passed to all
            // four tabs.
            string[] bitmapIds = {"PNG7005", 
                                       "PNG7005", 
                                       "PNG7004", 
                                       "PNG7005"};
            string[] colorIds = {"COLOR5001", 
                                "COLOR5001", 
                                "COLOR5001", 
                                "COLOR5001"};

            m_mobileTab.SkinOptions.SetFontColors(colorIds);
            m_mobileTab.SkinOptions.EnableMultistate(bitmapIds);
            m_mobileTab.SkinOptions.FireSkinChanged();

            AddButton(m_mobileTab);

            m_pcTab = new SkinCheckButton(this, 
                "PC content",
                x, 
                y,
                500,
                25,
                ButtonId.EPCTab);
            
            m_pcTab.SkinOptions.SetFontColors(colorIds);
            m_pcTab.SkinOptions.EnableMultistate(bitmapIds);
            m_pcTab.SkinOptions.FireSkinChanged();

            AddButton(m_pcTab);

            m_downloadHistoryTab = new SkinCheckButton(this, 
                "History", 
                x,
                y,
                500,
                25,
                ButtonId.EDownloadHistoryTab);

            m_downloadHistoryTab.SkinOptions.SetFontColors(colorIds);
            m_downloadHistoryTab.SkinOptions.EnableMultistate(bitmapIds);
            m_downloadHistoryTab.SkinOptions.FireSkinChanged();

            AddButton(m_downloadHistoryTab);

            m_subscriptionsTab = new SkinCheckButton(this, "Subscriptions", x, y, 500, 25, ButtonId.EManageSubscriptionsTab);
            m_subscriptionsTab.SkinOptions.SetFontColors(colorIds);
            m_subscriptionsTab.SkinOptions.EnableMultistate(bitmapIds);
            m_subscriptionsTab.SkinOptions.FireSkinChanged();
            AddButton(m_subscriptionsTab);

            // A handler that does nothing is attached to the tab-changed event, so the event has
            // at least one subscriber after Initialize.
            activeTabPageChanged += new ActiveTabPageChanged(SkinTabControl_activeTabPageChanged);
            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);

            // The captions are applied once right away; later language changes arrive through
            // OnLanguageChange.
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            return err;
        }

        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }


        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_mobileTab.Text = localizer.GetString("MyDownloadsPanel.MobileContentTab.Header");
            m_pcTab.Text = localizer.GetString("MyDownloadsPanel.PCContentTab.Header");
            // Only three tabs are relabelled; the subscriptions tab keeps the text given to its
            // constructor.
            m_downloadHistoryTab.Text = localizer.GetString("MyDownloadsPanel.HistoryTab.Header");
        }

        private AldavoError SkinTabControl_activeTabPageChanged(ButtonId id)
        {
            return AldavoError.NoError;
        }

        /// <summary>
        /// Docks the control to the parent's bottom at full width: a parent client area 400 high
        /// with this control 31 high puts it at y 369. Children are not moved, and the base layout
        /// is not run.
        /// </summary>
        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.NoError;

            // Resize panel to main window
            if (m_parent != null)
            {
                // Resize panel
                int x;
                int y;

                Rectangle rect = m_parent.ClientRectangle;
                x = rect.Location.X;
                y = (rect.Bottom - this.Height);

                int w = m_parent.ClientRectangle.Width;

                this.Location = new Point(x, y);
                this.Width = w;
            }

            return err;
        }

        public override AldavoError AddButton(SkinCheckButton button)
        {
            AldavoError err = AldavoError.NoError;
                        
            // Buttons end one header height above the bottom, moved down by 6 pixels.
            int buttonHeaderHeight = 0;

            if (m_thinHeader != null)
            {
                buttonHeaderHeight = m_thinHeader.Height;
            }

            // The panel only grows, to fit the tallest button plus the header; it never shrinks.
            if ((button.Height + buttonHeaderHeight) > Height)
            {
                Height = button.Height + buttonHeaderHeight;
            }

            int x;
            int y;

            Rectangle rect = this.ClientRectangle;
            x = rect.X + 5 + m_nextButtonX;
            // Example: with a header 8 high and a panel 33 high, a button 25 high gets y = 33 - 25
            // - 8 + 6 = 6.
            y = this.ClientRectangle.Bottom - button.Height - buttonHeaderHeight + 6;

            // Buttons are laid out left to right: with a client left of 0, four buttons 500 wide
            // land at x 5, 505, 1005 and 1505, and the panel width becomes their sum, 2000.
            m_nextButtonX += button.Width;

            m_width += button.Width;

            // Set the button's position on its' parent panel
            button.Location = new Point(x, y);

            // Add button to panel
            this.Controls.Add((Control)button);

            m_buttonCount++;

            // Set panel width to be the same width for all buttons
            this.Width = m_width;

            Update();

            return err;
        }

        public override MainForm GetMainForm()
        {
            return m_parent.GetMainForm();
        }

        public override AldavoError ActiveButtonChanged(object sender, ButtonId id)
        {
            AldavoError err = AldavoError.NoError;

            // reset all objects
            ResetObjectStates(sender, id);

            // set active object
            Control[] controls = this.Controls.Find(id.ToString(), true);

            // Controls.Find searches nested children by Name, and taking the first result throws
            // when no control is named after the id; only a control whose type is exactly
            // SkinCheckButton is pushed and announced.
            if (controls[0].GetType().Name == "SkinCheckButton")
            {
                SkinCheckButton activeButton = (SkinCheckButton)controls[0];
                activeButton.SetObjectState(ObjectState.EPushed);

                // The event is raised only after the new tab is pushed, so handlers see the new
                // state.
                FireActiveTabpageChanged(id);
            }

            UpdateButtons();

            return err;
        }

        public void FireActiveTabpageChanged(ButtonId id)
        {
            // Handler exceptions are swallowed, so a failing subscriber does not stop the tab
            // switch.
            try
            {
                if (activeTabPageChanged != null)
                {
                    activeTabPageChanged(id);
                }
            }
            catch (Exception)
            {
            }
        }

        public void FireActiveButtonChanged(object sender, ButtonId id)
        {
            try
            {
                // Wraps ActiveButtonChanged so that a missing tab name or a handler failure is
                // swallowed instead of reaching the caller.
                ActiveButtonChanged(sender, id);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Null until Initialize creates the header.
        /// </summary>
        public ThinSkinPanelHeader TabHeader
        {
            get
            {
                return m_thinHeader;
            }
        }
    }
}
