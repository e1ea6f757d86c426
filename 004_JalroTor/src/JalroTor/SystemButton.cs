namespace JalroTor
{
    using System.Drawing;
    using System.Windows.Forms;

    using Aldavo.Common;

    public class SystemButton
    {
        private SystemButtonId      m_id;
        private SystemObjectState   m_state;
        private SystemObjectState   m_prevstate;
        private int                 m_marginLeft;
        private int                 m_marginTop;
        private int                 m_marginRight;
        private int                 m_marginBottom;
        private int                 m_x;
        private int                 m_y;
        private int                 m_width;
        private int                 m_height;
        private SkinForm            m_parent;
        private bool                m_visible;
        private bool                m_clicked;
        private Rectangle           m_area;
        private Bitmap[]            m_buttonBmps;

        //Constructors
        public SystemButton( SkinForm ParentForm, SystemButtonId BtnId )
        {
            Parent          = ParentForm;
            Id              = BtnId;
            SetMargins			(0, 0, 0, 0);
            SetPosition			(0,  0);
            SetSize				(0, 0);
            SetState			( SystemObjectState.EStateNormal );
            m_area          = new Rectangle( 0, 0, 0, 0 );
            m_buttonBmps    = new Bitmap[4];
            SetMargins			( -1, -1, -1, -1 );
            Visible         = true;
            m_clicked       = false;
        }

        public SystemButton( SkinForm ParentForm, SystemButtonId BtnId, int X, int Y, int Width, int Height )
        {
            Parent          = ParentForm;
            Id              = BtnId;
            SetMargins			( 0, 0, 0, 0 );
            SetPosition			( X, Y    );
            SetSize				( Width, Height   );
            SetState			( SystemObjectState.EStateNormal );
            m_area          = new Rectangle( m_x, m_y, m_width, m_height );
            m_buttonBmps        = new Bitmap[4];
            SetMargins( -1, -1, 0, 0);
            Visible         = true;
            m_clicked       = false;
        }
        
        public AldavoError LoadButtonGraphics()
        {
            AldavoError        error   = (AldavoError)0;

            error           = LoadNormal    ();
            error           = LoadHover     ();
            error           = LoadPushed    ();

            return error;
        }

        public AldavoError SetState( SystemObjectState NewState )
        {
            AldavoError error      = (AldavoError)0;

            PrevState           = State;
            State               = NewState;
            
            return error;
        }

        public AldavoError SetPosition( int X, int Y )
        {
            AldavoError error      = (AldavoError)0;
            
            int headerPosY      = m_parent.GetCaptionHeight();

            //Validate input
            if ((X < m_parent.ClientRectangle.Left) || (X > m_parent.ClientRectangle.Right))
            {
                return (AldavoError)21;
            }
            if ((Y < m_parent.ClientRectangle.Top - headerPosY) || (Y > m_parent.ClientRectangle.Bottom))
            {
                return (AldavoError)21;
            }

            CalculateMargins( ref X, ref Y );
            m_x                 = X;
            m_y                 = Y;
       
            SetArea();

            return error;
        }
        
        public AldavoError SetMargins( int leftMargin, int topMargin, int rightMargin, int bottomMargin )
        {
            AldavoError error      = (AldavoError)0;
            
            m_marginLeft        = leftMargin;
            m_marginTop         = topMargin;
            m_marginRight       = rightMargin;
            m_marginBottom      = bottomMargin;

            return error;
        }

        public bool IsCursorOver( Point cursorPos )
        {
            if (Visible == false)
                return false;

            Bitmap                              curBitmap       = m_buttonBmps[(int)State];
            int                                 captionHeight   = m_parent.GetCaptionHeight();
            int                                 borderWidth     = m_parent.GetBorderWidth();

            cursorPos.X                         += borderWidth;
            cursorPos.Y                         += captionHeight + borderWidth;

            //Compute cursor position relative to button area.
            int                                 curPosX         = cursorPos.X - m_area.Left;
            int                                 curPosY         = cursorPos.Y - m_area.Top;

            //Does cursor is within button area
            if (cursorPos.X < m_area.Left || cursorPos.X > m_area.Right)
                return false;
            if (cursorPos.Y < m_area.Top || cursorPos.Y > m_area.Bottom)
                return false;
            if (curPosX < 0 || curPosY < 0)
                return false;
            if (curPosX >= curBitmap.Width || curPosY >= curBitmap.Height)
                return false;

            if (Win32API.IsLeftMouseButtonDown())
            {
                SetState( SystemObjectState.EStatePushed );
            }
            else
            {
                SetState( SystemObjectState.EStateHover );
            }
        
            if (PrevState == SystemObjectState.EStatePushed && State == SystemObjectState.EStateHover)
            {
                m_clicked = true;
            }

            return true;
        }
        
        public AldavoError SetSize( int width, int height )
        {
            AldavoError error = (AldavoError)0;

            if (width < 0)
            {
                error = (AldavoError)4;
            }
            else if (height < 0)
            {
                error = (AldavoError)4;
            }
            else
            {
                m_width = width;
                m_height = height;
                error = SetArea();
            }
            
            return error;
        }

        public Rectangle GetArea()
        {
            return m_area;
        }
        
        public Bitmap GetBitmap( SystemObjectState state )
        {
            return m_buttonBmps[(int)state];
        }
        
        public bool IsClicked()
        {
            bool    clicked     = m_clicked;
            m_clicked           = false;
            
            return clicked;
        }
        
        private AldavoError LoadNormal()
        {
            AldavoError        error       = (AldavoError)0;
            
            switch (Id)
            {
                case SystemButtonId.EIdClose:
                    m_buttonBmps[0] = Parent.SkinLoader.GetBitmap("PNG1009");
                    break;
                case SystemButtonId.EIdMaximize:
                    m_buttonBmps[0] = Parent.SkinLoader.GetBitmap("PNG1008");
                    break;
                case SystemButtonId.EIdMinimize:
                    m_buttonBmps[0] = Parent.SkinLoader.GetBitmap("PNG1006");
                    break;
                case SystemButtonId.EIdRestore:
                    m_buttonBmps[0] = Parent.SkinLoader.GetBitmap("PNG1007");
                    break;
                default:
                    error = (AldavoError)2;
                    break;
            }
            
            m_buttonBmps[0].MakeTransparent();
            
            error = SetSize( m_buttonBmps[0].Width, m_buttonBmps[0].Height );

            return error;
        }
        
        private AldavoError LoadHover()
        {
            AldavoError           error       = (AldavoError)0;

            switch (Id)
            {
                case SystemButtonId.EIdClose:
                    m_buttonBmps[1] = Parent.SkinLoader.GetBitmap("PNG1013");
                    break;
                case SystemButtonId.EIdMaximize:
                    m_buttonBmps[1] = Parent.SkinLoader.GetBitmap("PNG1012");
                    break;
                case SystemButtonId.EIdMinimize:
                    m_buttonBmps[1] = Parent.SkinLoader.GetBitmap("PNG1010");
                    break;
                case SystemButtonId.EIdRestore:
                    m_buttonBmps[1] = Parent.SkinLoader.GetBitmap("PNG1011");
                    break;
                default:
                    error = (AldavoError)2;
                    break;
            }
            
            m_buttonBmps[1].MakeTransparent();
            
            return error;
        }
        
        private AldavoError LoadPushed()
        {
            AldavoError           error       = (AldavoError)0;

            switch (Id)
            {
                case SystemButtonId.EIdClose:
                    m_buttonBmps[2] = Parent.SkinLoader.GetBitmap("PNG1017");
                    break;
                case SystemButtonId.EIdMaximize:
                    m_buttonBmps[2] = Parent.SkinLoader.GetBitmap("PNG1016");
                    break;
                case SystemButtonId.EIdMinimize:
                    m_buttonBmps[2] = Parent.SkinLoader.GetBitmap("PNG1014");
                    break;
                case SystemButtonId.EIdRestore:
                    m_buttonBmps[2] = Parent.SkinLoader.GetBitmap("PNG1015");
                    break;
                default:
                    error = (AldavoError)2;
                    break;
            }
            
            m_buttonBmps[2].MakeTransparent();

            return error;
        }

        private AldavoError LoadDimmed()
        {
            AldavoError           error       = (AldavoError)0;

            switch(Id)
            {
                case SystemButtonId.EIdClose:
                    m_buttonBmps[3] = Parent.SkinLoader.GetBitmap("PNG1021");
                    break;
                case SystemButtonId.EIdMaximize:
                    m_buttonBmps[3] = Parent.SkinLoader.GetBitmap("PNG1020");
                    break;
                case SystemButtonId.EIdMinimize:
                    m_buttonBmps[3] = Parent.SkinLoader.GetBitmap("PNG1018");
                    break;
                case SystemButtonId.EIdRestore:
                    m_buttonBmps[3] = Parent.SkinLoader.GetBitmap("PNG1019");
                    break;
                default:
                    error = (AldavoError)2;
                    break;
            }
            
            m_buttonBmps[3].MakeTransparent();

            return error;
        }
        
        private AldavoError CalculateMargins( ref int X, ref int Y )
        {
            AldavoError error      = (AldavoError)0;
            if(m_marginLeft >= 0) //Left margin set
            {
                X = X + m_marginLeft;
            }
            else if(m_marginRight >= 0) //Left margin not set but right is
            {
                X = X - (m_width + m_marginRight);
            }

            if(m_marginTop >= 0) //Top margin set
            {
                Y = Y + m_marginTop;
            }
            else if(m_marginBottom >= 0)//Top margin not set but bottom is
            {
                Y = Y - (m_height + m_marginBottom);
            }


            return error;
        }
        
        private AldavoError SetArea()
        {
            AldavoError error = (AldavoError)0;

			m_area.Location = new System.Drawing.Point( m_x, m_y );
			m_area.Size 	= new Size( m_width, m_height );

            return error;
        }

        public SystemButtonId Id
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }
        
        public bool Visible
        {
            get
            {
                return m_visible;
            }
            set
            {
                m_visible = value;
            }
        }
        
        public SkinForm Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                m_parent = value;
            }
        }
        
        public int Width
        {
            get
            {
                return m_width;
            }
        }
        
        //Current button state
        public SystemObjectState State
        {
            get
            {
                return m_state;
            }
            set
            {
                m_state = value;
            }
        }
        
        public SystemObjectState PrevState
        {
            get
            {
                return m_prevstate;
            }
            set
            {
                m_prevstate = value;
            }
        }
        
        public Rectangle Area
        {
            get
            {
                return m_area;
            }
            set
            {
                m_area = value;
            }
        }
    }
}
