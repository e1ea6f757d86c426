/*
 * Hosts a web browser under a large skinned header inside a parent panel, inset 16 on every side.
 * Initialize creates the browser and header, registers for settings and language changes, and
 * applies the localized header text at once, which replaces the literal text set just before. On
 * each settings change the stored URL is decoded, the main form's current cookies are copied into
 * the browser document, and the browser navigates to the URL. Recalculate places the panel from
 * the parent's client rectangle and puts the browser directly below the header.
 */
using System.Web;
using System.Text;
using System.Drawing;
using Aldavo.Common;
using Common;
using Engine;
using System.Windows.Forms;

namespace JalroTor
{
	public class MyNokiaBigSubPanel : SkinPanel
	{
		private const int		m_width			= 457;
		private const int		m_height		= 194;
		
		private SkinPanel m_parent;
		private System.Windows.Forms.WebBrowser m_webBroser;

        public MyNokiaBigSubPanel( SkinPanel parent )
            : base( parent.GetMainForm( ) )
		{
			m_parent = parent;
			InitializeMembers();
		}

		~MyNokiaBigSubPanel( )
		{
			m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback ( OnLanguageChange );
		}

		/// <summary>
		/// Applies localizations for the panel header
		/// </summary>
		public void UpdateLocalizations ( LocalizationProvider localizer )
		{
			m_panelHeader.Text = localizer.GetString ( "MyNokiaPanel.Header" );
		}

        public override AldavoError Initialize( )
		{
			AldavoError err = AldavoError.ENoError;
			
			m_webBroser = new System.Windows.Forms.WebBrowser( );
			m_webBroser.ScrollBarsEnabled = true;
			

			
			this.Controls.Add( m_webBroser );

			m_panelHeader = new BigSkinPanelHeader( this, "" );
			m_panelHeader.SkinOptions.DrawMode = DrawMode.ETile;
			m_panelHeader.Text = "My Nokia";
			m_panelHeader.SkinOptions.SetBitmapIds( "PNG6000", "PNG6001", "PNG6002" );
			m_panelHeader.SkinOptions.SetFontColor( "COLOR8000" );
			m_panelHeader.SkinOptions.FireSkinChanged( );

			// The header height is recorded on this panel's options for layout below the header.
			this.SkinOptions.HeaderHeight =m_panelHeader.Height;
			this.Controls.Add( m_panelHeader );

			m_skinOptions.MainForm.Settings.AddListener( new SettingsChanged( OnSettingsChanged ) );
			m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback ( OnLanguageChange );
			// Applied once here so the header is localized before any language change event
			// arrives.
			UpdateLocalizations ( m_skinOptions.MainForm.Lang );


			return err;
		}

        public override AldavoError Recalculate( )
		{
			AldavoError err = AldavoError.ENoError;	

			if ( m_parent != null)
			{
				SkinForm MainForm = m_parent.GetMainForm ( );
				if ( MainForm != null )
				{
					Rectangle rect = m_parent.ClientRectangle;

					int clientLeft = rect.Left + m_skinOptions.LeftMarginal;
					int clientTop = rect.Top + m_skinOptions.TopMarginal;
					// Example: a 500x300 parent at the origin gives left 16, top 16, width 500 -
					// 16 - 16 = 468 and height 300 - 16 - 16 = 268.
					int clientWidth = rect.Width - clientLeft - m_skinOptions.RightMarginal;
					int clientHeight = rect.Height - clientTop - m_skinOptions.BottomMarginal;
					
					this.Location = new Point ( clientLeft, clientTop );
					this.Width = clientWidth ;
					this.Height = clientHeight ;
					
					if ( m_webBroser != null )
					{
						// The browser starts at the header's Bottom and takes the client height
						// minus the header height, so the header and the browser together cover
						// the panel's height.
						m_webBroser.SetBounds( this.ClientRectangle.Left , m_panelHeader.Bottom, ClientRectangle.Width , ClientRectangle.Height - m_panelHeader.Height );
						
					}
					if ( m_panelHeader != null )
					{
						m_panelHeader.Recalculate( );
					}
				}
			}
			return err;
		}

		public override Bitmap GetParentBehind( )
		{
			return m_parent.GetBehind( );
		}

		protected override void InitializeMembers ( )
		{
			this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);

			this.Dock = System.Windows.Forms.DockStyle.None;
			m_skinOptions.SetSaveBehind ( true );
			m_skinOptions.SetTransparent( false );
			m_skinOptions.EnableGradient ( "COLOR4002", "COLOR4003" );
			m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			m_skinOptions.GradientType = GradientType.ELinearTwoColors;
			m_skinOptions.SetFontColor( "COLOR5001" );
			m_skinOptions.FireSkinChanged( );

			m_skinOptions.LeftMarginal = 16;
			m_skinOptions.TopMarginal = 16;
			m_skinOptions.BottomMarginal = 16;
			m_skinOptions.RightMarginal = 16;
			this.Visible = true;
		}

		private void OnSettingsChanged()
		{
			
			// The stored setting is URL-encoded, so it is decoded before it is used for
			// navigation.
			string url = System.Web.HttpUtility.UrlDecode( this.m_skinOptions.MainForm.Settings.MyNokia );
			
			// Each cookie string is assigned through Document.Cookie on the current document, one
			// at a time, before navigation starts.
			foreach ( string cookie in m_parent.GetMainForm( ).MyNokiaPanel.CurrentCookies )
			{
				m_webBroser.Document.Cookie = cookie;
			}
			
			m_webBroser.Navigate( url );
		}

		private void OnLanguageChange ( LocalizationProvider localizer )
		{
			UpdateLocalizations ( localizer );
		}

		public System.Windows.Forms.WebBrowser WebBrowser
		{
			get
			{
				return m_webBroser;
			}
			set
			{
				m_webBroser = value;
			}
		}
	}
}
