namespace JalroTor
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using Aldavo.Common;

    public class SkinTextPanel : SkinPanel
    {
        private bool                        m_bStrechHorizontal             = true;
        
        public  SkinPanel                   m_parent;
                string                  m_panelText;
                Font                    m_normalFont;
                Font                    m_hyperlinkFont;
                StringAlignment         m_verticalAlignement;
                StringAlignment         m_horizontalAlignement;
                bool                    m_bHyperlink;
                bool                    m_bUseTextCut;
                bool                    m_bUseHandCursor;
    
        public event SkinTextPanelClicked SkinTextPanelClickedEvent;

        public SkinTextPanel( MainForm mainForm ) : base( mainForm )
        {
            AutoScroll                      = true;

            m_skinOptions                   = new SkinObject( mainForm, (Control)this );
            m_skinOptions.SetTransparent    ( true );
            m_skinOptions.SetSaveBehind     ( false );

            m_skinOptions.IsFixed           = false;

            if (m_parent != null)
            {
                Height                      = m_parent.Height - m_skinOptions.TopMarginal - m_skinOptions.BottomMarginal;
            }

            m_normalFont                    = new Font("Nokia Sans", 8.0f, FontStyle.Regular);
            m_hyperlinkFont                 = new Font("Nokia Sans", 8.0f, FontStyle.Underline);

            SkinTextPanelClickedEvent       += new SkinTextPanelClicked(SkinTextPanel_SkinTextPanelClickedEvent);
            
            m_skinOptions.SetFontColor( "COLOR4007" );
            
            m_skinOptions.FireSkinChanged();

            //Set proper margins
            m_skinOptions.TopMarginal       = 0;
            m_skinOptions.LeftMarginal      = 8;
            m_skinOptions.BottomMarginal    = 0;
            m_skinOptions.RightMarginal     = 8;
            
            InitializeScrollbars();
        }

        public SkinTextPanel( SkinPanel parent, string text ) : base( parent.GetMainForm() )
        {

            AutoScroll                      = true;

            m_skinOptions.SetTransparent    ( true );
            m_skinOptions.SetSaveBehind     ( false );

            m_skinOptions.IsFixed           = false;

            m_parent                        = parent;

            m_normalFont                    = new Font("Nokia Sans", 8.0f, FontStyle.Regular);
            m_hyperlinkFont                 = new Font("Nokia Sans", 8.0f, FontStyle.Underline);

            //Should be the size of underlying panel
            Height                          = m_parent.Height - m_skinOptions.TopMarginal - m_skinOptions.BottomMarginal;

            SkinTextPanelClickedEvent       += new SkinTextPanelClicked(SkinTextPanel_SkinTextPanelClickedEvent);
            
            m_skinOptions.SetFontColor( "COLOR4007" );
            
            m_skinOptions.FireSkinChanged();

            //Set proper margins
            m_skinOptions.TopMarginal       = 0;
            m_skinOptions.LeftMarginal      = 8;
            m_skinOptions.BottomMarginal    = 0;
            m_skinOptions.RightMarginal     = 8;

            Text                            = text;
            
            InitializeScrollbars();
        }

        public SkinTextPanel( SkinPanel parent, string text, int fontSize ) : base( parent.GetMainForm() )
        {

            AutoScroll                      = true;

            m_skinOptions.SetTransparent    ( true );
            m_skinOptions.SetSaveBehind     ( false );

            m_skinOptions.IsFixed           = false;

            m_parent                        = parent;

            //Should be the size of underlying panel
            Height                          = m_parent.Height - m_skinOptions.TopMarginal - m_skinOptions.BottomMarginal;

            m_normalFont                    = new Font("Nokia Sans", (float)fontSize, FontStyle.Regular);
            m_hyperlinkFont                 = new Font("Nokia Sans", 8.0f, FontStyle.Underline);

            SkinTextPanelClickedEvent       += new SkinTextPanelClicked(SkinTextPanel_SkinTextPanelClickedEvent);
            
            m_skinOptions.SetFontColor( "COLOR4007" );
            
            m_skinOptions.FireSkinChanged();

            //Set proper margins
            m_skinOptions.TopMarginal       = 0;
            m_skinOptions.LeftMarginal      = 8;
            m_skinOptions.BottomMarginal    = 0;
            m_skinOptions.RightMarginal     = 8;

            Text                            = text;
            
            InitializeScrollbars();
        }
        
        Aldavo.Common.AldavoError SkinTextPanel_SkinTextPanelClickedEvent( object sender, CmdObject cmdObject, object data )
        {
            return (Aldavo.Common.AldavoError)0;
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
        
        public override void SetScrollBars( SizeF size )
        { 
            //Recalculate resize scrollbars so that window contents fits
            //inside SkinTextPanel window;
            m_verScroll.SmallChange     = 10;
            m_verScroll.LargeChange     = 20;
            
            int     vMax                = (int)size.Height 
                                          - (this.ClientRectangle.Height - m_parent.SkinOptions.HeaderHeight - m_parent.SkinOptions.StatusbarHeight) + 20;

            int     hMax                = (int)size.Width - this.ClientRectangle.Width;
            
            int     hSize               = 0;
            int     vSize               = 0;

            //Calculate how much additional space we need if we have scrollbars
            if (m_horScroll.Visible == true)
            {
                hSize                   = m_horScroll.Height; 
                
                vMax                    = vMax + hSize;
            }
            
            if (m_verScroll.Visible == true)
            {
                vSize                   = m_verScroll.Width;
                        
                hMax                    = hMax + vSize;
            }
            
            m_verScroll.Minimum         = this.ClientRectangle.Top;
            
            if ((vMax - m_parent.SkinOptions.HeaderHeight - m_parent.SkinOptions.StatusbarHeight) > 0)
            {
                m_verScroll.Maximum     = vMax; 
                m_verScroll.Visible     = true;
            }
            else
            {
                m_virtualY              = 0;
                m_verScroll.Visible     = false;
            }
            
            m_horScroll.Minimum         = this.ClientRectangle.Left;
            
            if ((hMax) > 0)
            {
                m_horScroll.Maximum     = hMax;
                m_horScroll.Visible     = true;
            }
            else
            {
                m_virtualX              = 0;
                m_horScroll.Visible     = false;
            }
        }
        
        public void ResetScrollBars()
        {
            m_verScroll.SmallChange     = 0;
            m_verScroll.LargeChange     = 0;
            
            m_virtualY                  = 0;
            m_verScroll.Maximum         = 0;
            m_verScroll.Visible         = false;
        }
        
        private void InitializeScrollbars()
        {
            AutoScroll                  = false;

            m_verScroll                 = new VScrollBar();
            m_horScroll                 = new HScrollBar();
            
            m_verScroll.Scroll          += new System.Windows.Forms.ScrollEventHandler(m_verScroll_Scroll);
            m_horScroll.Scroll          += new System.Windows.Forms.ScrollEventHandler(m_horScroll_Scroll);

            m_verScroll.Visible         = false;
            m_horScroll.Visible         = false;
            
            m_verScroll.Dock            = System.Windows.Forms.DockStyle.Right;
            m_horScroll.Dock            = System.Windows.Forms.DockStyle.Bottom;

            this.Controls.Add           (m_horScroll);
            this.Controls.Add           (m_verScroll);
        }
        
        private void m_horScroll_Scroll( object sender, System.Windows.Forms.ScrollEventArgs e )
        {
            m_virtualX = e.NewValue;
        }

        private void m_verScroll_Scroll( object sender, System.Windows.Forms.ScrollEventArgs e )
        {
            m_virtualY = e.NewValue;
        }
        
        protected override void OnMouseUp( System.Windows.Forms.MouseEventArgs mevent )
        {
            base.OnMouseUp( mevent );

            CmdObject               cmdObject   = new CmdObject();
            cmdObject.ParentName                = m_parent.Name;
            cmdObject.Tag                       = this.Tag;

            object              cmdData         = null;
            
            Type                parentType      = m_parent.GetType();
            
            if (parentType.Name                 == "SkinItem" ||
                parentType.BaseType.Name        == "SkinItem")
            {
                cmdData                         = ((SkinItem)m_parent).GetCatalogNode();
            }
            
            FireSkinTextPanelClicked( cmdObject, cmdData );
        }
        
        protected override void OnMouseMove( System.Windows.Forms.MouseEventArgs mevent )
        {
            base.OnMouseMove( mevent );
            
            if (m_bHyperlink == true ||m_bUseHandCursor == true)
            {
                Cursor = System.Windows.Forms.Cursors.Hand;
            }
        }
        
        protected override void OnMouseHover( System.EventArgs mevent )
        {
          base.OnMouseHover( mevent );
            
          if (m_bHyperlink == true || m_bUseHandCursor == true)
          {
              Cursor = System.Windows.Forms.Cursors.Hand;
          }
        }
        
        public Font UsedFont
        {
            get
            {
                if (m_bHyperlink == true)
                {
                    return m_hyperlinkFont;
                }
                else
                {
                    return m_normalFont;
                }
            }
            set
            {
                m_normalFont = value;
            }
        }

        public void SetHyperlinkFont( Font hFont )
        {
            m_hyperlinkFont = hFont;
        }

        public void FireSkinTextPanelClicked( CmdObject cmdObject, object data )
        {
          try
          {
            if ( SkinTextPanelClickedEvent != null )
	        {
	            SkinTextPanelClickedEvent( this, cmdObject, data );
	        }
          }
          catch (Exception)
          {
          }
        }
        
        public override Aldavo.Common.AldavoError Recalculate( int x, int y, int width, int height )
        {

            Location = new Point( x, y );
            Width = width;
            Height = height;

            return (Aldavo.Common.AldavoError)0;
        }

        public StringAlignment TextVerticalAlignement
        {
            get
            {
                return m_verticalAlignement;
            }
            set
            {
                m_verticalAlignement = value;
            }
        }

        public StringAlignment TextHorizontalAlignement
        {
            get
            {
                return m_horizontalAlignement;
            }
            set
            {
                m_horizontalAlignement = value;
            }
        }
        
        public bool IsHyperlink
        {
            get
            {
                return m_bHyperlink;
            }
            set
            {
                m_bHyperlink = value;
            }
        }
 
        public bool IsHandCursorUsed
        {
            get
            {
                return m_bUseHandCursor;
            }
            set
            {
                m_bUseHandCursor = value;
            }
        }
 
        public string Text
        {
          get
          {
            return m_panelText;
          }
         set
         {
            m_panelText = value;
            Invalidate();
            Update();
         }
        }
 
        public bool StrechHorizontal
        {
            get
            {
                return m_bStrechHorizontal;
            }
            set
            {
                m_bStrechHorizontal = value;
            }
        }
        
        public bool IsTextCutUsed
        {
            get
            {
                return m_bUseTextCut;
            }
            set
            {
                m_bUseTextCut = value;
            }
        }
    }
}
