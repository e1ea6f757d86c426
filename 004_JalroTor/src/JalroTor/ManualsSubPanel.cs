/*
 * Inner panel of the manuals panel, inset 16 pixels on each side, with a localized header above a
 * list. The constructor sets the gradient, border and margin skin options. Initialize must then
 * run once to create the list and header and to subscribe to language changes. Recalculate sizes
 * the panel from the parent's client area and then lays out both children. The finalizer removes
 * the language handler.
 */
namespace JalroTor
{
	using System.Drawing;
	using System.Windows.Forms;
	using Aldavo.Common;
	using Aldavo.Engine;

	internal class ManualsSubPanel : SkinPanel
	{
		public ManualsPanel.ManualsPanel m_parent;
		private ManualsSubPanelList m_list;
		

		public ManualsSubPanel(ManualsPanel.ManualsPanel parent)
			: base(parent.GetMainForm())
		{
			m_parent=parent;
			BorderStyle = BorderStyle.None;
		
			SetStyle(ControlStyles.ResizeRedraw,true);


			this.Dock=DockStyle.None;




			m_skinOptions.SetSaveBehind(true);
			m_skinOptions.SetTransparent(false);
			m_skinOptions.EnableGradient("COLOR4002","COLOR4003");
			m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			m_skinOptions.GradientType = GradientType.ELinearTwoColors;
			
			m_skinOptions.SetFontColor("COLOR5001");
			
			m_skinOptions.IsBorders = true;
			m_skinOptions.FireSkinChanged();
			m_skinOptions.LeftMarginal=16;
			m_skinOptions.TopMarginal=16;
			m_skinOptions.BottomMarginal=16;
			m_skinOptions.RightMarginal=16;
		}
		~ManualsSubPanel()
		{
			m_skinOptions.MainForm.Lang.LanguageEvents -=new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
		}

		
		public override AldavoError Initialize()
		{
			AldavoError ncderr=AldavoError.NCDERR_SUCCESS;
			m_list = new ManualsSubPanelList(this);
			m_list.Recalculate();
			m_list.Initialize();
			Controls.Add(m_list);

			m_panelHeader=new BigSkinPanelHeader(this,"");
			m_panelHeader.SkinOptions.DrawMode=DrawMode.ETile;
			m_panelHeader.Text="Quides & Manuals";
			m_panelHeader.SkinOptions.SetBitmapIds("PNG6000","PNG6001","PNG6002");
			m_panelHeader.SkinOptions.SetFontColor("COLOR6000");	
			m_panelHeader.SkinOptions.FireSkinChanged();

			// Records the header's height in the skin options so layout code can place content
			// beneath the header.
			SkinOptions.HeaderHeight=m_panelHeader.Height;

		
			Controls.Add(m_panelHeader);



	
			// After subscribing, later language switches replace the header text; the
			// UpdateLocalizations call right after overwrites the fixed text set above.
			m_skinOptions.MainForm.Lang.LanguageEvents +=new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
			UpdateLocalizations(m_skinOptions.MainForm.Lang);

			
			
		
			return ncderr;
		}


		public override AldavoError Recalculate()
		{
			AldavoError ncderr=AldavoError.NCDERR_SUCCESS;
	

			
			m_parent.GetMainForm();
			
			Rectangle mainRectangle = m_parent.ClientRectangle;

			// Example: a 400x300 parent client area at the origin with 16-pixel margins gives
			// x=16, y=16, width=400-16-16=368 and height=300-16-16=268.
			int x=mainRectangle.Left+m_skinOptions.LeftMarginal;
			int y=mainRectangle.Top+m_skinOptions.TopMarginal;
			int width=mainRectangle.Width-x-m_skinOptions.RightMarginal;
			int height=mainRectangle.Height-y-m_skinOptions.BottomMarginal;

			Location = new Point(x,y);
			Width=width;
			Height=height;
			
			// The header and list exist only after Initialize, so a layout pass that runs earlier
			// skips them.
			if(m_panelHeader!=null)
			{
				m_panelHeader.Recalculate();
			}

			if(m_list!=null)
			{
				m_list.Recalculate();
			}
			

			
			return ncderr;
		}


		public override Bitmap GetParentBehind()
		{
			return m_parent.GetBehind();
		}

		private void OnLanguageChange(LocalizationProvider localizer)
		{
			
			UpdateLocalizations(localizer);
		}

		public void UpdateLocalizations(LocalizationProvider localizer)
		{
			// Requires Initialize to have created the header; an earlier call throws
			// NullReferenceException.
			m_panelHeader.Text = localizer.GetString("GuidesAndManualsPanel.Header");
		}


		internal ManualsSubPanelList ManualsSubPanelList{
			get{
				return m_list;
			}
		}

	}

}
