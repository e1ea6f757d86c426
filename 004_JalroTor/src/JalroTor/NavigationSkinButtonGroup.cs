/*
 * Builds a vertical stack of five skinned check buttons that acts as the navigation menu, keeps
 * their captions in step with the current language, and tells the main form which panel to show
 * when a button is pressed. Initialize must run before any other member, since it creates the
 * buttons that UpdateLocalizations and ActiveButtonChanged use. It also hooks the group's
 * active-button delegate and the language event. Recalculate repositions and resizes the group,
 * then hands layout to the base class.
 */
using Aldavo.Common;

namespace JalroTor
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Aldavo.Common.Queueing;

    public class NavigationSkinButtonGroup : SkinButtonGroup
    {
        public SkinCheckButton m_home;
        public SkinCheckButton m_catalogs;
        public SkinCheckButton m_quides;
        public SkinCheckButton m_myDownloads;
        public SkinCheckButton m_myNokia;

        public NavigationSkinButtonGroup(SkinPanel parent)
            : base(parent)
        {
            // Redraw on every resize. The skin is transparent and saves nothing behind it, so it
            // has to repaint over the parent each time.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(false); ;
            m_parent = parent;
            this.Name = "";
            this.BorderStyle = BorderStyle.None;
            this.Visible = true;
        }


        /// <summary>
        /// Assumes Initialize has already created all five buttons. Otherwise each assignment
        /// dereferences a null field.
        /// </summary>
        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_home.Text = localizer.GetString("Panel.Home");
            m_catalogs.Text = localizer.GetString("Panel.Catalogs");
            m_quides.Text = localizer.GetString("Panel.GuidesManuals");
            m_myDownloads.Text = localizer.GetString("Panel.MyDownloads");
            m_myNokia.Text = localizer.GetString("Panel.MyNokia");
        }

        /// <summary>
        /// Unhooks the language callback that Initialize subscribed, so the provider stops calling
        /// into a collected group.
        /// </summary>
        ~NavigationSkinButtonGroup()
        {
            m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
        }

        /// <summary>
        /// Button heights come from each created button, so every button is placed directly below
        /// the previous one. The first sits at the client origin and the next at that origin plus
        /// the first's height.
        /// </summary>
        public override AldavoError Initialize()
        {
            int x, y, width, pad;
            AldavoError status = AldavoError.ALDAVO_ERROR_OK;

            //add callback to know about active button changes
            this.activeButtonChangedDelegate += new ActiveButtonChangedEvent(this.ActiveButtonChanged);
            //set the dimensions
            pad = 43;
            x = this.ClientRectangle.X;
            y = this.ClientRectangle.Y;
            width = m_parent.Width;
            m_buttonCount = 0;
            m_home = new SkinCheckButton((SkinPanel)this, "Home", x, y, width, pad, ButtonId.EHome);
            // Home starts in the pushed state, making it the initially selected panel.
            m_home.SetObjectState(ObjectState.EPushed);
            y += m_home.Height;
            m_catalogs = new SkinCheckButton((SkinPanel)this, "Catalogs", x, y, width, pad, ButtonId.ECatalogs);
            y += m_catalogs.Height;
            m_quides = new SkinCheckButton((SkinPanel)this, "Guides & Manuals", x, y, width, pad, ButtonId.EGuidesManuals);
            y += m_quides.Height;
            m_myDownloads = new SkinCheckButton((SkinPanel)this, "My Downloads", x, y, width, pad, ButtonId.EMyDownloads);
            y += m_myDownloads.Height;
            m_myNokia = new SkinCheckButton((SkinPanel)this, "My Nokia", x, y, width, pad, ButtonId.EMyNokia);

            // Widens the group when the buttons came out wider than it. Only Home is checked, on
            // the basis that all buttons share the same width argument.
            if (m_home.Width > this.Width)
                this.Width = m_home.Width;

            // Subscribe first, then apply the current language immediately, so captions are right
            // even before any language change fires.
            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            AddButton(m_home);
            AddButton(m_catalogs);
            AddButton(m_quides);
            AddButton(m_myDownloads);
            AddButton(m_myNokia);

            return status;
        }

        /// <summary>
        /// Shifts the group 2 pixels right and matches its width to its own client width. Its
        /// height never drops below the skin's begin bitmap. Placement applies only when a main
        /// form is found; the base recalculation runs either way.
        /// </summary>
        public override AldavoError Recalculate()
        {
            AldavoError status = AldavoError.ALDAVO_ERROR_OK;
            int x, y, width, pad;
            pad = 2;
            MainForm m = GetMainForm();
            if (m != null)
            {
                width = m.NavigationPanel.Width;
                pad = m.SkinMenu.Height;
                if (m.StatusPanel.Visible)
                    pad = m.StatusPanel.Height;
                x = this.ClientRectangle.Location.X + 2;
                y = this.ClientRectangle.Location.Y;
                width = this.ClientRectangle.Width;
                if (this.Height < m_parent.SkinOptions.BeginBitmap.Height)
                {
                    this.Height = m_parent.SkinOptions.BeginBitmap.Height;
                }
                this.Location = new Point(x, y);
                this.Width = width;
            }

            base.Recalculate();
            return status;
        }

        //helper methods
        public override MainForm GetMainForm()
        {
            return m_parent.GetMainForm();
        }


        //callback handlers
        public override AldavoError ActiveButtonChanged(Object sender, ButtonId id)
        {
            AldavoError status = AldavoError.ALDAVO_ERROR_OK;

            // Clears the pushed state of the other buttons before the new one is pushed.
            ResetObjectStates(sender, id);

            // Looks the button up by control name equal to the enum name, so each button's Name
            // must match its ButtonId text. Only check buttons are pushed and forwarded to the
            // main form.
            if (this.Controls[id.ToString()].GetType().Name == "SkinCheckButton")
            {
                SkinCheckButton SkinChk = (SkinCheckButton)this.Controls[id.ToString()];
                SkinChk.SetObjectState(ObjectState.EPushed);
                GetMainForm().ActivePanelChanged(id);
            }
            UpdateButtons();

            return status;
        }

        void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

    }//class end
}
