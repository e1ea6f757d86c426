using System.Text;
using System.Windows.Forms;
using System.Drawing;
using JalroTor;
using Common;

using Aldavo.Common;

namespace JalroTor
{
    public class CatalogsMyFavouritesSubPanel : SkinPanel
    {
        // parent panel
        public CatalogsPanel m_parent = null;

        private CatalogsMyFavouritesList m_list = null;

        #region Public & protected Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public CatalogsMyFavouritesSubPanel(CatalogsPanel parent)
            : base(parent.GetMainForm())
        {
            m_parent = parent;

            BorderStyle = BorderStyle.None;

            this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
            Dock = DockStyle.None;

            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor("COLOR5001");
            m_skinOptions.FireSkinChanged();

            Visible = false;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~CatalogsMyFavouritesSubPanel()
        {
            m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
        }

        #region Update methods

        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.EOk;

            m_panelHeader = new ThinSkinPanelHeader(this, "My Favourites");
            m_panelHeader.Initialize();
            m_panelHeader.SkinOptions.SetFontColor("COLOR5000");

            m_skinOptions.HeaderHeight = m_panelHeader.Height;
            Controls.Add((Control)m_panelHeader);

            m_skinOptions.TopMarginal = 16;
            m_skinOptions.LeftMarginal = 16;
            m_skinOptions.RightMarginal = 16;
            m_skinOptions.BottomMarginal = 16;

            // Favourites content area
            m_list = new CatalogsMyFavouritesList(this);
            m_list.Initialize();
            Controls.Add((Control)m_list);

            // register to localization notification
            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            // update localization
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            return err;
        }

        /// <summary>
        /// Notification of language change
        /// </summary>
        /// <param name="localizer"></param>
        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        ///<summary>
        /// Updates UI localozations
        ///</summary>
        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_panelHeader.Text = localizer.GetString("CatalogsPanel.Favourites.Header");
        }

        /// <summary>
        /// Recalculates subpanel dimensions after main form changed
        /// </summary>
        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.EOk;

            SkinForm mainForm = GetMainForm();
            if (mainForm != null && m_parent != null)
            {

                CatalogsPanel panel = (CatalogsPanel)m_parent;
                Rectangle rect = panel.ClientRectangle;

                int x = panel.CatalogsTreeSubPanel.Right + SkinOptions.LeftMarginal;
                int width= rect.Width - x - SkinOptions.RightMarginal;
                int height = ((rect.Height - 32)/2) - 8;
                int y = rect.Bottom - height - SkinOptions.BottomMarginal;

                Location = new Point(x, y);
                Width = width;
                Height = height;

                if (m_list != null)
                {
                    m_list.Recalculate();
                }

                base.Recalculate();
            }

            return err;
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        #endregion
#endregion
    }

}
