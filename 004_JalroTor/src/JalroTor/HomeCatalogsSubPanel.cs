namespace JalroTor
{
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.Drawing2D;


	using Aldavo.Common;

	public class HomeCatalogsSubPanel : SkinPanel
	{
		private const int							m_width		= 457;
		private const int							m_height	= 194;
		public HomePanel 							m_parent;
		private	SizeMode 							m_sizeMode	= SizeMode.EModeSmall;

		HomeCatalogsSubPanelListView				m_catalogsList;
		HomeCatalogsSubPanelDescriptionList			m_descriptionList;

		public HomeCatalogsSubPanel( HomePanel parent ) : base( parent.GetMainForm() )
		{
				m_parent 											= parent;

				BorderStyle											= System.Windows.Forms.BorderStyle.None;
				SetStyle( ControlStyles.ResizeRedraw, true );
				Dock												= DockStyle.None;

				m_skinOptions.SetTransparent						( false );
				m_skinOptions.SetSaveBehind							( true );

				SkinOptions.EnableGradient							( "COLOR4002", "COLOR4003" );
        		SkinOptions.GradientMode							= LinearGradientMode.Vertical;
        		SkinOptions.GradientType							= GradientType.ELinearTwoColors;
				m_skinOptions.SetFontColor							( "COLOR4007" );

				m_skinOptions.FireSkinChanged						();
				m_skinOptions.IsBorders								= true;
				Visible												= false;

				//Nasty trick: Tab bar is not in natural position and we add some magic number
				//             here to pretend that everything is ok.
				m_skinOptions.TopMarginal							= 16;
		}

		//Constructor that allows to specify certain parameters explicitly
		public HomeCatalogsSubPanel( HomePanel parent, int x, int y, int width, int height, bool statusBarVisible ) : base( parent.GetMainForm() )
		{
				m_parent 											= parent;

				BorderStyle											= System.Windows.Forms.BorderStyle.None;
				SetStyle											( ControlStyles.ResizeRedraw, true );
				Dock												= DockStyle.None;

				m_skinOptions.SetTransparent						( false );
				m_skinOptions.SetSaveBehind							( true );

				SkinOptions.EnableGradient							( "COLOR4002", "COLOR4003" );
        		SkinOptions.GradientMode							= LinearGradientMode.Vertical;
        		SkinOptions.GradientType							= GradientType.ELinearTwoColors;
				m_skinOptions.SetFontColor							( "COLOR4007" );

				m_skinOptions.FireSkinChanged						();
				m_skinOptions.IsBorders								= true;
				Location											= new System.Drawing.Point( x, y );
				Width												= width;
				Height												= height;

				Visible												= false;
 
				m_skinOptions.TopMarginal							= 0;
		}

    	~HomeCatalogsSubPanel()
    	{
    	}

    	public override Aldavo.Common.AldavoError Initialize()
    	{
    		Aldavo.Common.AldavoError		error	= (Aldavo.Common.AldavoError)0;

    		m_panelHeader = new ThinSkinPanelHeader	( this, "Catalogs - games, ringtones, wallpapers, themes and much more!" );
      		m_panelHeader.Initialize				(); 
      		m_panelHeader.SkinOptions.SetFontColor	( "COLOR4006" );
	  		m_skinOptions.HeaderHeight	= m_panelHeader.Height;
      		Controls.Add				( m_panelHeader );
		    
		    m_descriptionList			= new HomeCatalogsSubPanelDescriptionList( this );
		    m_descriptionList.Initialize( );
	        Controls.Add				( m_descriptionList );
		    
  			m_catalogsList				= new HomeCatalogsSubPanelListView( this );
  			m_catalogsList.Initialize	( );
	        Controls.Add				( m_catalogsList );

	        return error;
	    }
		private Aldavo.Common.AldavoError m_backButton_SkinButtonClickedEvent( CmdObject		cmdObject, object	data )
		{
		    m_parent.GoToHomeBasicView();
		    
		    return (Aldavo.Common.AldavoError)0;
		}
		
		public override Aldavo.Common.AldavoError Recalculate()
		{
			AldavoError		error			= (AldavoError)0;            
            SkinForm		mainForm		= m_parent.GetMainForm();
            Rectangle		pRect			= m_parent.ClientRectangle;
            HomeBGSubPanel 	bgSubPanel		= m_parent.HomeBGSubPanel;
            HomeMyNokiaSubPanel prSubPanel	= m_parent.MyNokiaSubPanel;
            
			//Adjust location in substitute mode
			int				x				= prSubPanel.Left;
			int				y				= prSubPanel.Bottom				+ 16;
			int				width;
			int				height;
			
			if( m_sizeMode == SizeMode.EModeSmall)
			{
				width						= prSubPanel.Width;
				height						= (pRect.Height - 32) / 2 - 8;
			}
			else //fullsize
			{
				y							= pRect.Top						+ m_skinOptions.TopMarginal;
				
				width						= prSubPanel.Width;
				height						= pRect.Height					- 32;
			}

			Location						= new System.Drawing.Point( x, y );
			
			if( SkinOptions.HorScalingAllowed == true )
					Width					= width;
			if( SkinOptions.VerScalingAllowed == true )
					Height					= height;

			if( m_panelHeader != null )
			{
				m_panelHeader.Recalculate( );
			}
	        
		    if ( m_catalogsList != null )
		    {
		    	int			catalogsListX		= this.ClientRectangle.Left;
		    	int			catalogsListY		= this.ClientRectangle.Bottom	- ( this.ClientRectangle.Height - 100 );
		    	int			catalogsListWidth	= this.ClientRectangle.Width;
		    	int			catalogsListHeight	= this.ClientRectangle.Bottom	- catalogsListY - m_skinOptions.HeaderHeight;

			    m_catalogsList.Recalculate	( catalogsListX, catalogsListY, catalogsListWidth, catalogsListHeight );
			    
		    }
		    
		    if ( m_descriptionList != null )
		    {
		    	int			descriptionX		= this.ClientRectangle.Left;
		    	int			descriptionY		= this.ClientRectangle.Top;
		    	int			descriptionWidth	= this.ClientRectangle.Width;
		    	int			descriptionHeight	= 100;

			    m_descriptionList.Recalculate( descriptionX, descriptionY, descriptionWidth, descriptionHeight );
		    }

		    return error;
		}

		public override Bitmap GetParentBehind()
		{
			return m_parent.GetBehind();
		}
		
		public AldavoError ClearList()
		{
			if( m_catalogsList.Controls[0] != null )
			{
				SkinItem 	itemToClear				= (SkinItem)m_catalogsList.Controls[0];
				
				itemToClear.ClearItem();
			}

			return (AldavoError)0;
		}
	}

}
