/*
 * Provides an abstract skinned header strip that pins itself to the top-left of its parent form's
 * client area and takes that area's width, keeping its height. Subclasses fill the header bitmaps
 * and font color, which are exposed read-only. When skinning is enabled, WndProc suppresses
 * background erasing and paints through SkinRenderer; otherwise messages go to the standard
 * handling.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Aldavo.Common;
using System.Security.Permissions;
using SkinningMode = JalroTor.SKINNINGMODE;

namespace JalroTor
{
	public abstract class SkinPanelHeader : SkinPanel
	{
		protected Bitmap m_headerLeft;
		protected Bitmap m_headerRight;
		protected Bitmap m_headerMiddle;
		protected Color m_fontColor;
		
		/// <summary>
		/// Backs the Text property below, which hides the inherited Control.Text, so code reaching
		/// the panel through a Control reference reads and writes the base Text instead.
		/// </summary>
		private string m_panelText = string.Empty;

		public SkinPanelHeader(MainForm parent)
			:base(parent)
		{

            m_parent = parent;
            BorderStyle = BorderStyle.None;
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			m_skinOptions.SetSaveBehind(false);
			m_skinOptions.SetTransparent(true);
			
			SkinOptions.DrawMode = DrawMode.ENormal;
            
			m_skinOptions.TextAdjustementHorizontal = 5;
		}

		/// <summary>
		/// Supplies what lies behind this transparent panel: its own BackgroundImage if set, else
		/// the parent form's backdrop. BackgroundImage must be a Bitmap, or the cast throws
		/// InvalidCastException.
		/// </summary>
		public override Bitmap GetBehind()
		{
			if (BackgroundImage != null)
			{ 
                return (Bitmap)BackgroundImage;
            }
			else
			{
                return m_parent.GetBehind();
			}
		}

		/// <summary>
		/// With a client rectangle of (0, 0, 800, 600), the panel moves to (0, 0) and becomes 800
		/// wide; its Height is untouched. With no parent nothing moves, and NoError is still
		/// returned.
		/// </summary>
		public override AldavoError Recalculate()
		{
			AldavoError err = AldavoError.AldavoError_NoError;

			if (m_parent != null)
			{
				Rectangle rect = m_parent.ClientRectangle;
				int x = rect.Left;
				int y = rect.Top;
				int width = rect.Width;
				Location = new Point(x, y);
				Width = width;
			}
			return err;
		}

		/// <summary>
		/// Resolves the id through the main form's skin loader; the result is always NoError.
		/// </summary>
		public AldavoError SetFontColor(string id)
		{
			Color fontcolor = GetMainForm().SkinLoader.GetColor(id);
			m_fontColor = fontcolor;
			return AldavoError.AldavoError_NoError;
		}

		[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case SkinRenderer.WM_ERASEBKGND:
					if (base.SkinOptions.SkinningMode != SkinningMode.EDisabled)
					{
						// Handled in WM_PAINT. Sending message through, will erase
						// background, which in turn will cause flickering
						m = new Message();
						m.Msg = SkinRenderer.WM_ERASEBKGND;
					}
					else
                    {
                        base.WndProc(ref m);
                        return;
                    }
                    break;

				// RenderClient draws the client area, then a fresh WM_PAINT carrying only the
				// handle replaces the original and reaches base.WndProc after the switch.
				case SkinRenderer.WM_PAINT:
					if (base.SkinOptions.SkinningMode != SkinningMode.EDisabled)
					{
						SkinRenderer.RenderClient(this, ref m);

						m = new Message();
						m.HWnd = Handle;
						m.Msg = SkinRenderer.WM_PAINT;
					}
                    else
                    {
                        base.WndProc(ref m);
                        return;
                    }
                    break;

                    
				// 0x0400 is WM_USER. Only one with WParam 0x0214 re-lays out the panel and
				// repaints it and its children at once; every WM_USER message still falls through
				// to base.WndProc.
				case 0x0400:
					if (m.WParam.Equals((IntPtr)0x0214))
					{
                        Recalculate();
                        Invalidate(true);
                        Update();
                      
                    }
                    break;


			}
            // Reached by every message except those passed on early while skinning is disabled.
            base.WndProc(ref m);
		}


		public Bitmap HeaderLeft
		{
			get { return m_headerLeft; }
		}

		public Bitmap HeaderRight
		{
			get { return m_headerRight; }
		}

		public Bitmap HeaderMiddle
		{
			get { return m_headerMiddle; }
		}


		public Color FontColor
		{
			get { return m_fontColor; }
		}

		public string Text
		{
			get { return m_panelText; }
			set { m_panelText = value; }
		}


	}
}
