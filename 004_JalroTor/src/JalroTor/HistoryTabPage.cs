using System.Windows.Forms;
using System.Drawing;
using JalroTor;
using Common;
using Aldavo.Common;

namespace JalroTor
{
    public class HistoryTabPage : SkinPanel
    {
        // parent panel
        public MyDownloadsSubPanel m_parent = null;

        private HistoryListView m_historyListView = null;

        public HistoryTabPage(MyDownloadsSubPanel parent)
            : base(parent.GetMainForm())
        {
            m_parent = parent;
            
            Dock = DockStyle.None;

            m_skinOptions.SetSaveBehind(false);
            m_skinOptions.SetTransparent(true);
            SkinOptions.EnableGradient("COLOR4002", "COLOR4003");
            SkinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            SkinOptions.GradientType = GradientType.ELinearTwoColors;
            SkinOptions.SetFontColor("COLOR5001");

            Visible = false;
        }

        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.EOk;

            Text = "History";

            m_historyListView = new HistoryListView(this);
            m_historyListView.Initialize();

            Controls.Add(m_historyListView);

            return err;
        }


        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        public override Bitmap GetBehind()
        {
            if (BackgroundImage != null)
            {
                return (Bitmap)BackgroundImage;
            }

            return m_parent.GetBehind();
        }


        #region UI Update methods

        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.EOk;

            if (!this.Visible)
            {
                return err;
            }

            if (m_parent != null)
            {
                Rectangle parentRect = m_parent.ClientRectangle;

                // get parent ClientRectangle
                int x = m_parent.ClientRectangle.Left;
                int y = m_parent.ClientRectangle.Top + m_parent.SkinOptions.HeaderHeight;
                int width = m_parent.ClientRectangle.Width;
                int height = m_parent.ClientRectangle.Height - m_parent.SkinOptions.HeaderHeight; ;

                Location = new Point(x, y);

                Width = width;
                Height = height;

                if (m_historyListView != null)
                {
                    m_historyListView.Recalculate();
                }
            }

            base.Recalculate();

            return err;
        }

        #endregion

#region Utility used methods

        public HistoryListView HistoryListView
        {
            get { return m_historyListView; }
            set { m_historyListView = value; }
        }

#endregion

    }

}
