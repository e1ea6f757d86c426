/*
 * Lays out a gradient-filled panel inside its detail parent, with a thin header and a list child
 * that Initialize creates. The constructor sets colours and marginals: 16 on three sides and 52 at
 * the bottom. Recalculate places this panel from the parent's client rectangle and header height,
 * runs the base layout, then lays out the list. Recalculate skips the list while it is null, so
 * list layout needs Initialize to have run. Background capture for skin drawing is handed to the
 * parent.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Aldavo.Common;
using Common;
using Engine;


namespace JalroTor
{
	/// <summary>
	/// Shows the selected item in catalogs
	/// </summary>
	public class HomeItemDetailSubPanel : SkinPanel
	{
		private HomeItemDetailPanel m_parent;
		private HomeItemDetailSubPanelList m_detail;

		/// <summary>
		/// Constructor / HomeItemDetailSubPanel
		/// </summary>
		/// <param name="parent"> Parent control </param>
		public HomeItemDetailSubPanel ( HomeItemDetailPanel parent ) :  base ( parent.GetMainForm ( ) )
		{
			m_parent = parent;
			BorderStyle = BorderStyle.None;
			
				AutoScroll = false;

			SetStyle(ControlStyles.ResizeRedraw, true);

			Dock = DockStyle.None;
			m_skinOptions.SetTransparent( false );
			m_skinOptions.SetSaveBehind( true );
			m_skinOptions.EnableGradient ( "COLOR4002", "COLOR4003" );
			m_skinOptions.GradientMode = LinearGradientMode.Vertical;
			m_skinOptions.GradientType = GradientType.ELinearTwoColors;
			m_skinOptions.SetFontColor( "COLOR5001" );

			m_skinOptions.TopMarginal = 16;
			m_skinOptions.LeftMarginal = 16;
			m_skinOptions.BottomMarginal = 52;
			m_skinOptions.RightMarginal = 16;
			m_skinOptions.IsBorders = true;

			
			Visible = true;
		}

		public override AldavoError Initialize ( )
		{
			AldavoError err = AldavoError.ENoError;
			
			m_panelHeader = new ThinSkinPanelHeader ( this, "" );			
			m_panelHeader.Initialize ( );

			// The header height is recorded on this panel's options so that layout below the
			// header can offset by it.
			m_skinOptions.HeaderHeight = m_panelHeader.Height;
			m_panelHeader.SkinOptions.SetFontColor( "COLOR5000" );
			Controls.Add ( m_panelHeader );
			
			m_detail = new HomeItemDetailSubPanelList ( this );
			
			// Zero marginals let the list use this panel's area without any extra inset of its
			// own.
			m_detail.SkinOptions.SetMarginals ( 0,0,0,0 );
			
			m_detail.Initialize ( );
			Controls.Add ( m_detail );


			return err;
		}

		public override AldavoError Recalculate ( )
		{
			
			Rectangle rect  = m_parent.ClientRectangle;
			// Example: a 400x300 parent at the origin with a 20-high parent header gives left 16,
			// top 16 + 20 = 36, width 400 - 16 - 16 = 368 and height 300 - 36 - 52 = 212. Width
			// and height subtract the computed left and top offsets, not just the marginals.
			int clientLeft = rect.Left + m_skinOptions.LeftMarginal;
			int clientTop = rect.Top + m_skinOptions.TopMarginal + m_parent.SkinOptions.HeaderHeight;
			int clientWidth = rect.Width - clientLeft - m_skinOptions.RightMarginal;
			int clientHeight = rect.Height - clientTop - m_skinOptions.BottomMarginal;
			
			Location = new Point ( clientLeft, clientTop );
			Width = clientWidth;
			Height = clientHeight;

			// Base layout runs after this panel's own bounds are set, so the list is then laid out
			// against the new size.
			base.Recalculate( );

			if ( m_detail != null )
			{
				m_detail.Recalculate ( );
			}

			return AldavoError.ENoError;
		}

		public override Bitmap GetParentBehind ( )
		{
			return m_parent.GetBehind ( );
		}

		public HomeItemDetailSubPanelList CatalogsItemDetailSubPanelList
		{
			get
			{
				return m_detail;
			}
		}
	}
}
