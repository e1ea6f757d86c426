/*
 * Shows the catalog item area to the right of the catalog tree inside a CatalogsPanel. In icon
 * view it shows only a scaled banner image; in normal view it shows a header and an item list. The
 * size mode picks the view mode, and Recalculate uses it to pick the panel's height. Initialize
 * must run before the other members, because it creates every child control and then switches to
 * icon view. The back link's Tag holds a CatalogNode, and the return-link click handler reads it
 * to move up the catalog tree or go back to the parent's basic view.
 */
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;

namespace JalroTor
{
	public class CatalogsItemSubPanel : SkinPanel
	{
		#region member variables
		/// <summary>
		/// Starts small; SetSizeMode keeps this in step with the view mode, and Recalculate reads
		/// it to choose between half height and full height.
		/// </summary>
		private SizeMode m_sizeMode = SizeMode.EModeSmall;

		/// <summary>
		/// Recalculate reads this to place the panel beside the parent's tree, and the return-link
		/// handler uses it to navigate.
		/// </summary>
		public	CatalogsPanel	m_parent;

		private CatalogsItemSubPanelList		m_list;

		/// <summary>
		/// Non-hyperlink header text; its Tag, set through the Backlink property, carries the
		/// CatalogNode that returnLink_SkinTextPanelClickedEvent walks up from.
		/// </summary>
		private SkinTextPanel		m_backLink;
		/// <summary>
		/// Clickable hyperlink in the header's right corner; only this link's text is localized
		/// here.
		/// </summary>
		private SkinTextPanel		m_returnLink;
		private SkinImage			m_banner;

		private ViewMode			m_viewMode;

		private SkinProgressBar		m_progress;

		/// <summary>
		/// Lets Dispose do its work only once, even if it is called repeatedly.
		/// </summary>
		private bool				m_disposed			= false;
		#endregion
		
		#region Constructor/Destructor/Initialization
		/// <summary>
		/// Sets only the skin appearance and starts hidden; the child controls do not exist until
		/// Initialize runs.
		/// </summary>
		public CatalogsItemSubPanel(CatalogsPanel parent) : base(parent.GetMainForm())
		{
			m_parent = parent;
			this.AutoScroll = false;
			this.BorderStyle = BorderStyle.None;

			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.Dock = DockStyle.None;

			this.SkinOptions.SetTransparent(true);
			m_skinOptions.SetSaveBehind(true);

			this.SkinOptions.EnableGradient("COLOR4002", "COLOR4003");
			this.SkinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.SkinOptions.GradientType = GradientType.ELinearTwoColors;

			this.SkinOptions.SetFontColor("COLOR5001");
			
			m_skinOptions.FireSkinChanged();

			this.SkinOptions.IsBorders = true;

			this.Visible = false;
		}

		/// <summary>
		/// Needs Initialize first, since m_returnLink is created there; the back link's text is set
		/// by whoever sets its Tag.
		/// </summary>
		public void UpdateLocalizations(LocalizationProvider localizer)
		{
			m_returnLink.Text = localizer.GetString("CatalogsBrowsing.BackLink");
		}

		/// <summary>
		/// Forwards with collapsingEvent false and always reports ENoError.
		/// </summary>
		public AldavoError UpdateList(CatalogNode node)
		{
			AldavoError err = AldavoError.ENoError;

			m_list.UpdateList(node,false);

			return err;
		}

		public AldavoError UpdateList(CatalogNode node,bool collapsingEvent)
		{
			AldavoError err = AldavoError.ENoError;

			m_list.UpdateList(node,collapsingEvent);

			return err;
		}

		public void BrowsingFailed()
		{
			this.DisableAnimation();
		}

		/// <summary>
		/// Always returns 0; the return value carries no status.
		/// </summary>
		public int ClearList()
		{
			int err = 0;

			m_list.ClearList();

			return err;
		}

		/// <summary>
		/// EModeSmall maps to normal view (list and header); every other size maps to icon view
		/// (banner only). SetViewMode then lays the panel out again.
		/// </summary>
		public void SetSizeMode(SizeMode mode)
		{
			this.m_sizeMode = mode;
			
			if (mode == SizeMode.EModeSmall)
			{
				this.SetViewMode(ViewMode.EModeNormal);
			} 
			else
			{
				this.SetViewMode(ViewMode.EModeIcon);
			}
		}
		
		public SizeMode GetSizeMode()
		{
			return m_sizeMode;
		}

		
		public void EnableAnimation()
		{
			m_progress.SkinOptions.StartAnimation();
			m_progress.Visible = true;
		}

		public void DisableAnimation()
		{
			m_progress.Visible = false;
			m_progress.SkinOptions.StopAnimation();
		}


