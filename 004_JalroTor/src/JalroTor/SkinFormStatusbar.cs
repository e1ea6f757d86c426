/*
 * Draws the main form's status bar: a tiled three-piece background along the bottom edge, a resize
 * grip in the bottom-right corner, and an online indicator icon with a status text at the left.
 * Initialize creates and places the children. Recalculate keeps the bar anchored to the bottom of
 * the main form at full width and moves the children again. SetOnlineStatus switches the icon
 * state and the localized text, and records the flag that IsOnline returns.
 */
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
namespace JalroTor
{
    /// <summary>
    /// SkinFormStatusbar is SkinPanel that is drawn at the bottom of a SkinForm.
    /// 
    /// </summary>
    public class SkinFormStatusbar : SkinPanelStatusbar
    {
        private LocalizationProvider localizer;
        // Window size changing marker
        private SkinForm m_parent;
        private SkinIconButton m_sizer;
        // Connection showing marker
        private SkinIconButton m_onlineIcon; //Dot
        private SkinTextPanel m_onlineText;
        private bool m_bOnline;

        public SkinFormStatusbar(MainForm parent)
            : base(parent)
        {
            this.BorderStyle = BorderStyle.None;
            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(true);
            m_parent = parent;
            // The localizer is captured once here, whereas SetOnlineStatus reads the language from
            // the main form each time it runs.
            localizer = parent.Lang;
        }

        #region SkinPanelStatusbar members
        public override AldavoError Initialize()
        {
            AldavoError retVal = AldavoError.ENoError;

            this.SkinOptions.DrawMode = DrawMode.ETile;
            m_skinOptions.SetBitmapIds("PNG1022", "PNG1023", "PNG1024");
            m_skinOptions.FireSkinChanged();
            // The bar's height follows the begin bitmap once the skin change has been fired.
            this.Height = m_skinOptions.BeginBitmap.Height;


            //sizer to resize the mainform
            m_sizer = new SkinIconButton(this, ButtonId.ESizer);
            m_sizer.SkinOptions.DrawMode = DrawMode.ENormal;
            // The sizer uses the same bitmap for all four states, so it looks the same whether
            // enabled, focused, disabled or clicked.
            string[] stateNames = new string[4];
            stateNames[0] = "PNG9077";
            stateNames[1] = "PNG9077";
            stateNames[2] = "PNG9077";
            stateNames[3] = "PNG9077";
            m_sizer.SkinOptions.EnableMultistate(stateNames);
            m_sizer.SkinOptions.FireSkinChanged();



            //connection panel
            //connection panel->icons
            m_onlineIcon = new SkinIconButton(this, ButtonId.EOnlineIcon);
            m_onlineIcon.SkinOptions.DrawMode = DrawMode.ENormal;
            string[] iconStateNames = new string[4];
            // Only the clicked state uses a different bitmap from the other three.
            iconStateNames[0] = "PNG10000";//Enabled
            iconStateNames[1] = "PNG10000";//Focused
            iconStateNames[2] = "PNG10000";//disabled
            iconStateNames[3] = "PNG10001";//Clicked
            m_onlineIcon.SkinOptions.EnableMultistate(iconStateNames);
            m_onlineIcon.SkinOptions.FireSkinChanged();
            
            m_onlineText = new SkinTextPanel(this, "OFFLINE", 8);
            // The placeholder text is replaced by the localized offline text right away. The bar
            // therefore starts out showing offline, matching m_bOnline's default of false.
            m_onlineText.Text = localizer.GetString("ConnectionStatus.Offline");
            m_onlineText.SkinOptions.SetFontColor("COLOR1008");
            m_onlineText.TextHorizontalAlignement = StringAlignment.Near;
            m_onlineText.TextVerticalAlignement = System.Drawing.StringAlignment.Center;
            m_onlineIcon.SkinOptions.FireSkinChanged();
            
            //setting the position
            int x = this.ClientRectangle.Right - m_sizer.Width;
            int y = this.ClientRectangle.Bottom - m_sizer.Height;
            m_sizer.SetPosition(x, y);
            this.Controls.Add(m_sizer);


            x = this.ClientRectangle.Left;
            y = this.ClientRectangle.Bottom - m_onlineIcon.Height;
            m_onlineIcon.SetPosition(x, y);
            this.Controls.Add(m_onlineIcon);

            // The text starts at the icon's right edge and may use the bar's full client size for
            // its layout.
            int startX = m_onlineIcon.Right;
            int startY = y;
            m_onlineText.Recalculate(startX, startY, this.ClientRectangle.Width, this.ClientRectangle.Height);
            this.Controls.Add(m_onlineText);


            return retVal;
        }


