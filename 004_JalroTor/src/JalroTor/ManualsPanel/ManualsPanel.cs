using System;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;

namespace JalroTor.ManualsPanel
{
    /// <summary>
    /// Main panel of the Guides &amp; Manuals screen; hosts the ManualsSubPanel.
    /// </summary>
    public class ManualsPanel : SkinPanel
    {
        #region Variables
        private ManualsSubPanel m_manualsSubPanel;
        #endregion Variables

        #region Constructors
        public ManualsPanel(MainForm parent)
            : base(parent)
        {
            Name = "ManualsPanel";
            m_parent = parent;

            AutoScroll = false;

            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            m_skinOptions.EnableGradient("COLOR4000", "COLOR4001");

            Visible = false;
        }
        #endregion Constructors

        #region Functions
        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.OK;

            m_manualsSubPanel = new ManualsSubPanel(this);
            m_manualsSubPanel.Initialize();

            Controls.Add(m_manualsSubPanel);

            return err;
        }

        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.OK;

            MainForm parent = GetMainForm();

            if (parent != null)
            {
                int top = parent.NotificationsPanel.Height;

                int menuTop = parent.SkinMenu.Height;
                int menuLeft = parent.DevicePanel.Width;
                int bottomPanelHeight = 0;

                if (parent.StatusPanel.Visible)
                {
                    bottomPanelHeight = parent.StatusPanel.Height;
                }

                int left = ClientRectangle.Location.X + menuLeft;
                int topMenu = ClientRectangle.Location.Y + menuTop;

                int width = parent.ClientRectangle.Width - left;
                int height = parent.ClientRectangle.Height - topMenu - top - bottomPanelHeight;

                Location = new Point(left, topMenu);
                Width = width;
                Height = height;

                if (m_manualsSubPanel != null)
                {
                    m_manualsSubPanel.Recalculate();
                }
            }

            return err;
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }
        #endregion Functions
    }
}