		/// <summary>
		/// Icon view hides the list and header, shows the banner and draws transparently without a
		/// gradient. Normal view does the reverse and turns the gradient from the constructor back
		/// on. After either branch, the panel is laid out, all children are invalidated, and Update
		/// repaints at once instead of waiting for the message loop.
		/// </summary>
		public void SetViewMode(ViewMode mode)
		{
			m_viewMode = mode;

			if (mode == ViewMode.EModeIcon)
			{
				if (m_banner != null)
				{
					m_banner.Visible = true;
				}
				if (m_list != null)
				{
					m_list.Visible = false;
				}
				if (m_panelHeader != null)
				{
					m_panelHeader.Visible = false;
				}

				m_skinOptions.DisableGradient();

				m_skinOptions.SetTransparent(true);
				m_skinOptions.SetSaveBehind(false);
			} 
			else
			{
				if (m_list != null)
				{
					m_list.Visible = true;
				}
				if (m_panelHeader != null)
				{
					m_panelHeader.Visible = true;
				}
				if (m_banner != null)
				{
					m_banner.Visible = false;
				}

				// Turns back on the two-colour gradient that the constructor configured and icon
				// view disabled.
				m_skinOptions.IsGradientUsed = true;

				m_skinOptions.SetTransparent(false);
				m_skinOptions.SetSaveBehind(true);
			}

			this.Recalculate();
			this.Invalidate(true);
			this.Update();
		}

