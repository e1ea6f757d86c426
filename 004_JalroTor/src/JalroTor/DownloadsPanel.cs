using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Aldavo.Common;

using Common;

namespace JalroTor
{
	public class DownloadsPanel : SkinPanel
    {
        private DownloadsItemList m_DownloadsListView;
        private MainForm mf;
        private ThinSkinPanelHeader m_header;

        public DownloadsPanel(MainForm parent) : base(parent)
		{
			AutoScroll = false;
			Name = "DownloadsPanel";
			BorderStyle = BorderStyle.Fixed3D;
			mf = parent;
            
            SkinOptions.SetTransparent(false);
			SkinOptions.SetSaveBehind(true);
			SkinOptions.EnableGradient("COLOR11000", "COLOR11001");
			SkinOptions.GradientType = GradientType.ELinearTwoColors;
       		m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
        }

        public DownloadsPanel(MainForm parent, int x, int y, int width, int height) : base(parent)
        {
            AutoScroll = false;
            SkinOptions.IsTransparent = true;
            mf = parent;
            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
        }

        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_header.Text = localizer.GetString("DownloadsPanel.Header");
        }

        public override AldavoError Initialize()
        {
            AldavoError ret = AldavoError.NCDERROR_OK;
            m_DownloadsListView = new DownloadsItemList(this, ClientRectangle.Left, ClientRectangle.Top, 300, ClientRectangle.Height);
            m_DownloadsListView.Initialize();
            Controls.Add(m_DownloadsListView);

			// Create the title for this panel
			m_header = new ThinSkinPanelHeader(this,"");
            m_header.SkinOptions.SetFontColor("COLOR4007");
			m_header.SkinOptions.SetTransparent(true); 
			m_header.SkinOptions.SetSaveBehind(false);
			m_header.SkinOptions.TextAdjustementHorizontal = 2;
			m_header.SkinOptions.TextAdjustementVertical = 2;
			m_header.Height = 19;
		    m_skinOptions.HeaderHeight = m_header.Height;
		    m_header.Text = m_skinOptions.MainForm.Lang.GetString("DownloadsPanel.Header");
			Controls.Add(m_header);

            return ret;
        }

        public override AldavoError Recalculate()
        {
            AldavoError ret = AldavoError.NCDERROR_OK;

            MainForm parent = GetMainForm();
            int naviWidth = parent.NavigationPanel.Width;
            int notiWidth = parent.NotificationsPanel.Width;
            int skinMenuHeight = parent.SkinMenu.Height;
            int statusHeight = 0;
            if(parent.StatusPanel.Visible)
                statusHeight = parent.StatusPanel.Height;

            int x = this.ClientRectangle.Location.X+naviWidth+notiWidth;
            int y = parent.ClientRectangle.Bottom-statusHeight-100;
            int width = parent.ClientRectangle.Width-x;
            int height = parent.ClientRectangle.Height-y-statusHeight;

            Location = new Point(x, y);
            Width = width;
            Height = height;

            if (m_DownloadsListView != null)   
            {
                m_DownloadsListView.Recalculate();
            }

            return ret;
        }

		public override Bitmap GetBehind()
		{
            if (this.BackgroundImage != null)
            {
                return (Bitmap)BackgroundImage;
            }
            return mf.GetBehind();
        }

        public override Bitmap GetParentBehind()
		{
			return mf.GetBehind();
        }
    }
}