        public override AldavoError Recalculate()
        {
            AldavoError retVal = AldavoError.ENoError;
            MainForm mainForm = this.GetMainForm();

            int navigationPanelWidth = mainForm.NavigationPanel.Width;

            int x = this.ClientRectangle.Location.X;
            // Placing the bar at the main form's bottom minus its own height keeps it anchored
            // when the form is resized. Its width always matches the form's full client width.
            int y = mainForm.ClientRectangle.Bottom - Height;
            int width = mainForm.ClientRectangle.Width;
            this.Location = new Point(x, y);
            this.Width = width;
            //WINDOW RESIZING
            if (m_sizer != null)
            {
                x = this.ClientRectangle.Right - m_sizer.Width;
                y = this.ClientRectangle.Bottom - m_sizer.Height;
                m_sizer.SetPosition(x, y);
            }

            //CONNECTION LABELS
            if (m_onlineIcon != null)
            {
                x = this.ClientRectangle.Left;
                y = this.ClientRectangle.Bottom - m_onlineIcon.Height;
                m_onlineIcon.SetPosition(x, y);

            }
            if (m_onlineText != null)
            {
                int startX = m_onlineIcon.Right;
                int startY = this.ClientRectangle.Top;
                m_onlineText.Recalculate(startX, startY, this.ClientRectangle.Width, this.ClientRectangle.Height);
            }
            return retVal;
        }

        /// <summary>
        /// Loads the three background pieces by fixed ids and sizes the bar to the left piece's
        /// height.
        /// </summary>
        public override AldavoError LoadBackGround()
        {
            AldavoError retVal = AldavoError.ENoError;

            m_statusBarLeft = m_parent.SkinLoader.GetBitmap("PNG1022");
            m_statusBarMiddle = m_parent.SkinLoader.GetBitmap("PNG1023");
            m_statusBarRight = m_parent.SkinLoader.GetBitmap("PNG1024");

            this.Height = m_statusBarLeft.Height;

            return retVal;
        }

        public override AldavoError LoadBackGround(string id)
        {
            // A single bitmap id is not supported: this overload loads nothing and reports
            // ESomethingWrong.
            return AldavoError.ESomethingWrong;
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        /// <summary>
        /// Unlike the parameterless overload, this one leaves the bar's height unchanged.
        /// </summary>
        public override AldavoError LoadBackGround(string id_left, string id_middle, string id_right)
        {
            AldavoError retVal = AldavoError.ENoError;
            m_statusBarLeft = GetMainForm().SkinLoader.GetBitmap(id_left);
            m_statusBarMiddle = GetMainForm().SkinLoader.GetBitmap(id_middle);
            m_statusBarRight = GetMainForm().SkinLoader.GetBitmap(id_right);

            return retVal;
        }
        #endregion

        #region Members
        public SkinIconButton Sizer
        {
            get { return this.m_sizer; }
        }
        public SkinIconButton OnlineIcon
        {
            get { return this.m_onlineIcon; }
        }
        #endregion

        /// <summary>
        /// Returns false until SetOnlineStatus is first called.
        /// </summary>
        public bool IsOnline()
        {
            return m_bOnline;
        }

        /// <summary>
        /// Online puts the icon into the dimmed state, and offline returns it to normal. The
        /// localized string is what ends up shown. Invalidate plus Update repaint the text
        /// immediately.
        /// </summary>
        public void SetOnlineStatus(bool status)
        {
            m_bOnline = status;
            if (m_bOnline)
            {
                m_onlineIcon.SetObjectState(ObjectState.EDimmed);
                m_onlineText.Text = @"Service ONLINE";
                m_onlineText.Text = m_skinOptions.MainForm.Lang.GetString("ConnectionStatus.Online");
            }
            else
            {
                m_onlineIcon.SetObjectState(ObjectState.ENormal);
                m_onlineText.Text = @"Service OFFLINE";
                m_onlineText.Text = m_skinOptions.MainForm.Lang.GetString("ConnectionStatus.Offline"); 
            }
            m_onlineText.Invalidate();
            m_onlineText.Update();
        }
    }
}
