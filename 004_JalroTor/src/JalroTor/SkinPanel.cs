using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Microsoft.Win32;
using System.ComponentModel;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using Aldavo.Common.Queueing;

namespace JalroTor
{
    public abstract class SkinPanel : Panel
    {

        public event VirtualPositionChanged VirtualPositionChangedEvent;
        public event VirtualSizeChanged VirtualSizeChangedEvent;

        protected int m_virtualX;
        protected int m_virtualY;

        protected bool m_bIsVirtualScrollingUsed = false;

        private bool m_disposed;

        public int VirtualX
        {
            get { return m_virtualX; }
            set { m_virtualX = value; }
        }

        public int VirtualY
        {
            get { return m_virtualY; }
            set { m_virtualY = value; }
        }

        public bool IsVirtualScrollingUsed
        {
            get { return m_bIsVirtualScrollingUsed; }
            set { m_bIsVirtualScrollingUsed = value; }
        }

        // Parent Form
        protected SkinForm m_parent;

        protected SkinObject m_skinOptions;

        // Header of the panel
        protected SkinPanelHeader m_panelHeader;


        // BigSkinPanelStatusBar
        protected BigSkinPanelStatusBar m_statusBar;

        protected VScrollBar m_verScroll;
        protected HScrollBar m_horScroll;

        protected int m_vScrollPosY;
        protected int m_hScrollPosX;

        protected int m_borderWidht;

        protected ToolTip m_toolTip = null;

        protected BackgroundWorker m_backgroundWorker;
        protected BackgroundWorker m_backgroundWorker2;

        public SkinPanel(MainForm parent)
            : base()
        {
            AutoScroll = false;
            m_parent = parent;
            BorderStyle = BorderStyle.None;

            Control.CheckForIllegalCrossThreadCalls = false;


            // Assign own drawing logic to SkinForm
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            m_backgroundWorker = new BackgroundWorker();

            m_backgroundWorker2 = new BackgroundWorker();

            m_skinOptions = new SkinObject(parent, this);

            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(false);

            m_skinOptions.IsSolidColorUsed = false;
            m_skinOptions.IsParentFilled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                try
                {
                    m_disposed = true;
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }


        public void FireVirtualPositionChangedEvent(int virtualX, int virtualY)
        {
            if (VirtualPositionChangedEvent != null)
            {
                VirtualPositionChangedEvent(virtualX, virtualY);
            }

        }

        public void FireVirtualSizeChangedEvent(int virtualWidth, int virtualHeight)
        {
            if (VirtualSizeChangedEvent != null)
            {
                VirtualSizeChangedEvent(this, virtualWidth, virtualHeight);
            }

        }

        public virtual Aldavo.Common.AldavoError Recalculate()
        {
            Aldavo.Common.AldavoError err = Aldavo.Common.AldavoError.ENoError;

            if (m_panelHeader != null)
            {
                m_panelHeader.Recalculate();
            }

            if (m_statusBar != null)
            {
                m_statusBar.Recalculate();
            }

            return err;
        }

        public virtual Aldavo.Common.AldavoError ActiveButtonChanged(Object sender, ButtonId id)
        {
            return Aldavo.Common.AldavoError.ENoError;
        }

        public virtual Aldavo.Common.AldavoError Recalculate(int x, int y, int width, int height)
        {
            return Aldavo.Common.AldavoError.ENotImplemented;
        }

        public virtual Aldavo.Common.AldavoError Initialize()
        {
            return Aldavo.Common.AldavoError.ENotImplemented;
        }

        public virtual Aldavo.Common.AldavoError InitializeSkin()
        {
            return Aldavo.Common.AldavoError.ENotImplemented;
        }

        public virtual Aldavo.Common.AldavoError LoadBackGround()
        {
            return Aldavo.Common.AldavoError.ENotImplemented;
        }

        public virtual Aldavo.Common.AldavoError LoadBackGround(string filename)
        {
            return Aldavo.Common.AldavoError.ENotImplemented;
        }

        // Load body background
        public virtual Aldavo.Common.AldavoError LoadBackGround(string id_top, string id_middle, string id_bottom)
        {
            return Aldavo.Common.AldavoError.ENotImplemented;
        }

        public virtual MainForm GetMainForm()
        {
            return m_skinOptions.MainForm;
        }

        public virtual Bitmap GetBehind()
        {
            if (BackgroundImage != null)
            {
                return (Bitmap)BackgroundImage;
            }
            return m_parent.GetBehind();
        }

        public virtual void SetScrollBars()
        {

        }

        public virtual void SetScrollBars(SizeF size)
        {

        }

        // TooltipText
        public virtual void SetTooltip(string toolTipText)
        {
            // Emtpy string must also set tooltip into empty

            if (m_toolTip == null)
            {
                m_toolTip = new ToolTip();
                m_toolTip.IsBalloon = true;
                m_toolTip.ReshowDelay = 0;
                m_toolTip.AutoPopDelay = 60000;
                m_toolTip.InitialDelay = 1000;
                m_toolTip.ShowAlways = true;
            }

            // Set tooltip into the button
            m_toolTip.SetToolTip(this, toolTipText);

        }


        // Override this function to perform item initialization
        protected virtual void InitializeMembers()
        {
            return;
        }



        public abstract Bitmap GetParentBehind();

        #region Command Methods

        public SkinObject SkinOptions
        {
            get { return m_skinOptions; }
        }

        public SkinPanelHeader PanelHeader
        {
            get { return m_panelHeader; }
        }

        public void SendCommand(ECommandNumber cmd, object object1, object object2)
        {
            global::Common.CommandItem cmditem = new global::Common.CommandItem(cmd);
            cmditem.Object = object1;
            cmditem.Object2 = object2;

            this.GetMainForm().EnqueueCommand(cmditem);
        }




        #endregion

        #region Overrided Events

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Supress drawing
            Win32API.SetRedraw(Handle, 0);
            base.OnMouseWheel(e);
            Win32API.SetRedraw(Handle, 1);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (m_toolTip != null)
            {
                m_toolTip.Active = false;
            }
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);

