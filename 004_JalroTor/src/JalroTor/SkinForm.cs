using System;
using Aldavo.Common;
using System.Windows.Forms;

using System.Drawing;
using System.ComponentModel;
using System.Security.Permissions;

namespace JalroTor
{
    /// <summary>
    /// Base UI form class.
    /// </summary>
    public class SkinForm : Form
    {

        #region Delegate declaration
        /// <summary>
        /// Declaration of callback function for form closing
        /// </summary>
        public delegate void IsClosingEventHandler();
        #endregion
        
        #region Member variable declaration
        /// <summary>
        /// Window messages handled by the form
        /// </summary>
        private const int WM_SIZE = 0x0005;
        private const int WM_ACTIVATE = 0x0006;
        private const int WM_ACTIVATEAPP = 0x001C;
        private const int WM_NCHITTEST = 0x0084;
        private const int WM_NCPAINT = 0x0085;
        private const int WM_NCACTIVATE = 0x0086;
        private const int WM_NCMOUSEMOVE = 0x00A0;
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int WM_NCLBUTTONUP = 0x00A2;
        private const int WM_NCLBUTTONDBLCLK = 0x00A3;
        private const int WM_NCUAHDRAWCAPTION = 0x00AE;
        private const int WM_CAPTURECHANGED = 0x0215;

        /// <summary>
        /// Hit test values used for system buttons
        /// </summary>
        private const int HTSYSMENU = 3;
        private const int HTMINBUTTON = 8;
        private const int HTMAXBUTTON = 9;
        private const int HTCLOSE = 20;
        private const int HTRESTORE = 22;

        /// <summary>
        /// System metrics indices
        /// </summary>
        private const int SM_CYCAPTION = 4;
        private const int SM_CYFIXEDFRAME = 8;
        private const int SM_CYSIZEFRAME = 33;
        private const int SM_CXMINIMIZED = 57;
        private const int SM_CYMINIMIZED = 58;

        /// <summary>
        /// Descriptor for the form skinning mode
        /// </summary>
        private readonly SKINNINGMODE m_skinOptions = SKINNINGMODE.ESkinned;
        
        /// <summary>
        /// Form skin bitmap descriptor
        /// </summary>
        private SkinObject m_skinObject;

        /// <summary>
        /// Draws form borders
        /// </summary>
        protected bool m_bDrawBorders = true;

        /// <summary>
        /// Form is a dialog
        /// </summary>
        protected bool m_bIsModal = true;

        /// <summary>
        /// Maximized form width
        /// </summary>
        private int m_maxWidth = 0;

        /// <summary>
        /// Maximized form height
        /// </summary>
        private int m_maxHeight = 0;

        /// <summary>
        /// Minimized form width
        /// </summary>
        private int m_minWidth = 0;
        
        /// <summary>
        /// Minimized form height
        /// </summary>
        private int m_minHeight = 0;

        /// <summary>
        /// Thickness of form caption
        /// </summary>
        private int m_captionHeight = 0;
        
        /// <summary>
        /// Width of window borders
        /// </summary>
        private int m_borderWidth = 0;
        
        /// <summary>
        /// Height of window menu
        /// </summary>
        private int m_menuHeight = 0;
        
        /// <summary>
        /// Width of vertical scrollbar
        /// </summary>
        private int m_verScrollbarWidth = 0;
        
        /// <summary>
        /// Height of horizontal scrollbar
        /// </summary>
        private int m_horScrollbarHeight = 0;

        /// <summary>
        /// Close system button
        /// </summary>
        private SystemButton m_closeBtn;
        
        /// <summary>
        /// Maximize system button
        /// </summary>
        private SystemButton m_maximizeBtn;
        
        /// <summary>
        /// Restore system button
        /// </summary>
        private SystemButton m_restoreBtn;
        
        /// <summary>
        /// Minimize system button
        /// </summary>
        private SystemButton m_minimizeBtn;
        
