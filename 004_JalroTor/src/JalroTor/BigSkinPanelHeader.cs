namespace JalroTor
{
    using System.Drawing;
    using System.Windows.Forms;

    using Aldavo.Common;

    
    public class BigSkinPanelHeader : SkinPanelHeader
    {
        public SkinPanel        m_parent;
        
        public BigSkinPanelHeader( SkinPanel parent, string title ) : base( parent.GetMainForm() )
        {
            m_parent        = parent;
            
            BorderStyle     = System.Windows.Forms.BorderStyle.None;
            SetStyle        ( ControlStyles.ResizeRedraw, true );

            Name            = title;
            
            m_skinOptions.DrawMode                  = DrawMode.ETile;
        }
        
        public override Aldavo.Common.AldavoError Initialize()
        {
            Aldavo.Common.AldavoError     error   = (AldavoError)0;

            SkinOptions.DrawMode                    = DrawMode.ETile;
            m_skinOptions.IsGradientUsed            = false;
            m_skinOptions.RenderingDirection        = BackgroundRenderingDirection.ELeftToRight;
            m_skinOptions.SetBitmapIds              ( "PNG4000", "PNG4001", "PNG4002" );
            
            m_skinOptions.FireSkinChanged           ();

            m_parent.SkinOptions.HeaderHeight       = this.Height;

            return error;
        }
        
        public override AldavoError Recalculate()
        {
          AldavoError error = (AldavoError)0;
            
          SkinForm mainForm  = m_parent.GetMainForm();
          
          if (mainForm != null && m_parent != null)
          {
              System.Drawing.Rectangle pRect = m_parent.ClientRectangle;
			
              int x = pRect.Left;
              int y = pRect.Top;
              int width = pRect.Width;
			
              Location = new System.Drawing.Point(x, y);
              Width = width;
          }
            
          return error;
        }

        public override Bitmap GetParentBehind()
        {
          return m_parent.GetParentBehind();
        }
	}
}