		public ViewMode GetViewMode()
		{
			return m_viewMode;
		}
        #endregion
		#region Destructor members
		/// <summary>
		/// Detaches from the main form's language events so the localizer no longer references this
		/// panel. Each child is disposed from index 0; a disposed WinForms control leaves its
		/// parent's Controls collection, so the loop ends when the collection is empty.
		/// base.Dispose runs in the finally block even if cleanup throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(!m_disposed)
			{
				try
				{
					if(disposing)
					{
						if (m_skinOptions != null)
						{
							m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
						}

						if(m_backLink != null)
						{
							m_returnLink.SkinTextPanelClickedEvent -= new SkinTextPanelClicked(returnLink_SkinTextPanelClickedEvent);
						}

						while(Controls.Count > 0)
						{
							this.Controls[0].Dispose();
						}
						this.Controls.Clear();						
					}
					m_disposed = true;
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
		}
        #endregion
		#region SkinPanel members
		/// <summary>
		/// The header is created first because its height becomes HeaderHeight. Both links go
		/// inside the header; after them come the list, the banner and the hidden progress bar. The
		/// method then subscribes to language changes, applies the current strings and ends in icon
		/// view.
		/// </summary>
		public override AldavoError Initialize()
		{
			AldavoError err = AldavoError.ENoError;

			m_panelHeader = new BigSkinPanelHeader(this, "Games, ringtones, wallpapers, themes and much more!");
			m_panelHeader.SkinOptions.SetSaveBehind(true);
			m_panelHeader.SkinOptions.SetTransparent(true);

			m_skinOptions.HeaderHeight = m_panelHeader.Height;

			m_panelHeader.Initialize();
			
			m_backLink = new SkinTextPanel(m_panelHeader, "");
			m_backLink.SkinOptions.SetFontColor("COLOR5000");
			m_backLink.UsedFont = new Font("Nokia Sans",12f,FontStyle.Bold);
			m_backLink.SetHyperlinkFont(new Font("Nokia Sans",12f,FontStyle.Bold | FontStyle.Underline));
			m_backLink.IsHyperlink = false;
			m_backLink.Width = 400;
			m_backLink.SkinOptions.FireSkinChanged();
			m_panelHeader.Controls.Add(m_backLink);

			m_returnLink = new SkinTextPanel(m_panelHeader, "Back <<");
			m_returnLink.SkinOptions.SetFontColor("COLOR5000");
			m_returnLink.UsedFont = new Font("Nokia Sans",12f,FontStyle.Bold);
			m_returnLink.SetHyperlinkFont(new Font("Nokia Sans",12f,FontStyle.Bold | FontStyle.Underline));
			m_returnLink.IsHyperlink = true;
			// Right-aligned in the last 100 pixels of the header; Recalculate repeats this after
			// the header is resized.
			m_returnLink.Left = m_panelHeader.Width - 100;
			m_returnLink.Width = 100;
			m_returnLink.TextHorizontalAlignement = StringAlignment.Far;
			m_returnLink.SkinTextPanelClickedEvent += new SkinTextPanelClicked(returnLink_SkinTextPanelClickedEvent);
			m_returnLink.SkinOptions.FireSkinChanged();

			m_panelHeader.Controls.Add(m_returnLink);
			
			m_panelHeader.SkinOptions.SetFontColor("COLOR5000");
			this.Controls.Add(m_panelHeader);

			m_list = new CatalogsItemSubPanelList(this);
			m_list.Initialize();
			this.Controls.Add(m_list);

			m_skinOptions.TopMarginal = 16;
			m_skinOptions.LeftMarginal = 16;
			m_skinOptions.RightMarginal = 16;

			m_banner = new SkinImage(this);
			m_banner.SkinOptions.EnableImage("PNG5009");
			m_banner.SkinOptions.FireSkinChanged();
			m_banner.SkinOptions.IsScaled = true;

			this.Controls.Add(m_banner);

			m_progress = new SkinProgressBar(this);
			m_progress.SkinOptions.DrawMode = DrawMode.ENormal;
			m_progress.SetProgressbarMode(SkinProgressBarMode.EAnimated);
			m_progress.SkinOptions.SetTransparent(true);
			m_progress.SkinOptions.SetBitmapIds("PNG9021");
			m_progress.SkinOptions.EnableAnimation(new string[]{"PNG9022","PNG9023","PNG9024","PNG9025"});
			m_progress.SkinOptions.FireSkinChanged();
			m_progress.Visible = false;
			this.Controls.Add(m_progress);

			// localizations
			m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
			this.UpdateLocalizations(m_skinOptions.MainForm.Lang);

			this.SetViewMode(ViewMode.EModeIcon);

			return err;
		}

		/// <summary>
		/// Example: with a parent client area of 800x600, a tree whose Right is 200 and margins of
		/// 16, x = 216, width = 800 - 216 - 16 = 568 and y = top + 16. In small mode the height is
		/// (600 - 32) / 2 - 8 = 276; otherwise it is 568. Width and height are applied only when
		/// the skin allows scaling in that direction. The children are recalculated after
		/// base.Recalculate.
		/// </summary>
		public override AldavoError Recalculate()
		{
			AldavoError err = AldavoError.ENoError;

			SkinForm skinForm = this.GetMainForm();

			if (skinForm != null && m_parent != null)
			{
				CatalogsPanel parent = m_parent;

				Rectangle rc = parent.ClientRectangle;
		
				int x = parent.CatalogsTreeSubPanel.Right + m_skinOptions.LeftMarginal;
		
				int width = rc.Width - x - m_skinOptions.RightMarginal;
                
				int height = 0;

				if (m_sizeMode == SizeMode.EModeSmall)
				{
					height = (rc.Height - 32) / 2 - 8;
				} 
				else
				{
					height = rc.Height - 32;
				}

				int y = rc.Top + m_skinOptions.TopMarginal;

				this.Location = new Point(x,y);
                                      
				if (m_skinOptions.HorScalingAllowed)
				{
					this.Width = width;
				}

				if (m_skinOptions.VerScalingAllowed)
				{
					this.Height = height;
				}

				base.Recalculate();

				if (m_list != null)
				{
					m_list.Recalculate();
				}

				if (m_banner != null)
				{
					m_banner.Recalculate();
				}

				if (m_progress != null)
				{
					Rectangle r = this.ClientRectangle;

					// Centres the progress bar in this panel's own client area; the width and
					// height passed along are the ones computed for the panel.
					x = r.Width / 2 - m_progress.Width / 2;
					y = this.ClientRectangle.Height / 2 - m_progress.Height / 2;
					
					m_progress.Recalculate(x,y,width,height);
				}

				m_returnLink.Left = m_panelHeader.Width - 100;
			}
			return err;
		}

		/// <summary>
		/// Returns this panel's own background image when it has one; otherwise it returns the
		/// parent's.
		/// </summary>
		public override Bitmap GetBehind()
		{
			if (this.BackgroundImage != null)
			{
				return (Bitmap)this.BackgroundImage;
			} 
			else
			{
			return m_parent.GetBehind();
		}
		}

		public override Bitmap GetParentBehind()
		{
			return m_parent.GetBehind();
		}
        #endregion
		#region CatalogsItemSubPanel event actions
		private void OnLanguageChange(LocalizationProvider localizer)
		{
			UpdateLocalizations(localizer);
		}

		/// <summary>
		/// With no back link or no Tag, goes to the parent's basic view. It does the same when the
		/// tagged node is the root or a direct child of the root. In every other case it clears the
		/// list and expands the tagged node's parent in the catalog tree.
		/// </summary>
		private AldavoError returnLink_SkinTextPanelClickedEvent(object sender,CmdObject cmdObject, object data)
		{
			CatalogNode node = null;
			if(m_backLink != null && m_backLink.Tag != null)
			{
				node = (CatalogNode)m_backLink.Tag;
				if(node.IsRoot)
				{
					node = null;
					m_parent.GoToCatalogBasicView();
					return AldavoError.ENoError;
				}

				if(node != null && ((CatalogNode)node.ParentNode).IsRoot)
				{
					node = null;
					m_parent.GoToCatalogBasicView();
					return AldavoError.ENoError;
				}

				this.ClearList();
				m_parent.CatalogsTreeSubPanel.CatalogsTreeView.ExpandNode((CatalogNode)node.ParentNode);
			} 
			else
			{
				m_parent.GoToCatalogBasicView();
			}

			return AldavoError.ENoError;
		}

        #endregion

		#region visible member variables
		/// <summary>
		/// Exposed with a setter so other code can replace the link or set the Tag that drives the
		/// return-link handler.
		/// </summary>
		public SkinTextPanel Backlink
		{
			get {return m_backLink;}
			set {m_backLink = value;}
		}

		public CatalogsItemSubPanelList CatalogsItemSubPanelList
		{
			get {return m_list;}
		}
        #endregion
	}
}