        /// <summary>
        /// Left border of title bar
        /// </summary>
        private Bitmap m_titleLeft = null;

        /// <summary>
        /// Center of title bar
        /// </summary>
        private Bitmap m_titleMiddle = null;
        
        /// <summary>
        /// Right border of title bar
        /// </summary>
        private Bitmap m_titleRight = null;

        /// <summary>
        /// Solid color used in border drawing
        /// </summary>
        private Color m_borderColor;

        protected bool m_bClosing = false;

        protected SkinLoader m_skinLoader;

        protected SkinFormStatusbar m_statusPanel = null;
        
        protected SkinMenu m_skinMenu = null;

        protected global::Common.IEngine m_engine = null;
        #endregion

        #region Public method declaration
        
        public SkinLoader SkinLoader
        {
            get { return m_skinLoader; }
        }

        public bool DrawBorders
        {
            get { return m_bDrawBorders; }
            set { m_bDrawBorders = value; }
        }
        
        public bool IsModal
        {
            get { return m_bIsModal; }
            set { m_bIsModal = value; }
        }
        
        public SkinFormStatusbar StatusPanel
        {
            get { return m_statusPanel; }
        }

        public SkinMenu SkinMenu
        {
            get { return m_skinMenu; }
        }
        
        public SystemButton CloseBtn
        {
            get {
                return m_closeBtn;
            }
        }

        public SystemButton MaximizeBtn
        {
            get {
                return m_maximizeBtn;
            }
            set {
                m_maximizeBtn = value;
            }
        }

        public SystemButton RestoreBtn
        {
            get {
                return m_restoreBtn;
            }
            set {
                m_restoreBtn = value;
            }
        }

        public SystemButton MinimizeBtn
        {
            get {
                return m_minimizeBtn;
            }
            set {
                m_minimizeBtn = value;
            }
        }
        
        public Bitmap TitleLeft
        { 
            get {
                return m_titleLeft;
            }
            set {
                m_titleLeft = value;
            }
        }

        public Bitmap TitleMiddle
        {
            get {
                return m_titleMiddle;
            }
            set {
                m_titleMiddle = value;
            }
        }

        public Bitmap TitleRight
        {
            get {
                return m_titleRight;
            }
            set {
                m_titleRight = value;
            }
        }

        public Color BorderColor
        {
            get {
                return m_borderColor;
            }
            set {
                m_borderColor = value;
            }
        }

        private IsClosingEventHandler m_isClosingEvent;
        /// <summary>
        /// Raised when the form is set to closing
        /// </summary>
        public event IsClosingEventHandler IsClosingEvent
        {
            add
            {
                m_isClosingEvent += value;
            }
            remove
            {
                m_isClosingEvent -= value;
            }
        }
 
        /// <summary>
        /// Indicates if the form is closing
        /// </summary>
        public bool IsClosing
        {
            get
            {
                return m_bClosing;
            }
            set
            {
                if (value == true)
                {
                    if(m_isClosingEvent != null)
                    {
                        m_isClosingEvent();
                    }    
                }
                m_bClosing = value;
            }
        }

        /// <summary>
        /// Get or set skin object
        /// </summary>
        public SkinObject SkinOptions
        {
            get
            {    
                return m_skinObject;
            }
            set
            {
                m_skinObject = value;
            } 
        }

        public global::Common.IEngine EngineInstance
        {
            get { return m_engine; }
            set { m_engine = value; }
        }
        #endregion



