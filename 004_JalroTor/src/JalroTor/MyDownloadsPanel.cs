using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;


using Aldavo.Common;

using Aldavo.Common.Queueing;


namespace JalroTor
{
    public class MyDownloadsPanel : SkinPanel
    {
        #region Variables
        private MyDownloadsSubPanel m_downloadsSubPanel;
        #endregion Variables

        #region Constructors
        public MyDownloadsPanel(MainForm parent)
            : base(parent)
        {
            m_parent = parent;
            InitializeMembers();
        }
        #endregion Constructors

        #region Functions
        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.ENoError;

            // Create MyDownloads SubPanel
            m_downloadsSubPanel = new MyDownloadsSubPanel(this);

            m_downloadsSubPanel.Initialize();

            // Define layout
            Controls.Add(m_downloadsSubPanel);

            return err;
        }
        protected override void InitializeMembers()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);

            Name = "MyDownloadsPanel";
    
            AutoScroll = false;

            m_skinOptions.SetSaveBehind(true);

            m_skinOptions.SetTransparent(false);
            m_skinOptions.EnableGradient("COLOR4000", "COLOR4001");


            Visible = true;
        }

        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.ENoError;

            // Dont set position if panel is not visible
            if (!this.Visible)
            {
                return err;
            }

            MainForm Form = this.GetMainForm();

            if (Form != null)
            {
                int widht = Form.NotificationsPanel.Height;
                int height = Form.SkinMenu.Height;
                int DevicePanelWidth = Form.DevicePanel.Width;

                int statusBarHeight = 0;
                if (Form.StatusPanel.Visible)
                {
                    statusBarHeight = Form.StatusPanel.Height;
                }


                int x = ClientRectangle.Location.X + DevicePanelWidth;
                int y = ClientRectangle.Location.Y + height;

                int z = Form.ClientRectangle.Width - x;
                int f = Form.ClientRectangle.Height - y - widht - statusBarHeight;

                Location = new Point(x, y);
                Width = z;
                Height = f;

                VerticalScroll.Visible = false;

                // Recalculate MyDownloadsMiniView
                if (m_downloadsSubPanel != null)
                {
                    m_downloadsSubPanel.Recalculate();
                }

            }


            return err;
        }

        #endregion Functions

        #region Properties
        public MyDownloadsSubPanel MyDownloadsSubPanel
        {
            get { return m_downloadsSubPanel; }
            set { m_downloadsSubPanel = value; }
        }
        #endregion Properties

        #region Overrided Events
        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }


        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {

            switch (m.Msg)
            {
                case Win32API.WM_ERASEBKGND:
                    if (SkinOptions.SkinningMode != SKINNINGMODE.EDefault)
                    {
                        m = new Message();
                        m.Msg = Win32API.WM_ERASEBKGND;
                    }
                    else
                    {
                        base.WndProc(ref m);
                        return;
                    }
                    break;
                case Win32API.WM_PAINT:

                    if (SkinOptions.SkinningMode != SKINNINGMODE.EDefault)
                    {
                        SkinRenderer.RenderClient(this, ref m);

                        // Did not send this command to default wndproc
                        m = new Message();
                        m.HWnd = Handle;
                        m.Msg = Win32API.WM_PAINT;
                    }
                    else
                    {
                        base.WndProc(ref m);
                        return;
                    }

                    break;


                case Win32API.WM_MOUSEWHEEL:
                    // Supress drawing while scrolling is going on
                    Win32API.SetRedraw(Handle, 0);
                    base.WndProc(ref m);
                    Win32API.SetRedraw(Handle, 1);

                    m.Result = new IntPtr(0);

                    // Invalidate client
                    Invalidate(true);

                    Update();
                    return;


                case Win32API.WM_HSCROLL:
                    {
                        // Supress drawing while scrolling is going on
                        Win32API.SetRedraw(Handle, 0);
                        base.WndProc(ref m);
                        Win32API.SetRedraw(Handle, 1);

                        m.Result = new IntPtr(0);

                        // Invalidate client
                        Invalidate(true);

                        // Update if required
                        if ((m.WParam.ToInt32() != Win32API.SB_LINEUP) &&
                            (m.WParam.ToInt32() != Win32API.SB_LINEDOWN))
                        {
                            Update();
                        }

                    }
                    return;


                case Win32API.WM_VSCROLL:
                    {
                        // Supress drawing while scrolling is going on
                        // Sometimes  WM_ERASEBKGND is posted into queue after enabling redraw
                        // what causes region to paint and on incorrect position

                        Win32API.SetRedraw(Handle, 0);
                        base.WndProc(ref m);
                        Win32API.SetRedraw(Handle, 1);

                        m.Result = new IntPtr(0);

                        // Invalidate client
                        Invalidate(true);

                        // Update if required
                        if ((m.WParam.ToInt32() != Win32API.SB_LINEUP) &&
                            (m.WParam.ToInt32() != Win32API.SB_LINEDOWN))
                        {
                            Update();
                        }
                    }
                    return;

                default:
                    break;
            }

            base.WndProc(ref m);
        }
        #endregion Overrided Events
    }
}
