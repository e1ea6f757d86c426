/*
 * Lays out a skinned detail panel inside a CatalogsItemDetailPanel and hosts a thin header plus a
 * CatalogsItemDetailSubPanelList child. Initialize builds the header and the list. Recalculate
 * places the panel in the parent's client area, below the parent's header and inside this panel's
 * margins, then resizes the list. Background requests go to the parent's saved bitmap.
 */
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.Configuration10;

namespace JalroTor
{
    public class CatalogsItemDetailSubPanel : SkinPanel
    {
        public CatalogsItemDetailPanel m_parent = null;

        private  CatalogsItemDetailSubPanelList           m_detail      = null;
        
        public CatalogsItemDetailSubPanel( CatalogsItemDetailPanel parent ) : base( parent.GetMainForm() )
        {
            m_parent = parent;
            this.BorderStyle = BorderStyle.None;
            this.AutoScroll = false; //never scroll, autoscroll mess panel looks
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.Dock = DockStyle.None;   //embed or float its place on mainframe

            //skin options
            m_skinOptions.SetTransparent( false );
            m_skinOptions.SetSaveBehind( true );
            m_skinOptions.EnableGradient( "COLOR4002", "COLOR4003" );
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor( "COLOR5001" );                
            m_skinOptions.TopMarginal = 16;
            m_skinOptions.LeftMarginal = 16;
            m_skinOptions.BottomMarginal = 52;
            m_skinOptions.RightMarginal= 16;
            m_skinOptions.IsBorders = true;
            Visible = true;
        }

        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.AldavoSuccess;

            //create header panel
            m_panelHeader = new ThinSkinPanelHeader( this, "" );
            m_panelHeader.Initialize();
            // The header's measured height is stored in the skin options once the header exists,
            // so skin layout reserves its real size.
            m_skinOptions.HeaderHeight = m_panelHeader.Height;
            m_panelHeader.SkinOptions.SetFontColor("COLOR5000");
            this.Controls.Add( m_panelHeader );


            //detail container
            m_detail = new  CatalogsItemDetailSubPanelList( this );
            m_detail.SkinOptions.SetMarginals( 0, 0, 0, 0 );            
            m_detail.Initialize();
            Controls.Add( m_detail );

            return err;
        }

        public override AldavoError Recalculate()
        {
            System.Drawing.Rectangle rect = m_parent.ClientRectangle;
            int x = rect.Left + m_skinOptions.LeftMarginal;
            // Worked example with a parent client area of 800 by 600 at the origin and a parent
            // header 30 high: x = 16, y = 16 + 30 = 46, w = 800 - 16 - 16 = 768, h = 600 - 46 - 52
            // = 502.
            int y = rect.Top + m_skinOptions.TopMarginal + m_parent.SkinOptions.HeaderHeight;
            int w = rect.Width - x - m_skinOptions.RightMarginal;
            int h = rect.Height - y - m_skinOptions.BottomMarginal;

            //set size
            this.Location = new  System.Drawing.Point( x, y );
            this.Width = w;
            this.Height = h;

            // The base recalculation runs after the new bounds are set, and the list is resized
            // last so it fits them.
            base.Recalculate();

            // m_detail stays null until Initialize runs, so an earlier Recalculate only places
            // this panel.
            if( m_detail != null )
            {
                m_detail.Recalculate();
            }

            return AldavoError.AldavoSuccess;
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        public CatalogsItemDetailSubPanelList CatalogsItemDetailSubPanelList
        {
            get 
            { 
                return m_detail;
            } 
        }
    }
}
