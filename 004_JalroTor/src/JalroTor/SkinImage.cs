/*
 * Picture box whose painting is taken over by the skin renderer unless the parent's skinning mode
 * disables components. By default it fills its parent's client area, and it is repositioned on
 * every layout and whenever it becomes visible. When it has no background image of its own, it
 * gets the bitmap behind it from its parent panel.
 */
namespace JalroTor
{
	using System;
	using System.Drawing;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using Aldavo.Common;
	using Aldavo.Engine;
	using JalroTor;
	/// <summary>
	/// Used to draw the custom skinned image.
	/// </summary>
	public class SkinImage : PictureBox
	{
		
		protected SkinObject m_skinOptions;
		public SkinPanel m_parent;
		protected int m_xMarginal;
		protected int m_yMarginal;
		protected float m_transparency=1.0f;
		protected int m_height;
		protected int m_width;
		protected int m_x;
		protected int m_y;
		protected bool m_bUseMarginals;
		private bool m_bRenderOverlayIcon=false;

		public SkinImage(SkinPanel parent)
		{
			m_parent=parent;
			// Defaults are 5-pixel marginals, transparent drawing with a saved background, and
			// scaling on both axes so that Recalculate stretches the image to the parent.
			SetMarginals(5,5);
			UseMarginals(true);
			m_skinOptions=new SkinObject(parent.GetMainForm(),this);
			m_skinOptions.SetTransparent(true);
			m_skinOptions.SetSaveBehind(true);
			m_skinOptions.VerScalingAllowed=true;
			m_skinOptions.HorScalingAllowed=true;
			
			
		}

		public float Transparency
		{
			get{return m_transparency;}
			set
			{
				// Values outside 0..1 are ignored, and the previous transparency stays.
				if(value >= 0.0f && value <=1.0f)
				{
					m_transparency = value;
				}
			}
		}
		public int YMarginal
		{
			get{return m_yMarginal;}
			set{m_yMarginal=value;}
		}
		public int XMarginal
		{
			get{return m_xMarginal;}
			set{m_xMarginal=value;}
		}
		public AldavoError SetMarginals(int xMarginal, int yMarginal)
		{
			AldavoError ncderr=AldavoError.NCDERR_SUCCESS;
			m_xMarginal=xMarginal;
			m_yMarginal=yMarginal;

			return ncderr;
										
		}

		public void UseMarginals(bool useMarginals)
		{
			m_bUseMarginals=useMarginals;
		}

		public bool IsMarginalsUsed()
		{
			return m_bUseMarginals;
		}

		public void SetHeight(int height)
		{
			m_height=height;
		}

		public virtual AldavoError Recalculate()
		{
			
			if(m_parent!=null)
			{
				Rectangle r=m_parent.ClientRectangle;

				int x=r.Left;
				int y=r.Top;
				int width=r.Width;
				int height=r.Height;
				
				Location=new Point(x,y);

				// With scaling disabled on an axis, the control keeps its current size on that
				// axis; only the location follows the parent.
				if(m_skinOptions.HorScalingAllowed)
				Width=width;
				if(m_skinOptions.VerScalingAllowed)
				Height=height;

				
				return AldavoError.NCDERR_SUCCESS;
			}
			// Without a parent, no layout is done and NCDERR_GENERAL is returned.
			return AldavoError.NCDERR_GENERAL;
			
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout (levent);
			Recalculate();
			
		}
		protected override void OnVisibleChanged(System.EventArgs e)
		{
			base.OnVisibleChanged(e);
			if(Visible==true)
			{
				Recalculate();
			}
		}
		public virtual Bitmap GetBehind()
		{
			// The background image is cast to Bitmap, so an image of any other kind throws
			// InvalidCastException.
			if(BackgroundImage!=null)
			{
				return (Bitmap)BackgroundImage;
			}
			return m_parent.GetBehind();
			
		}


		[PermissionSetAttribute(SecurityAction.Demand, Name="FullTrust")]
		protected override void WndProc(ref Message m)
		{
			switch(m.Msg)
			{

				case Win32API.WM_PAINT:
					if(m_parent.SkinOptions.SkinningMode!=SKINNINGMODE.COMPONENTS_DISABLED)
					{
						
						// The standard painting runs between the SetRedraw calls, then
						// SkinRenderer.RenderClient draws the skinned client. After that, m is
						// replaced by a new WM_PAINT message with no other fields set.
						Win32API.SetRedraw(Handle,0);
						base.WndProc(ref m);
						Win32API.SetRedraw(Handle,1);
						SkinRenderer.RenderClient(this,ref m);
					
					
						m=new Message();
						m.Msg=Win32API.WM_PAINT;
						return;
					}
					else
					{
						base.WndProc(ref m);
						return;
					}
					
					
				break;

				case Win32API.WM_ERASEBKGND:
					
					// While skinning is active, background erasure is swallowed and never reaches
					// the base control.
					if(m_parent.SkinOptions.SkinningMode!=SKINNINGMODE.COMPONENTS_DISABLED)
					{
					m=new Message();
					m.Msg=Win32API.WM_ERASEBKGND;
					return;
					}
					else
					{
					base.WndProc(ref m);
					return;
					}
					

					
				break;

				default:
					base.WndProc(ref m );
				return;
			
			}
			base.WndProc(ref m);
			
		}

		/// <summary>
		/// returns skin Options for this object
		/// </summary>
		public SkinObject SkinOptions
		{
			get{return m_skinOptions;}
		}

		
		public bool RenderOverlayIcon
		{
			get{return m_bRenderOverlayIcon;}
			set
			{
				m_bRenderOverlayIcon = value;
				// Update repaints the invalidated area at once, so the overlay change shows
				// without waiting for the next paint cycle.
				this.Invalidate();
				this.Update();
			}
		}
	}
}
