/*
 * Provides a scrollable panel that stacks SkinItem children vertically inside a parent SkinPanel,
 * along with a product-detail subclass and an empty transfer-info type. AddObject places each item
 * at the client origin and adds to the running totals m_height, m_fixedItemsHeight and
 * m_scalableItemsCount. Recalculate then positions the group inside the parent from margins and
 * header height, and walks the children top to bottom. Height-scaled items each get an equal share
 * of the space the fixed items leave. The removal methods and ClearList reset position and scroll
 * state, then call Recalculate and repaint; HomeItemDetailSubPanelList must run Initialize before
 * its CatalogNode setter fills the rows.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
 
using Aldavo.Common;
using JalroTor.Utils;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using JalroTor.Properties;

namespace JalroTor
{
	/// <summary>
	/// m_height is the running sum of item heights; Recalculate uses it as the group height unless
	/// the skin options say to fill the parent.
	/// </summary>
	public class SkinObjectGroup : SkinPanel
	{
		public ActiveItemChangedEvent activeItemChangedEvent;

		// Position inside parent
		protected int  m_x;
		protected int  m_y;
		protected int  m_width;
		protected int  m_height;

		protected ShowMode m_showMode;
		
		/// <summary>
		/// Counted separately from Controls.Count: GetItemCount reads the collection, while
		/// ItemCount reads this counter, and its setter can make the two differ.
		/// </summary>
		protected int  m_itemCount;

		public SkinPanel m_parent;

		private bool m_disposed;

		private bool m_bScaleItems = false;

		/// <summary>
		/// Sum of heights of non-scaled items at the time they were added, subtracted from the
		/// group height before scaled items share what is left.
		/// </summary>
		protected int m_fixedItemsHeight;
		protected int m_scalableItemsCount;

		// Whether the containing SkinObjectGroup should always force to have height specified
		// Otherwise it resizes itself based on its subcontrols' overall height
		private bool m_forceHeight = false;

		/// <summary>
		/// Starts at the parent's client origin with the parent's client width and zero height; the
		/// height grows only through AddObject and Recalculate.
		/// </summary>
		public SkinObjectGroup(SkinPanel parent):base(parent.GetMainForm())
		{
			m_parent = parent;
			Name = "";
			BorderStyle = BorderStyle.None;
			m_skinOptions.SetTransparent(true );
			m_skinOptions.SetSaveBehind(false);
			AutoScroll = true;
			m_itemCount = 0;
			m_x = m_parent.ClientRectangle.Location.X;
			m_y = m_parent.ClientRectangle.Location.Y;

			Location = new Point(m_parent.ClientRectangle.Location.X, m_parent.ClientRectangle.Location.Y);
			Width = m_parent.ClientRectangle.Width;
			Height = 0;
			m_width = Width;
			m_height = 0;
		}											 	

		public AldavoError ActiveItemChanged(int controlIndex)
		{
			AldavoError err = AldavoError.ENone;

			SkinButton btnActive;
			// The index must be in range and the control must be a SkinButton; otherwise the
			// indexer or the cast throws, because nothing here catches it.
			btnActive = (SkinButton)Controls[controlIndex];
			btnActive.SetObjectState(ObjectState.EPushed);

			return err;
		}

		/// <summary>
		/// Each child is invalidated and then repainted synchronously, one after another in
		/// collection order.
		/// </summary>
		public void UpdateControls()
		{
			int itemCount = Controls.Count;
			for (int i = 0; i < itemCount; i ++)
			{
				Control item = this.Controls[i];
				item.Invalidate();
				item.Update();
			}
		}

		public int GetNextYPosition()
		{
			return m_y;
		}

		public void SetNextYPosition(int y)
		{
			m_y = y;
		}

		public bool IsVScrollVisible()
		{
			return VScroll;
		}

		public bool IsHScrollVisible()
		{
			return HScroll;
		}

		public int GetHeaderHeight()
		{
			return SkinOptions.HeaderHeight;
		}

		/// <summary>
		/// Returns the stored m_x/m_y, not the control's actual Location, and always returns 0.
		/// </summary>
		public int GetPosition(ref int x, ref int y)
		{
			int err = 0;
			x	= m_x;
			y	= m_y;
			return err;
		}

	

		public int SetPosition(int x, int y)
		{
			int err = 0;
			m_x	= x;
			m_y	= y;
			return err;
		}
	

		public int GetItemCount()
		{
			return Controls.Count;
		}

		/// <summary>
		/// Every item is placed at the client origin; the real vertical stacking is done later by
		/// Recalculate. Example: adding fixed items of 40 and 60 and one scaled item of 30 gives
		/// m_fixedItemsHeight 100, m_scalableItemsCount 1 and m_height 130.
		/// </summary>
		public AldavoError AddObject(SkinItem item)
		{
			AldavoError	err = AldavoError.ENone;

			MainForm mainForm = GetMainForm();
			int x		= 0;
			int y		= 0;

			if (item.IsHeightScaled)
				m_scalableItemsCount++;
			else
				m_fixedItemsHeight += item.Height;

			#region Set position
			x = ClientRectangle.Location.X;
			y = ClientRectangle.Location.Y;

			m_height = m_height + item.Height;
			#endregion
		
			item.Location = new Point(x, y);

			Controls.Add(item);
			m_itemCount++;

			return err;
		}

		/// <summary>
		/// An unknown key makes Controls[id] null, so the height lookup throws and the catch leaves
		/// everything unchanged; the method returns ENone in every case.
		/// </summary>
		public virtual AldavoError RemoveObject(String id)
		{
			try
			{
				m_height = m_height - Controls[id].Height;
				Height = m_height;
				Controls.RemoveByKey(id);
				m_itemCount--;
				Width = m_width;
				// Location, stored position and scroll offsets go back to zero so that Recalculate
				// derives them afresh from the parent.
				Location = new Point(0,0);
				m_x = m_y = 0;
				SetDisplayRectLocation(0, 0 );
				m_vScrollPosY = m_hScrollPosX = 0;
				Recalculate();
				Invalidate(true);
				Update();
			}
			catch(Exception)
			{
			}
			return AldavoError.ENone;
		}

		/// <summary>
		/// An out-of-range index throws on the first line and is swallowed, so nothing is changed.
		/// </summary>
		public virtual AldavoError RemoveObject(int index)
		{
			
			try
			{
				m_height = m_height - Controls[index].Height;
				Controls.RemoveAt(index);
				m_itemCount--;
				Height = m_height;
				Width = m_width;
				Location = new Point(0,0);
				m_x = m_y = 0;
				m_vScrollPosY = m_hScrollPosX = 0;
				Recalculate();
				Invalidate(true);
				Update();
			}
			catch(Exception)
			{
			}
			return AldavoError.ENone;
		}

		public virtual AldavoError ClearList()
		{
			return ClearList(true);
		}

		/// <summary>
		/// Passing false empties the collection without disposing the children, so the caller can
		/// keep using them.
		/// </summary>
		public virtual AldavoError ClearList(bool disposeControls)
		{
			AldavoError err	= AldavoError.ENone;
		
			Height           = m_height = 0;
			Width            = m_width = 0;
			Location         = new Point(0,0);
			m_fixedItemsHeight = 
				m_scalableItemsCount = 0;
			
			m_itemCount     = 0;
			m_x = m_y       = 0;
			if (disposeControls)
			{
				// Disposal must come before Controls.Clear because DisposeControlCollection walks
				// the Controls collection.
				DisposeControlCollection();
			}
			Controls.Clear();

			Recalculate();
			Invalidate(true);
			Update();

			return err;
		}

		public SkinPanel GetParent()
		{
			return m_parent;
		}
														

		public ShowMode GetShowMode()
		{
			return m_showMode;
		}

		public AldavoError SetShowMode(ShowMode	showMode)
		{
			m_showMode = showMode;
			return AldavoError.ENone;
		}

		protected void DisposeControlCollection()
		{
			// Runs backwards because a disposed WinForms control leaves its parent's collection,
			// which shifts the indices of later children.
			for (int i=Controls.Count-1;i>=0;i--)
			{
				if (Controls[i] != null)
				{
					
					Controls[i].Dispose();
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The m_disposed flag makes repeated calls do nothing; base.Dispose runs in finally
			// even if disposing the children throws.
			if(!m_disposed)
			{
				try
				{
					if (disposing)
					{
						DisposeControlCollection();
					}
					Controls.Clear();
					m_disposed = true;
				}
				finally
				{
					base.Dispose( disposing );
				}
			}
		}

		/// <summary>
		/// Example: parent display rectangle (0,0,400,300), left 8, top 4, parent header 20, right
		/// 8, bottom 4 gives x=8, y=24, width=400-8-8=384 and height=300-24-4=272.
		/// </summary>
		public override AldavoError Recalculate()
		{
			AldavoError err = AldavoError.ENone;

			if (m_parent != null)
			{
				Rectangle parentRect = m_parent.DisplayRectangle;
				int x = 0;
				int y = 0;

				x				= parentRect.Left + m_skinOptions.LeftMarginal;
				y				= parentRect.Top + m_skinOptions.TopMarginal + m_parent.SkinOptions.HeaderHeight;
				int width		= parentRect.Width - x - SkinOptions.RightMarginal;
				int height		= parentRect.Bottom - y - SkinOptions.BottomMarginal;

				int itemCount	= Controls.Count;

				Location	= new Point(x, y);
				Width		= width;

				if (m_skinOptions.IsParentFilled)
				{
					Height	= height;
				}
				else
				{
					Height	= m_height;
				}

				itemCount	= Controls.Count;
				// Stored scroll offsets are cleared whenever the matching scroll bar is hidden, so
				// stale offsets are not carried into layout.
				if (!VScroll)
					m_vScrollPosY = 0;

				if (!HScroll)
					m_hScrollPosX = 0;

				int xp, yp, id;
				Control control;
				SkinItem item;
				Rectangle rect = DisplayRectangle;
				// Layout starts at DisplayRectangle, whose origin moves with scrolling, so items
				// are placed relative to the current scroll offset.
				yp	= rect.Top;
				xp = rect.Left;

				for (id = 0; id < itemCount; id++)
				{
					control = Controls[id];
					if (control is SkinItem)
					{
						item = (SkinItem)control;
						if (item.SkinOptions != null)
						{
							yp					+= item.SkinOptions.TopMarginal;
							item.SetId(id);

							if (item.IsHeightScaled)
							{
								// Integer division. Example: Height 272, fixed 100, margin 0 and
								// two scaled items give 86 each; dropping the remainder can leave
								// a few pixels unused.
								item.Height	= (Height	- m_fixedItemsHeight - item.SkinOptions.TopMarginal) / m_scalableItemsCount;
							}

		

							item.Recalculate(xp, yp);

							yp					+= item.Height;
						}
					}
				}

			}
			base.Recalculate();
			return err;
		}

		/// <summary>
		/// Works from explicit bounds instead of the parent's display rectangle, and it restarts
		/// item layout at y=0 with no per-item top margins, unlike the other overload.
		/// </summary>
		public override AldavoError Recalculate(int x, int y, int width, int height)
		{
			AldavoError err = AldavoError.ENone;
		
			if (m_parent != null)
			{
				Rectangle parentRect = m_parent.ClientRectangle;
				int xp = 0;
				
				xp				= x + SkinOptions.LeftMarginal;
				y = y + SkinOptions.TopMarginal + m_parent.SkinOptions.HeaderHeight;
				width		= width - xp - SkinOptions.RightMarginal;
				height		= height - y - SkinOptions.BottomMarginal;

				int itemCount	= Controls.Count;

				Location	= new Point(xp, y);
				Width		= width;

				// Example: content height 500 with 300 available and ForceHeight off gives Height
				// 500, so the contents extend past the available space.
				if (m_height > height && !m_forceHeight)
				{
					Height	= m_height;
				}
				else
				{
					Height	= height;
				}

				itemCount	= Controls.Count;
				y	= 0;
				for (int id = 0; id < itemCount; id++)
				{
					Control control = Controls[id];
					if (control is SkinItem)
					{
						SkinItem item = (SkinItem)control;
						item.SetId(id);
							
						if (item.IsHeightScaled)
						{
							item.Height	= (Height	- m_fixedItemsHeight - item.SkinOptions.TopMarginal) / m_scalableItemsCount;
						}
		
						item.Recalculate(xp, y);

						y				+= item.Height;
					}
				}
			
			}
			base.Recalculate();
			return err;
		}


		public override MainForm GetMainForm()
		{
			return m_parent.GetMainForm();
		}

		/// <summary>
		/// A group with its own background image paints over that image; otherwise it uses whatever
		/// the parent has behind it.
		/// </summary>
		public override Bitmap GetBehind()
		{
			if (BackgroundImage != null)
				return (Bitmap)BackgroundImage;
			else
				return m_parent.GetBehind();
		}

		public override Bitmap GetParentBehind()
		{
				return m_parent.GetBehind();
		}

		#region Download manager event handlers
		////////////////////////////////////////////////////////////
		/// Download manager event handlers
		////////////////////////////////////////////////////////////				

		// Icon downlaod completed event handler
		protected void iconDownload_DownloadCompletedEvent(object sender, uint status, string fileName)
		{
			// When the helper returns true, the completion handler is not called directly here;
			// otherwise it runs on the current thread.
			if (ProgressMonitorUtil.CheckInvokeRequiredOnMonitorProcessCompletedCallback(
				this.SkinOptions.MainForm, 
				new global::Common.ProgressCompletedHandler(OnIconDownloadCompleted), 
				sender, status, fileName))
			{
				return;
			}

			OnIconDownloadCompleted(sender, status, fileName);
		}

		protected virtual void OnIconDownloadCompleted(object sender, uint status, string fileName)
		{
				// Re-lays out the group after a download finishes, so newly arrived icons get
				// their size and position.
				Recalculate();
		}
		#endregion

		public int ItemCount 
		{ 
			get { return m_itemCount; } 
			set { m_itemCount = value; }
		}

		public bool IsItemsScaled 
		{
			get { return m_bScaleItems; }
			set { m_bScaleItems = value; }
		}

		/// <summary>
		/// Gets or sets whether the SkinObjectGroup should always 
		/// have a specified height, no matter how much contents it
		/// set. Default is false.
		/// </summary>
		public bool ForceHeight
		{
			get { return m_forceHeight; }
			set { m_forceHeight = value; }
		}
	}
	
	public class HomeItemDetailSubPanelList:SkinObjectGroup
	{
		HomeItemDetailSubPanel m_parent;

		// Panel for short description etc.
		SkinTextPanel m_info;

		SkinTextPanel m_description;

		SkinButton	m_banner;
		SkinIconButton m_productIcon;
		/// <summary>
		/// Zero margins and IsParentFilled make Recalculate size this list to the full height of
		/// the parent's display area.
		/// </summary>
		public HomeItemDetailSubPanelList(HomeItemDetailSubPanel parent)
			: base(parent)
		{
			m_parent = parent;
			AutoScroll = false;
			BorderStyle = BorderStyle.None;

			Dock = DockStyle.None;
			
			SetStyle(  ControlStyles.ResizeRedraw, true);
			m_skinOptions.SetTransparent(false);
			m_skinOptions.SetSaveBehind(true);
			m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
			m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			m_skinOptions.GradientType = GradientType.ELinearTwoColors;
			m_skinOptions.SetFontColor("COLOR5001");
			m_skinOptions.TopMarginal = 0;
			m_skinOptions.LeftMarginal = 0;
			m_skinOptions.BottomMarginal = 0;
			m_skinOptions.RightMarginal = 0;
			m_skinOptions.IsParentFilled = true;
			m_skinOptions.IsBorders = true;
		}
	
		#region public public functions
		////////////////////////////////////////////////////////////
		/// SkinSubPanelDialog public functions
		////////////////////////////////////////////////////////////

		public override AldavoError Initialize()
		{
			AldavoError err = AldavoError.ENone;

			// Three rows are added in a fixed order (icon with info text, description, banner);
			// the CatalogNode setter depends on the banner being in row index 2.
			SkinItem item	= new SkinItem(this, 0);

			m_productIcon = new SkinIconButton(item, ButtonId.EImage);
			m_productIcon.SkinOptions.SetIcon("", "");
			m_productIcon.SkinOptions.SetMarginals(16, 16, 16, 16);
			item.AddObject(m_productIcon);
			
			string info = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.ItemDetail.ProductName")
				+Environment.NewLine
				+ m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.ItemDetail.ContentType")
				+Environment.NewLine;
				
			m_info = new SkinTextPanel(item, info);
			m_info.IsVirtualScrollingUsed = true;
			m_info.SkinOptions.SetMarginals(16, 16, 16, 16);
			item.AddObject(m_info);
			AddObject(item);


			item	= new SkinItem(this, 1);
			m_description	= new SkinTextPanel(item, "Product Description");
			m_description.IsVirtualScrollingUsed = true;
			item.AddObject(m_description);
			
			AddObject(item);

			item	= new SkinItem(this, 2);
			m_banner	= new SkinButton(item, ButtonId.EImage);
			m_banner.SkinOptions.SetIcon("", "");
			item.AddObject(m_banner);
			
			AddObject(item);

			return err;
		}

		#endregion


		#region public public functions
		////////////////////////////////////////////////////////////
		/// Details data functions
		////////////////////////////////////////////////////////////
						
		public override Bitmap GetParentBehind()
		{
			return m_parent.GetBehind();
		}

		/// <summary>
		/// The getter casts Tag, so the result is null if the setter was never used. The setter
		/// needs Initialize to have run first, and it needs an entity that is a LocalEntity, or the
		/// cast throws.
		/// </summary>
		public CatalogNode CatalogNode
		{
			get { return (CatalogNode)Tag;  }
			set
			{
				Tag = value;

				CatalogNode catalogNode = value;

				m_info.Tag = catalogNode;
				m_description.Tag = catalogNode;
				m_banner.Tag = catalogNode;
				m_productIcon.Tag = catalogNode;

				DataEntity entity = catalogNode.GetEntity();
				LocalEntity localEntity = (LocalEntity)entity;
				string info = this.m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.ItemDetail.ProductName") + localEntity.Name
					+Environment.NewLine
					+ this.m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.ItemDetail.ContentType") + entity.DownloadableContent.Mime
					+Environment.NewLine
					+ this.m_skinOptions.MainForm.Lang.GetString("MyDownloadsPanel.ItemDetail.Version") + entity.DownloadableContent.Version
					+Environment.NewLine;

				m_parent.PanelHeader.Text = localEntity.Name;

				m_info.Text = info;

				m_description.Text = localEntity.Description;

				try 
				{
					SkinButton screenShot;
					// Expects the third row's first child to be the banner button; any failure
					// here is swallowed, so the banner's visibility is left as it was.
					screenShot = (SkinButton)((SkinItem)Controls[2]).Controls[0];
					if (entity.ScreenShot.Count > 0)
					{
						screenShot.Visible = true;
						screenShot.SkinOptions.SetIcon(entity.ScreenShot["0"].UriAddress, ((Entity)entity).Id);
					}
					else 
					{
						screenShot.Visible = false;
					}
				}
				catch (Exception e)
				{
					e.ToString();
				}

				// The icon is updated last, after the text rows, and uses the node's catalog as
				// the second argument to SetIcon.
				m_productIcon.SkinOptions.SetIcon(localEntity.Icon, catalogNode.Catalog);
			}
		}

	#endregion
	}

	#region FileTransferInfo
	/// <summary>
	/// Adds no members or behaviour to BaseFileTransferInfo.
	/// </summary>
	public class FileTransferInfo : BaseFileTransferInfo
	{
		public FileTransferInfo()
		{
		}
	}
	#endregion
}
