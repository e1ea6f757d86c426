/*
 * Shows a transparent image at the left edge of a HomeOfflinePanel, just below that panel's
 * header. Recalculate sets only the location, never the size. The cast there throws for any other
 * kind of parent.
 */
using System.Drawing;
using Engine;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;

namespace JalroTor
{
	internal class HomePanelOfflineImage : SkinImage
	{
		
		public HomePanelOfflineImage(SkinPanel parent) : base(parent)
		{
			Visible = true;

			m_skinOptions.SetTransparent( true );
			m_skinOptions.SetSaveBehind( false );

			m_skinOptions.EnableImage( "PNG4010" );
			 

			m_skinOptions.FireSkinChanged();		

	
		}

		public override AldavoError Recalculate()
		{
			AldavoError err = AldavoError.ENoError;
			
			int clientLeft = 0;
			int clientTop = 0;

			HomeOfflinePanel panel = (HomeOfflinePanel)m_parent;
			
			clientLeft = m_parent.ClientRectangle.Left;
			clientTop = m_parent.ClientRectangle.Top  + panel.SkinOptions.HeaderHeight;

			Location = new Point ( clientLeft, clientTop );
			
			return err;
		}
	}
}