            if (m_toolTip != null)
            {
                m_toolTip.Active = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (m_toolTip != null)
            {
                m_toolTip.Active = true;
            }

        }

        // Avoid drawing background image
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {

        }


        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case Win32API.WM_PAINT:

                    if (SkinOptions.SkinningMode != SKINNINGMODE.EDefault)
                    {
                        SkinRenderer.RenderClient(this, ref m);

                        // Did not send this command to default wndproc
                        m = new Message();
                        m.HWnd = Handle;
                        m.Msg = Win32API.WM_PAINT;
                        m.Result = new IntPtr(0);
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
                    Invalidate(ClientRectangle, true);

                    Update();
                    return;


                case Win32API.WM_HSCROLL:
                    Win32API.SetRedraw(Handle, 0);
                    base.WndProc(ref m);
                    Win32API.SetRedraw(Handle, 1);

                    m.Result = new IntPtr(0);

                    // Invalidate client
                    Invalidate(ClientRectangle, true);

                    // Update if required
                    if (m.WParam.ToInt32() != Win32API.SB_LINEUP)
                    {
                        if (m.WParam.ToInt32() != Win32API.SB_LINEDOWN)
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
                        Invalidate(ClientRectangle, true);

                        // Update if required
                        if (m.WParam.ToInt32() != Win32API.SB_LINEUP)
                        {
                            if (m.WParam.ToInt32() != Win32API.SB_LINEDOWN)
                            {
                                Update();
                            }  
                        }				
                    }
                    return;


                case Win32API.WM_MEASUREITEM:
                    // Get measureitem structure
                    Win32API.MEASUREITEMSTRUCT Item = (Win32API.MEASUREITEMSTRUCT)System.Runtime.InteropServices.Marshal.PtrToStructure(m.LParam,
                                                                                                                                        typeof(Win32API.MEASUREITEMSTRUCT));


                    break;
                case 1024:      // WM_USER
                    if (m.WParam.Equals(new IntPtr(532)))
                    {
                        Recalculate();
                        Invalidate(true);
                        Update();
                    }
                    break;
                default:
                    break;
            }


            base.WndProc(ref m);
        }


        #endregion




    }
}
