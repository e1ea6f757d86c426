/*
 * Skinned image that sits at the left edge of its catalogs offline panel, directly under that
 * panel's header, and keeps its own size.
 */
namespace JalroTor
{
	using System.Drawing;
	using Aldavo.Common;

	internal class CatalogsPanelOfflineImage:SkinImage
	{
		public CatalogsPanelOfflineImage(SkinPanel parent):base(parent)
		{
			Visible=true;
			BackColor = Color.Transparent;
			
			m_skinOptions.EnableImage("PNG4010");
			m_skinOptions.FireSkinChanged();
		}
		


		public override AldavoError Recalculate()
		{
			AldavoError ncderr=AldavoError.NCDERR_SUCCESS;
	

			int x=0;
			int y=0;

			// The cast throws if the parent is any other panel type.
			CatalogsOfflinePanel cop = (CatalogsOfflinePanel)m_parent;
			
			Rectangle rect=m_parent.ClientRectangle;
			
		

			x=rect.Left;
			y=m_parent.ClientRectangle.Top+cop.SkinOptions.HeaderHeight;

			Location = new Point(x,y);

			return ncderr;
		}


	}
}