        /// <summary>
        /// Enqueues a command to the engine unless the form is closing
        /// </summary>
        /// <param name="cmdItem">Command to enqueue</param>
        public UInt64 EnqueueCommand(global::Common.CommandItem cmdItem)
        {
            if (m_bClosing == true)
            {
                return 0;
            }
            return EngineInstance.EnqueueCommand(cmdItem);  
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public SkinForm()
        {
            TopLevel = true;
        }   
        
        /// <summary>
        /// Returns height of form caption
        /// </summary>
        /// <returns>Caption height</returns>
        public Int32 GetCaptionHeight()
        {
            return m_captionHeight;
        }
        
        /// <summary>
        /// Returns width of vertical scrollbar
        /// </summary>
        /// <returns>Scrollbar width</returns>
        public Int32 GetVScrollWidth()
        {
            return m_verScrollbarWidth;
        }

        /// <summary>
        /// Returns height of horizontal scrollbar
        /// </summary>
        /// <returns>Scrollbar height</returns>
        public Int32 GetHScrollHeight()
        {
            return m_horScrollbarHeight;
        }
        
        /// <summary>
        /// Returns width of form borders
        /// </summary>
        public Int32 GetBorderWidth()
        {
            return m_borderWidth;
        }
        
        /// <summary>
        /// Returns height of window menu
        /// </summary>
        public Int32 GetMenuHeight()
        {
            return m_menuHeight;
        }

        /// <summary>
        /// Returns height of skin menu
        /// </summary>
        public Int32 GetSkinMenuHeight()
        {
            return m_skinMenu.Height;
        }

       
        /// <summary>
        /// Returns max height
        /// </summary>
        public Int32 GetMaximumHeight()
        {
            return m_maxHeight;
        }


        public AldavoError SetStatusBarVisible(bool visibility)
        {
            m_statusPanel.Visible = visibility;
            return AldavoError.ENoError;
        }


        /// <summary>
        /// Get background picture
        /// </summary>
        /// <returns>Return bitmap image</returns>
        public Bitmap GetBehind()
        {
            return null;
        }
        


        /// <summary>
        /// Returns skinning mode
        /// </summary>
        /// <returns>Skinning mode</returns>
        public SKINNINGMODE GetSkinningMode()
        {
            return m_skinOptions;
        }


        /// <summary>
        /// Initiates animation for changing form size
        /// </summary>
        public AldavoError StartMaximizeRestoreAnimation()
        {
            // Placeholder for maximize restore animation. This can done simply by
            // maximizing form and updating system buttons.

            AldavoError err = AldavoError.ENoError;
            if (WindowState.Equals(FormWindowState.Normal))
            {
                m_restoreBtn.Visible = true;
                m_maximizeBtn.Visible = false;
                WindowState = FormWindowState.Maximized;
            }
            else
            {
                m_restoreBtn.Visible = false;
                m_maximizeBtn.Visible = true;
                WindowState = FormWindowState.Normal;
            }
            UpdateLayout();                
            
            Invalidate();
            Update();
            return err;
        }


        /// <summary>
        /// Update system buttons
        /// </summary>
        public virtual void UpdateLayout()
        {
            UpdateSystemButtons();                      
        }


        #region Member method declaration
        /// <summary>
        /// Initializes form class
        /// </summary>
        /// <param name="engine">Engine instance</param>
        /// <param name="skinLoader">Skin loader</param>
        /// <returns>ALDAVO_NO_ERROR</returns>
        protected virtual AldavoError Initialize(global::Common.IEngine engine, SkinLoader skinLoader)
        {
            // Local variables
            AldavoError err = AldavoError.ENoError;

            m_skinLoader = skinLoader;
            m_engine = engine;            
            
            // Check if resizing happen's via borders
            if(FormBorderStyle.Equals(FormBorderStyle.FixedDialog) == false)
            {
                this.SetStyle(ControlStyles.ResizeRedraw, true);
            }

            // Initialize member variables
            InitializeSystemMetrics();
            LoadTitlebarGraphics();
            InitializeSystemButtons();
            
            // Success
            return err;
        }

        protected void LoadSkin()
        {

            LoadTitlebarGraphics();
            InitializeSystemButtons();
        }

        /// <summary>
        /// Resets system button states
        /// </summary>
        protected AldavoError ResetSystemBtns()
        {
            m_closeBtn.SetState(SystemObjectState.EStateNormal);
            m_minimizeBtn.SetState(SystemObjectState.EStateNormal);
            m_maximizeBtn.SetState(SystemObjectState.EStateNormal);
            m_restoreBtn.SetState(SystemObjectState.EStateNormal);
            return AldavoError.ENoError;
        }

        /// <summary>
        /// Updates system button positions
        /// </summary>
        protected AldavoError UpdateSystemButtons()
        {
            // Local variables
            AldavoError err = AldavoError.ENoError;
            
            // Close button
            err = m_closeBtn.SetPosition(ClientRectangle.Right, ClientRectangle.Top);
            Rectangle closebtn = m_closeBtn.GetArea();
            
            // Maximize button
            err = m_maximizeBtn.SetPosition(closebtn.Left, ClientRectangle.Top);
            
            // Restore button
            err = m_restoreBtn.SetPosition(closebtn.Left, ClientRectangle.Top);
            
            // Minimize button
                Rectangle restorebtn = m_restoreBtn.GetArea();
                err = m_minimizeBtn.SetPosition(restorebtn.Left, ClientRectangle.Top);
            
            // Return success code
            return err;
        }
        
        protected AldavoError LoadSystemButtonGraphics()
        {
            // Local variables
            AldavoError err = AldavoError.ENoError;
            m_closeBtn.LoadButtonGraphics();
            m_maximizeBtn.LoadButtonGraphics();
            m_restoreBtn.LoadButtonGraphics();
            m_minimizeBtn.LoadButtonGraphics();
            return err;    
        }

        protected virtual AldavoError LoadTitlebarGraphics()
        {
            // Local variables
            AldavoError       err = AldavoError.ENoError;
           
            m_titleLeft  = m_skinLoader.GetBitmap("PNG1000");
            m_titleMiddle = m_skinLoader.GetBitmap("PNG1001");
            m_titleRight  = m_skinLoader.GetBitmap("PNG1002");

            m_borderColor = m_skinLoader.GetColor("COLOR1000");
            return err;
        }
        #endregion
        #region Override method declaration
        
        /// <summary>
        /// Handles form messages
        /// </summary>
        /// <param name="m">Windows message</param>
        [PermissionSetAttribute(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
		         case WM_NCHITTEST:
                     HandleNCHitTest(this, ref m);
                     break;
                case WM_NCMOUSEMOVE:
                    HandleNCMouseMove(this, ref m);
					break;
                case WM_NCLBUTTONDOWN:
                    HandleLButtonDown(this, ref m);
					break;
                case WM_NCLBUTTONUP:
                    HandleLButtonUp(this, ref m);
					break;
                case WM_NCLBUTTONDBLCLK:
                    HandleNCLButtonDblClk(this, ref m);
					break;

                case WM_SIZE:
                case WM_ACTIVATE:
                case WM_ACTIVATEAPP:
                case WM_NCPAINT:
                case WM_NCUAHDRAWCAPTION:
                case WM_CAPTURECHANGED:  
                    if (m.Msg == WM_SIZE || m.Msg == WM_ACTIVATE || m.Msg == WM_ACTIVATEAPP)
                    {
                        base.WndProc(ref m);
                    }
                    if (m_bClosing == false)
                    {
                        UpdateLayout();
                        
                        if(m_skinOptions != 0 &&
                           m_bDrawBorders == true)
                        {
                            SkinRenderer.RenderFrame(this, ref m);     
                            m.Result = new IntPtr( 0 );
                        }
                    }
                    else
                    {
                        if (m_skinOptions != 0)
                        {
                            SkinRenderer.RenderFrame(this, ref m);
                        }
                    }
                    break;

                case WM_NCACTIVATE:
                    if (m_bDrawBorders == true)
                    {
                        UpdateLayout();
                        if (m_skinOptions != 0)
                        {
                            SkinRenderer.RenderFrame(this, ref m);
                        }
                        m.Result = new IntPtr(1);
                    }
                    else
                    {
                        base.WndProc(ref m);
                    }
                    break;
                
                default:
                    base.WndProc(ref m);
                    break;

            }
        }
        
        /// <summary>
        /// Raises the Closing event
        /// </summary>
        /// <param name="e">CancelEventArgs event args</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }
        
        /// <summary>
        /// Refreshes the active form after closing
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnClosed(EventArgs e)
        {
            if (Form.ActiveForm != null)
            {
                Form.ActiveForm.Invalidate();
                Form.ActiveForm.Update();
            }
            base.OnClosed(e);            
        }
        #endregion
        #region Handlers for system button messages
        /// <summary>
        /// Handles WM_NCHITTEST system button message and renders form accordingly
        /// WM_NCHITTEST is sent for example when tabbing to the editbox and this message
        /// renders system buttons over the editbox 
        /// </summary>
        /// <param name="form">Form receiving the message</param>
        /// <param name="m">Windows message</param>
        private AldavoError HandleNCHitTest(SkinForm form, ref Message m)
        {
            // Local variables
            AldavoError err = AldavoError.ENoError;
            
            if(m_skinOptions == 0)
            {
                base.WndProc(ref m);
                return AldavoError.ENoError;
            }
            
            // Client origin
            Int32 val = unchecked((Int32)m.LParam.ToInt64());
            Int32 tmpX = (Int16)(val & 0xffff);
            Int32 tmpY = (val >> 16);
            Point org = new Point(tmpX, tmpY);
            Point point = form.PointToClient(org);
            
            // Update system button status
            ResetSystemBtns();
            
            // Check if cursor is over system buttons
            // Close
            if (m_closeBtn.IsCursorOver(point))
            {
                m.Result = new IntPtr(HTCLOSE);             
            }
            // Maximize
            else if (m_maximizeBtn.IsCursorOver(point))
            {
                m.Result = new IntPtr(HTMAXBUTTON);
            }
            // Restore
            else if (m_restoreBtn.IsCursorOver(point))
            {
               m.Result = new IntPtr(HTRESTORE);
            }
            // Minimize
            else if (m_minimizeBtn.IsCursorOver(point))
            {
                m.Result = new IntPtr(HTMINBUTTON);
            }
            else
            {   
                base.WndProc( ref m );

                switch ((int)m.Result)
                {                    
                    case HTMAXBUTTON:
                    case HTMINBUTTON:
                    case HTCLOSE:
                    case HTRESTORE:
                        m.Result = new IntPtr(HTSYSMENU);
                        ResetSystemBtns();
                        err = SkinRenderer.RenderFrame(this, ref m);
                        break;
                }
            }
            
            return err;  
        }
         
        /// <summary>
        /// Handles WM_NCMOUSEMOVE system button message and renders form accordingly
        /// WM_NCMOUSEMOVE is sent when cursor moves over system button
        /// </summary>
        /// <param name="form">Form receiving the message</param>
        /// <param name="m">Windows message</param>
        private AldavoError HandleNCMouseMove(SkinForm form, ref Message m)
        {
            // Local variables
            AldavoError err = AldavoError.ENoError;
            
            if(m_skinOptions == 0)
            {
                base.WndProc(ref m);
                return err;
            }
            
            // Client origin
            Int32 val = unchecked((Int32)m.LParam.ToInt64());
            Int32 tmpX = (val & 0xffff);
            Int32 tmpY = (val >> 16);
            Point org = new Point(tmpX, tmpY);
            form.PointToClient(org);
            
            switch(m.WParam.ToInt32())
            {     
                case HTMAXBUTTON:
                case HTMINBUTTON:
                case HTCLOSE:
                case HTRESTORE:
                    break;
                default:
                    ResetSystemBtns();
                    break;
            }
            err = SkinRenderer.RenderFrame(this, ref m);            
            m.Result = new IntPtr(0); 
            return err;
        }
        
        /// <summary>
        /// Handles WM_NCLBTNDOWN message 
        /// </summary>
        /// <param name="form">Form receiving the message</param>
        /// <param name="m">Windows message</param>
        private AldavoError HandleLButtonDown(SkinForm form, ref Message m)
        {
            // Local variables
            AldavoError err = AldavoError.ENoError;
            
            if(m_skinOptions == 0)
            {
                base.WndProc(ref m);
                return err;
            }

            // Client origin
            Int32 val = unchecked((Int32)m.LParam.ToInt64());
            Int32 tmpX = (val & 0xffff);
            Int32 tmpY = (val >> 16);
            Point org = new Point(tmpX, tmpY);
            form.PointToClient(org);
              
            // Resolve if cursor is over system button and change skin button
            // state acoordingly
            switch(m.WParam.ToInt32())
            {
                case HTCLOSE:
                    m_closeBtn.SetState(SystemObjectState.EStatePushed);                    
                    err = SkinRenderer.RenderFrame(this, ref m);
                    break;

                case HTMAXBUTTON:
                    m_maximizeBtn.SetState(SystemObjectState.EStatePushed);                    
                    err = SkinRenderer.RenderFrame(this, ref m);
                    break;
                
                case HTRESTORE:
                    m_restoreBtn.SetState(SystemObjectState.EStatePushed);                    
                    err = SkinRenderer.RenderFrame(this, ref m);
                    break;
                
                case HTMINBUTTON:
                    m_minimizeBtn.SetState(SystemObjectState.EStatePushed);                    
                    err = SkinRenderer.RenderFrame(this, ref m);
                    break;
                
                default:
                    base.WndProc(ref m);                    
                    break;

            }
            return err;
        }

        /// <summary>
        /// Handles WM_NCLBTNUP message 
        /// </summary>
        /// <param name="form">Form receiving the message</param>
        /// <param name="m">Windows message</param>
        private AldavoError HandleLButtonUp(SkinForm form, ref Message m)
        {
            // Local variables
            AldavoError err = AldavoError.ENoError;
            
            if(m_skinOptions == 0)
            {
                base.WndProc(ref m);
                return err;
            }
                        
            // Client origin
            Int32 val = unchecked((Int32)m.LParam.ToInt64());
            Int32 tmpX = (val & 0xffff);
            Int32 tmpY = (val >> 16);
            Point org = new Point(tmpX, tmpY);
            form.PointToClient(org);
            
            // Resolve if cursor is over system button and change skin button
            // state acoordingly
            switch (m.WParam.ToInt32())
            {
                case HTCLOSE:
                    m_closeBtn.SetState(SystemObjectState.EStateNormal);
                    m_bClosing = true;
                    Close();
                    break;

                case HTMAXBUTTON:
                    m_maximizeBtn.SetState(SystemObjectState.EStateNormal);
                    form.StartMaximizeRestoreAnimation();
                    break;
                
                case HTRESTORE:
                    m_restoreBtn.SetState(SystemObjectState.EStateNormal);
                    form.StartMaximizeRestoreAnimation();
                    break;
                
                 case HTMINBUTTON:
                    m_minimizeBtn.SetState(SystemObjectState.EStateNormal);
                    form.WindowState = FormWindowState.Minimized;
                    break;
                
                default:
                    base.WndProc( ref m );                    
                    break;

            }   
            return err;               
        }
       
        /// <summary>
        /// Handles WM_NCDBLCLK message 
        /// </summary>
        /// <param name="form">Form receiving the message</param>
        /// <param name="m">Windows message</param>
        private AldavoError HandleNCLButtonDblClk(SkinForm form, ref Message m)
        {
            // Local variables
            AldavoError err = AldavoError.ENoError;
            
            if(m_skinOptions == 0)
            {
                base.WndProc(ref m);
                return err;
            }            
            
            if (m_bIsModal == false)
            {
                err = form.StartMaximizeRestoreAnimation();
            }
            m.Result = new IntPtr (1);
            return err;
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Initializes system buttons
        /// </summary>
        private AldavoError InitializeSystemButtons()
        {
            // Local variables
            AldavoError err = AldavoError.ENoError;
            
            // Close
            m_closeBtn = new SystemButton(this, SystemButtonId.EIdClose);
            m_closeBtn.LoadButtonGraphics();
            m_closeBtn.SetMargins(-1, 5, 5, -1);
            m_closeBtn.SetPosition(ClientRectangle.Right, ClientRectangle.Top);
            Rectangle closebtn = m_closeBtn.GetArea();
            
            // Maximize
            m_maximizeBtn = new SystemButton(this, SystemButtonId.EIdMaximize);
            m_maximizeBtn.LoadButtonGraphics();
            m_maximizeBtn.SetMargins(-1, 5, 1, -1);
            if (WindowState.Equals(FormWindowState.Normal) && MaximizeBox)
            {                
                m_maximizeBtn.Visible = true;
            }
            else
            {
                m_maximizeBtn.Visible = false;
            }
            m_maximizeBtn.SetPosition(closebtn.Left, ClientRectangle.Top - m_captionHeight);

            if (WindowState.Equals(FormWindowState.Maximized) && MaximizeBox)
            { 
                // Restore
                m_restoreBtn = new SystemButton(this, SystemButtonId.EIdRestore);
                m_restoreBtn.LoadButtonGraphics();
                m_restoreBtn.SetMargins(-1, 5, 1, -1);
                m_restoreBtn.Visible = true;
            }
            else
            {
                m_restoreBtn = new SystemButton(this, SystemButtonId.EIdRestore);                
                m_restoreBtn.LoadButtonGraphics();
                m_restoreBtn.SetMargins(-1, 5, 1, -1);
                m_restoreBtn.Visible = false;
            }
            m_restoreBtn.SetPosition(closebtn.Left, ClientRectangle.Top - m_captionHeight); 
            
            Rectangle restorebtn = m_restoreBtn.GetArea();
            
            // Minimize
            m_minimizeBtn = new SystemButton(this, SystemButtonId.EIdMinimize);
            m_minimizeBtn.LoadButtonGraphics();
            m_minimizeBtn.SetMargins(-1, 5, 1, -1);
            m_minimizeBtn.SetPosition(restorebtn.Left, ClientRectangle.Top - m_captionHeight);
            if (MinimizeBox)
            {
                m_minimizeBtn.Visible = true;
            }
            else
            {
                m_minimizeBtn.Visible = false;
            }
            
            return err;
        }

        /// <summary>
        /// Initializes system metrics data
        /// </summary>
        private AldavoError InitializeSystemMetrics()
        {
            // Local variables
            AldavoError err = AldavoError.ENoError;
            m_maxWidth = Win32API.GetSystemMetrics(Win32API.SM_CXMAXTRACK);
            m_maxHeight = Win32API.GetSystemMetrics(Win32API.SM_CYMAXTRACK);
            m_minWidth = Win32API.GetSystemMetrics(SM_CXMINIMIZED);
            m_minHeight = Win32API.GetSystemMetrics(SM_CYMINIMIZED);
            m_captionHeight = Win32API.GetSystemMetrics(SM_CYCAPTION);
            if (FormBorderStyle.Equals(FormBorderStyle.FixedSingle) == true)
            {
                m_borderWidth = Win32API.GetSystemMetrics(SM_CYFIXEDFRAME);
            }
            else
            {
                m_borderWidth = Win32API.GetSystemMetrics(SM_CYSIZEFRAME);
            }
            m_verScrollbarWidth = Win32API.GetSystemMetrics(Win32API.SM_CYVSCROLL);
            m_horScrollbarHeight = Win32API.GetSystemMetrics(Win32API.SM_CYHSCROLL);
            m_menuHeight = Win32API.GetSystemMetrics(Win32API.SM_CYMENU);
            return err;
        }

        #endregion
    }



}
